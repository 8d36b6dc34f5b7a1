/*
 * Lets one menu entry expand itself and collapse its siblings through each Animator's Show flag.
 * Start pairs each sibling's Animator with the Button on that sibling's first child, matched by
 * index. ShowCourse then compares names to decide which entry shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuAnimator : MonoBehaviour
{
    public Animator[] menuAnimators;
    public Button[] menuButtons;
    void Start()
    {
        menuAnimators = new Animator[gameObject.transform.parent.childCount];
        menuButtons = new Button[gameObject.transform.parent.childCount];
        for (int i = 0; i < menuAnimators.Length; i++)
        {
            menuAnimators[i] = gameObject.transform.parent.GetChild(i).GetComponent<Animator>();
            Debug.Log(menuAnimators[i].gameObject.name);
        }
        for (int i = 0; i < menuButtons.Length; i++)
        {
            // Every sibling needs an Animator and a Button on its first child; otherwise the
            // Debug.Log calls throw on null.
            menuButtons[i] = gameObject.transform.parent.GetChild(i).GetChild(0).GetComponent<Button>();
            Debug.Log(menuButtons[i].gameObject.transform.parent.name);
        }
    }
    public void ShowCourse()
    {
        string Name = gameObject.name;
        for (int i = 0; i < menuButtons.Length; i++)
        {
            // The button's parent is sibling i, so only an entry whose name equals this object's
            // name gets Show set to true.
            if (menuButtons[i].gameObject.transform.parent.name == Name)
            {
                menuAnimators[i].SetBool("Show", true);
            }
            else
            {
                menuAnimators[i].SetBool("Show", false);
            }
        }
    }
}
