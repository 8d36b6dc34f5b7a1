/*
 * Tracks how much of the scene's video course has been watched, switches the video player between
 * full-screen and normal layout, and toggles the Info and menu panels. Start finds the panels and
 * each item's percent Text by hierarchy path. CalculateAllSeenPercent then adds up those texts and
 * saves the total and the maximum to PlayerPrefs, under keys that end with the active scene name.
 * ShowInfoPanal and ShowMenu share the Info and menu references, and each call leaves at most one
 * of the two open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{
    /// <summary>
    /// Awake fills this with every sprite under Resources/Icons/UiElements, and other scripts pick
    /// icons from it by sprite name.
    /// </summary>
    public Sprite[] uiIcons;
    public GameObject header;
    public GameObject videoProgressVertical;
    public GameObject videoPlayer;
    public GameObject videoViewer;
    public VideoPlayerUrl videoPlayerUrl;
    public GameObject[] allVideosSeenPercent;
    public int maxCourceSeenPercent;
    public int courceSeenPercent;
    public GameObject Info;
    public GameObject menu;
    private void Awake()
    {
        uiIcons = Resources.LoadAll<Sprite>("Icons/UiElements");
    }
    private void Start()
    {
        Info = GameObject.Find("Canvas/Body/Info").gameObject;
        menu = GameObject.Find("Canvas/Body/MenuContainer").gameObject;
        allVideosSeenPercent = new GameObject[GameObject.Find("Canvas/Body/ItemsMenu/Content").transform.childCount];
        for (int i = 0; i < allVideosSeenPercent.Length; i++)
        {
            // Each item's second child must carry a Text that reads a whole number followed by %,
            // because CalculateAllSeenPercent parses it.
            allVideosSeenPercent[i] = GameObject.Find("Canvas/Body/ItemsMenu/Content").transform.GetChild(i).GetChild(1).gameObject;
        }
        CalculateAllSeenPercent();
    }
    public void CalculateAllSeenPercent()
    {
        courceSeenPercent = 0;
        for (int i = 0; i < allVideosSeenPercent.Length; i++)
        {
            // Strips the % sign and adds the number, so items showing 100%, 40% and 0% give 140.
            // Text that is not an integer after stripping makes Convert.ToInt32 throw.
            courceSeenPercent = courceSeenPercent + System.Convert.ToInt32(allVideosSeenPercent[i].GetComponent<Text>().text.Replace("%", ""));
        }
        // Each item can add at most 100, so three items give a maximum of 300.
        maxCourceSeenPercent = GameObject.Find("Canvas/Body/ItemsMenu/Content").transform.childCount * 100;
        PlayerPrefs.SetInt("courceSeenMaxPercent" + SceneManager.GetActiveScene().name, maxCourceSeenPercent);
        PlayerPrefs.SetInt("courceSeenPercent" + SceneManager.GetActiveScene().name, courceSeenPercent);
    }
    void Update()
    {

    }
    public void FullScreen()
    {
        // The header's visibility serves as the full-screen flag: a visible header means normal
        // layout, so this call enters full screen.
        if (header.activeSelf)
        {
            Debug.Log("full FullScreen");
            header.SetActive(false);
            videoProgressVertical.SetActive(false);
            menu.SetActive(false);
            Info.SetActive(false);
            // Anchors spanning 0 to 1 on both axes stretch the player over its whole parent.
            videoPlayer.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
            videoPlayer.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
            videoPlayer.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 100f);
            videoPlayer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 100f);
        }
        else
        {
            Debug.Log("full FullScreen disabled");
            // Leaving full screen brings back only the header and progress bar. The menu and Info
            // stay hidden until ShowMenu or ShowInfoPanal opens them.
            header.SetActive(true);
            videoProgressVertical.SetActive(true);
            // Both anchors at y 1 pin the player to the top edge with a fixed height of 607.5,
            // while the x anchors still stretch it to full width.
            videoPlayer.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
            videoPlayer.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
            videoPlayer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            videoPlayer.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 607.5f);
        }
    }
    public void SceneLoading(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex);
    }
    public void ShowInfoPanal()
    {
        // Opening Info closes the menu first, so the two panels are not shown together.
        if (menu.activeSelf)
        {
            menu.SetActive(false);
        }
        if (Info.activeSelf)
        {
            Info.SetActive(false);
        }
        else
        {
            Info.SetActive(true);
        }
    }
    public void ShowMenu()
    {
        if (Info.activeSelf)
        {
            Info.SetActive(false);
        }
        if (menu.activeSelf)
        {
            menu.SetActive(false);
        }
        else
        {
            menu.SetActive(true);
        }
    }
}
