/*
 * Moves the player with the arrow keys and drains its Happiness while it is outside home; entering
 * home calls Happy.Recover and clears the FogMask. Touching a Cat destroys it, counts the rescue
 * in MainScene's PlayerData and marks a head icon as saved. If MainScene has any buffs, it also
 * applies one picked at random and keeps it, so that every applied buff is undone when the player
 * is destroyed. Happiness changes and exhaustion are passed on as game events.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    public Happiness Happy;
    public float Speed = 5f;

    public float HappinessConsumePerSecond = 5f;

    private List<BuffBase> m_buffs = new List<BuffBase>();

    public bool IsOutHome
    {
        get;
        private set;
    }

    private void Awake()
    {
        Happy.EventOnValueChanged.AddListener(OnHappyChanged);
        Happy.EventOnValueExhaust.AddListener(OnUnhappy);
        GameEventManager.Event_Scene_EnterHome.AddListener(OnEnterHome);
        GameEventManager.Event_Scene_ExitHome.AddListener(OnExitHome);
    }

    private void Update()
    {
        // Once Happiness is exhausted, both movement and the drain stop.
        if (Happy.IsExhausted)
        {
            return;
        }

        // Axis gives -1, 0 or 1 on each axis, so diagonals are faster: at Speed 5, holding Right
        // and Up covers about 7.07 units a second instead of 5.
        Vector3 move = new Vector3(Axis(KeyCode.LeftArrow, KeyCode.RightArrow), Axis(KeyCode.DownArrow, KeyCode.UpArrow));
        transform.position += move * (Speed * Time.deltaTime);

        if (IsOutHome)
        {
            Happy.Reduce(HappinessConsumePerSecond * Time.deltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        Cat cat = collider.GetComponent<Cat>();
        if (cat == null)
        {
            return;
        }

        Destroy(cat.gameObject);
        SingletonMono<MainScene>.Instance.PlayerData.RescueCat++;
        SingletonMono<CatHeadIconContent>.Instance.RescueCat();

        List<BuffBase> buffs = SingletonMono<MainScene>.Instance.Buffs;
        if (buffs.Count > 0)
        {
            BuffBase buff = buffs[Random.Range(0, buffs.Count)];
            buff.ApplyTo(this);
            m_buffs.Add(buff);
        }
    }

    private static float Axis(KeyCode negative, KeyCode positive)
    {
        return (Input.GetKey(positive) ? 1 : 0) - (Input.GetKey(negative) ? 1 : 0);
    }

    private void OnHappyChanged(float value)
    {
        GameEventManager.Event_Player_HappinessChanged.Invoke(Happy);
    }

    private void OnUnhappy()
    {
        GameEventManager.Event_Player_Die.Invoke();
    }

    private void OnEnterHome()
    {
        IsOutHome = false;
        Happy.Recover();
        SingletonMono<FogMask>.Instance.Clear();
    }

    private void OnExitHome()
    {
        IsOutHome = true;
    }

    private void OnDestroy()
    {
        GameEventManager.Event_Scene_EnterHome.RemoveListener(OnEnterHome);
        GameEventManager.Event_Scene_ExitHome.RemoveListener(OnExitHome);
        foreach (BuffBase buff in m_buffs)
        {
            buff.Undo(this);
        }
    }
}
