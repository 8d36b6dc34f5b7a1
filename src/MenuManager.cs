/*
 * Sets up the menu scene for portrait-only display at 40 frames per second and toggles its Info
 * and menu panels, leaving at most one of them open after each call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public GameObject Info;
    public GameObject menu;
    private string videosPath;
    private void Awake()
    {
        Application.targetFrameRate = 40;
        videosPath = $"{Application.persistentDataPath}/Videos";
        // Locking orientation to Portrait and turning off all four autorotate flags keeps the
        // screen from turning with the device.
        Screen.orientation = ScreenOrientation.Portrait;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }
    private void Start()
    {
        // Find returns null when the path is missing, so the .gameObject access throws if the
        // Canvas/Body layout changes.
        Info = GameObject.Find("Canvas/Body/Info").gameObject;
        menu = GameObject.Find("Canvas/Body/MenuContainer").gameObject;
    }
    void Update()
    {

    }
    public void SceneLoading(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex);
    }
    public void ShowInfoPanal()
    {
        if (menu.activeSelf)
        {
            menu.SetActive(false);
        }
        // A second call closes Info again. Opening it always hides the menu first.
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
