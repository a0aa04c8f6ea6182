/*
 * Shows one icon per cat in the round and moves each icon from NoFill to Wait, then to Die or
 * Survive. SetIcons rebuilds the row. The other public calls change the first icon found in the
 * state they expect. After any such call, MainScene wins the round once no icon is left in NoFill
 * or Wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatHeadIconContent : SingletonMono<CatHeadIconContent>
{
    public CatHeadIcon Prefab;

    private List<CatHeadIcon> m_icons = new List<CatHeadIcon>();

    public void SetIcons(int count)
    {
        foreach (CatHeadIcon icon in m_icons)
        {
            Destroy(icon.gameObject);
        }
        m_icons.Clear();

        for (int i = 0; i < count; i++)
        {
            CatHeadIcon icon = Instantiate(Prefab, transform);
            icon.SetState(CatHeadIcon.EState.NoFill);
            m_icons.Add(icon);
        }
    }

    public void FillACat()
    {
        SetFirst(CatHeadIcon.EState.NoFill, CatHeadIcon.EState.Wait);
    }

    public void KillCat()
    {
        SetFirst(CatHeadIcon.EState.Wait, CatHeadIcon.EState.Die);
    }

    public void RescueCat()
    {
        SetFirst(CatHeadIcon.EState.Wait, CatHeadIcon.EState.Survive);
    }

    private void SetFirst(CatHeadIcon.EState from, CatHeadIcon.EState to)
    {
        // A call that finds no matching icon changes nothing but still checks for a win, so with
        // no icons at all any of these calls wins at once.
        CatHeadIcon icon = m_icons.Find(i => i.State == from);
        if (icon != null)
        {
            icon.SetState(to);
        }

        // Once every cat has died or been rescued, the round is won unless it is already over.
        if (!m_icons.Exists(i => i.State == CatHeadIcon.EState.NoFill || i.State == CatHeadIcon.EState.Wait) && !SingletonMono<MainScene>.Instance.IsGameFinish)
        {
            SingletonMono<MainScene>.Instance.Win();
        }
    }
}
