using UnityEngine;
using UnityEngine.UI;

public class CatHealth : MonoBehaviour
{
    public Image Head;
    public Image Fill;

    public CatHealth Init(Cat cat)
    {
        Head.sprite = cat.CatHead.sprite;
        // Shows one cat's health: Init copies the cat's head sprite, and ChangeHappy sets the fill
        // to happiness over its maximum.
        return this;
    }

    public void ChangeHappy(Happiness happiness)
    {
        Fill.fillAmount = happiness.Value / happiness.Max;
    }
}
