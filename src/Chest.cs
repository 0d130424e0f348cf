/*
 * One lottery chest that shows a back sprite when hidden and its colour sprite when opened.
 * Lottery assigns each chest a type through SetType. A player click goes through Open, which
 * reveals the colour only if Lottery.TryOpen accepts the click, while ForciblyOpen reveals it
 * without asking.
 */
using UnityEngine;
using UnityEngine.UI;



public class Chest : MonoBehaviour
{
    public enum Types { Blue, Red, Green, Black}
    public Types Type;
    public Sprite Blue;
    public Sprite Red;
    public Sprite Green;
    public Sprite Black;
    public Sprite ChestSprite;



    public void Hide()
    {
        GetComponent<Image>().sprite = ChestSprite;
    }

    /// <summary>
    /// Maps 0 to 3 to Blue, Red, Green and Black; any other value leaves the previous Type
    /// unchanged.
    /// </summary>
    public void SetType(int i)
    {
        switch (i)
        {
            case 0:
                Type = Types.Blue;
                break;
            case 1:
                Type = Types.Red;
                break;
            case 2:
                Type = Types.Green;
                break;
            case 3:
                Type = Types.Black;
                break;

        }
    }

    Sprite GetSprite()
    {
        switch (Type)
        {
            case Types.Blue:
                return Blue;
                break;
            case Types.Red:
                return Red;
                break;
            case Types.Green:
                return Green;
                break;
            case Types.Black:
                return Black;
                break;
        }
        return Black;
        
    }

    public void Open()
    { 
        if (Lottery.Instance.TryOpen(gameObject))
        {
            GetComponent<Image>().sprite = GetSprite();
        }
    }


    public void ForciblyOpen()
    {
        GetComponent<Image>().sprite = GetSprite();
    }
}
