/*
 * Shows the first of two canvases and hides the second at start. SettingMenuPlay flips the
 * "Switch" bool of the menu Animator on each call.
 */
using UnityEngine;
public class BottonsAnimation : MonoBehaviour
{
    public GameObject[] canvasLoad = new GameObject[2];
    public Animator settingMenu;
    private void Start()
    {
        settingMenu = new Animator();
        canvasLoad[0].SetActive(true);
        canvasLoad[1].SetActive(false);
    }
    public void SettingMenuPlay()
    {
        // The menu is looked up by its hierarchy path only while the field is null.
        if (settingMenu == null)
        {
            settingMenu = GameObject.Find("CanvasGallary/SettingMenu").GetComponent<Animator>();
        }
        if (settingMenu.GetBool("Switch") == true)
        {
            settingMenu.SetBool("Switch", false);
        }
        else if (settingMenu.GetBool("Switch") == false)
        {
            settingMenu.SetBool("Switch", true);
        }
    }
}
