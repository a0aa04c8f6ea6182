/*
 * Shows one cat slot in the head-icon row in one of four states. SetState toggles the tick, cross,
 * skull and icon images and tints the icon, and plays the heart effect only on entering Wait.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatHeadIcon : MonoBehaviour
{
    /// <summary>
    /// NoFill is a slot with no cat yet, Wait a living cat, Die a lost cat and Survive a rescued
    /// one.
    /// </summary>
    public enum EState
    {
        NoFill,
        Wait,
        Die,
        Survive,
    }

    public Image Icon;
    public Image Yes;
    public Image No;
    public Image Skull;
    public EState State;

    public ParticleSystem Heart;

    public void SetState(EState state)
    {
        State = state;
        Yes.gameObject.SetActive(state == EState.Survive);
        No.gameObject.SetActive(state == EState.Die);
        Skull.gameObject.SetActive(state == EState.Die);
        // In Die the icon is hidden and the cross and skull show in its place.
        Icon.gameObject.SetActive(state != EState.Die);

        if(state == EState.NoFill)
        {
            Icon.color = Color.black;
        }
        else if(state == EState.Wait)
        {
            Icon.color = Color.white;
        }
        else if(state == EState.Die)
        {
            Icon.color = Color.gray;
        }
        else
        {
            Icon.color = Color.gray;
        }

        // Heart plays on every call with Wait, including a repeat of the same state.
        if(state == EState.Wait)
        {
            Heart.Play();
        }
    }
}
