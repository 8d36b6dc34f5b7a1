/*
 * Binds one video item's toggle to the shared video player and records how much of that video has
 * been watched. The watched percent and last frame are stored in PlayerPrefs under keys built from
 * the active scene name and this object's name, so each item keeps its own progress per scene.
 * Awake writes the saved percent into the item's second child Text. Update raises that percent
 * while this item's video plays, and OnValueChanged starts or stops playback.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ToggleAction : MonoBehaviour
{
    public Toggle toggle;
    public GameObject play;
    public GameObject playColor;
    public GameObject seenIcon;
    public GameObject sceenPercentText;
    private float sceenPercentNum;
    private Manager manager;
    private VideoPlayerUrl videoPlayerUrl;

    private void Awake()
    {
        sceenPercentText = gameObject.transform.GetChild(1).gameObject;
        // The stored value is a float and is truncated for display, so 74.9 shows as 74%.
        sceenPercentText.GetComponent<Text>().text = $"{((int)PlayerPrefs.GetFloat($"sceenPercent{SceneManager.GetActiveScene().name}{gameObject.name}")).ToString()}%";
    }
    void Start()
    {
        videoPlayerUrl = GameObject.Find("Canvas/Body/VideoPlayer/VideoIcons/VideoProgress").GetComponent<VideoPlayerUrl>();
        manager = GameObject.Find("Manager").GetComponent<Manager>();
        // Children are expected in this order: 0 is the seen icon, 1 is the percent text, and 3 is
        // the play button background with the play icon as its first child.
        playColor = gameObject.transform.GetChild(3).gameObject;
        play = gameObject.transform.GetChild(3).GetChild(0).gameObject;
        seenIcon = gameObject.transform.GetChild(0).gameObject;
        toggle = gameObject.GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnValueChanged);
        sceenPercentNum = PlayerPrefs.GetFloat($"sceenPercent{SceneManager.GetActiveScene().name}{gameObject.name}");
        // The threshold is one percent watched, not a fraction of the whole.
        if(PlayerPrefs.GetFloat($"sceenPercent{SceneManager.GetActiveScene().name}{gameObject.name}") >= 1)
        {
            seenIcon.GetComponent<Image>().color = new Color32(173, 201, 13, 255);
            // Single throws unless exactly one loaded sprite has this name.
            seenIcon.GetComponent<Image>().sprite = manager.uiIcons.Single(s => s.name == "UiElements_seen");
        }
    }
    private void Update()
    {
        if (videoPlayerUrl.video.isPlaying && toggle.isOn == true)
        {
            // Progress only moves forward, so seeking back leaves the stored percent unchanged.
            // For example, 45 s of a 60 s video gives 75, shown as 75%.
            if (sceenPercentNum <= (float)(videoPlayerUrl.video.time / videoPlayerUrl.video.length * 100))
            {
                sceenPercentNum = (float)(videoPlayerUrl.video.time / videoPlayerUrl.video.length * 100);
                // Values from 99 upward snap to 100, so 59.5 s of 60 s, which is 99.17, counts as
                // fully watched.
                if (sceenPercentNum >= 99)
                {
                    sceenPercentNum = 100;
                }
                // This reads the value saved on an earlier frame, before the write below updates
                // it.
                if (PlayerPrefs.GetFloat($"sceenPercent{SceneManager.GetActiveScene().name}{gameObject.name}") >= 1)
                {
                    seenIcon.GetComponent<Image>().color = new Color32(173, 201, 13, 255);
                    seenIcon.GetComponent<Image>().sprite = manager.uiIcons.Single(s => s.name == "UiElements_seen");
                }
                sceenPercentText.GetComponent<Text>().text = $"{((int)sceenPercentNum).ToString()}%";
                PlayerPrefs.SetFloat($"sceenPercent{SceneManager.GetActiveScene().name}{gameObject.name}", sceenPercentNum);
            }
            // The current frame is saved on every playing frame, even when the percent does not
            // rise.
            PlayerPrefs.SetInt($"LastViewedFrame{SceneManager.GetActiveScene().name}{gameObject.name}", (int)videoPlayerUrl.video.frame);
        }
    }
    private void OnValueChanged(bool value)
    {
        Debug.Log(value);
        // Toggle.isOn already holds the new state when onValueChanged fires, so it matches value
        // here.
        if (toggle.isOn)
        {
            videoPlayerUrl.GetVideoData(gameObject.name, value, gameObject.transform.GetSiblingIndex());
            play.GetComponent<Image>().sprite = Resources.Load<Sprite>("Icons/pause02");
            play.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            playColor.GetComponent<Image>().color = new Color32(173, 201, 13, 255);
            Debug.Log(gameObject.name);
            Debug.Log(gameObject.transform.GetSiblingIndex());
            Debug.Log(PlayerPrefs.GetInt($"LastViewedFrame{SceneManager.GetActiveScene().name}{gameObject.name}"));
        }
        else
        {
            videoPlayerUrl.StopVideo();
            play.GetComponent<Image>().sprite = manager.uiIcons.Single(s => s.name == "UiElements_Play02");
            // The play icon is shifted 5 units right while stopped and recentred while playing.
            play.GetComponent<RectTransform>().anchoredPosition = new Vector2(5, 0);
            playColor.GetComponent<Image>().color = new Color32(47, 56, 55, 255);
        }
    }
}
