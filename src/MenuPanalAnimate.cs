/*
 * Drives three animated menu buttons so that choosing one opens it and closes the others. Each
 * Animator has an Open flag. The middle one, at index 1, also has Show and Move flags, which all
 * three methods read and set. Its current flags decide what each call changes.
 */
using UnityEngine;

public class MenuPanalAnimate : MonoBehaviour
{
    public Animator[] menuButtons = new Animator[3];


    public void Open01()
    {
        menuButtons[2].SetBool("Open", false);
        // If the middle button was open, it is closed and hidden. Move is also cleared in that
        // case and again below, so Open01 always leaves Move false.
        if (menuButtons[1].GetBool("Open") && menuButtons[1].GetBool("Show"))
        {
            menuButtons[1].SetBool("Open", false);
            menuButtons[1].SetBool("Show", false);
        }
        else if (menuButtons[1].GetBool("Open") && !menuButtons[1].GetBool("Show"))
        {
            menuButtons[1].SetBool("Move", false);
            menuButtons[1].SetBool("Open", false);
            menuButtons[1].SetBool("Show", false);
        }
        menuButtons[0].SetBool("Open", true);
        if (menuButtons[1].GetBool("Move"))
        {
            menuButtons[1].SetBool("Move", false);
        }
    }

    public void Open02()
    {
        for (int i = 0; i < menuButtons.Length; i++)
        {
            // Closes every open button except the middle one, which the code below handles.
            if (menuButtons[i].GetBool("Open") && i != 1)
            {
                menuButtons[i].SetBool("Open", false);
            }
        }
        // Either branch leaves the middle button with Open, Show and Move all true.
        if (menuButtons[1].GetBool("Move") && !menuButtons[1].GetBool("Open"))
        {
            menuButtons[1].SetBool("Show", true);
            menuButtons[1].SetBool("Open", true);
        }
        else
        {
            menuButtons[1].SetBool("Open", true);
            menuButtons[1].SetBool("Show", true);
            menuButtons[1].SetBool("Move", true);
        }
    }
    public void Open03()
    {
        menuButtons[0].SetBool("Open", false);
        menuButtons[2].SetBool("Open", true);
        // When the middle button is closed, Move is set only if it was neither moved nor shown,
        // and Show is dropped if it was shown without Move. When it is open, only Show is cleared
        // and Open stays true.
        if (!menuButtons[1].GetBool("Open"))
        {
            if (!menuButtons[1].GetBool("Move") && !menuButtons[1].GetBool("Show"))
            {
                menuButtons[1].SetBool("Move", true);
            }
            else if (!menuButtons[1].GetBool("Move") && menuButtons[1].GetBool("Show"))
            {
                menuButtons[1].SetBool("Show", false);
            }
        }
        else
        {
            // For example, after Open02 sets Open, Show and Move to true, this call leaves Open
            // and Move true with Show false. A later Open01 then clears all three.
            menuButtons[1].SetBool("Show", false);
        }
    }
}
