/*
 * Plays lesson videos inside a Unity UI and downloads them for offline use. A lesson is chosen by
 * calling LoadingVideo with its address and then GetVideoData with its name and index. If no
 * encrypted copy exists under videosPath, the video streams from the address. Otherwise a
 * background thread decrypts the copy into a cache folder, and a polling coroutine plays that file
 * once it appears. Playback runs through PrepareVideo, the prepareCompleted event, play and a seek
 * to the saved frame, whose seekCompleted event reveals the picture. Downloads go into three
 * parallel lists that the Wait coroutine works through, with waitkey as the handshake between the
 * download coroutine and the thread that encrypts and saves each file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Video;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Security.Cryptography;
using System.Linq;
using System.Threading;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;
using ArabicSupport;

/// <summary>
/// The two pointer interfaces make pressing this object's UI element pause playback and releasing
/// it seek to the slider's frame.
/// </summary>
public class VideoPlayerUrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public VideoPlayer video;
    /// <summary>
    /// Awake overwrites any value set in the Inspector with the object found at a fixed scene path.
    /// </summary>
    public GameObject videoViewer;
    public GameObject videoSlider;
    /// <summary>
    /// Start replaces this with the slider found by path, so the Inspector value only matters for
    /// the resets that run before that lookup.
    /// </summary>
    public Slider videoSliderVertical;
    public GameObject loadingImage;
    public Image playIcon;

    private Manager manager;
    /// <summary>
    /// Start rebuilds this from the children of the menu container, one entry per child, in child
    /// order.
    /// </summary>
    public GameObject[] couresData;
    public Text videoTime;
    public Text videoLength;

    /// <summary>
    /// Null means no lesson address is set; play, seeking and downloading all do nothing while it
    /// is null, and StopVideo clears it.
    /// </summary>
    private string url;
    /// <summary>
    /// Scene name plus lesson name. It is the file name of the encrypted copy in videosPath, the
    /// base name of the decrypted copy in the cache folder, and part of the PlayerPrefs key for the
    /// resume frame.
    /// </summary>
    private string videoName;

    private bool toggleValue;
    /// <summary>
    /// True only after a seek has finished. While false, Update does not move the sliders, so a
    /// seek in progress is not overwritten by the old frame.
    /// </summary>
    private bool seekCompleted;
    /// <summary>
    /// The request of the current or last download; Update reads its progress to fill the progress
    /// image.
    /// </summary>
    public UnityWebRequest www;
    public GameObject downloadButton;
    public GameObject downloadProgress;
    public GameObject downloadWaiting;
    public GameObject downloadCompleted;
    public string videosPath;
    /// <summary>
    /// Lesson index used to find this lesson's entries in urlListIndex when setting the download
    /// widgets.
    /// </summary>
    public int videoIndex;
    private Thread loadVideoThread;
    private Thread DownloadedThread;
    /// <summary>
    /// Holds the downloaded body from DownloadFile until the save thread has encrypted and written
    /// it, then is set to null.
    /// </summary>
    private byte[] downloadedBytes;
    /// <summary>
    /// urlList, urlListIndex and videoNameList are parallel: one position holds the address, lesson
    /// index and file name of one queued download. Finished items stay in them, and failed items
    /// are removed.
    /// </summary>
    private List<string> urlList;
    private List<int> urlListIndex;
    private List<string> videoNameList;
    /// <summary>
    /// True while the save thread runs; WaitForDownThread polls it once a second.
    /// </summary>
    private bool downloadedBytesThread;
    /// <summary>
    /// True once the Wait loop has started working through the queue, false again when it reaches
    /// the end.
    /// </summary>
    private bool downloadWaitingList;
    /// <summary>
    /// Stops DownloadVideoButton from starting another Wait loop while one is working.
    /// </summary>
    private bool downloadRunning;
    /// <summary>
    /// Position in the queue of the item being downloaded. Items before it are saved, so when it
    /// equals urlList.Count the queue is done.
    /// </summary>
    private int currentVideoUrlIndex;
    /// <summary>
    /// Set to 0 when play starts playback and to 1 when play pauses it. While it is 0, a pause from
    /// anywhere else, such as holding the slider, makes Update show the loading image.
    /// </summary>
    private int trigger = 2;
    /// <summary>
    /// This is a handshake with the save thread. DownloadFile sets it to 0, and
    /// DownloadedBytesThread sets it back to 1 once the file is saved, or DownloadFile does when the
    /// download fails. Wait only starts the next download while it is 1, so at most one download
    /// runs at a time.
    /// </summary>
    private int waitkey = 1;

    void Awake()
    {
        // Caps rendering at 40 frames per second, which also bounds how often Update refreshes the
        // sliders and progress data.
        Application.targetFrameRate = 40;
        videoViewer = GameObject.Find("Canvas/Body/VideoPlayer/Video/VideoViewer");
        // Encrypted downloads sit directly in this folder under persistentDataPath, and decrypted
        // copies go in its cache subfolder.
        videosPath = Path.Combine(Application.persistentDataPath + "/Videos");
        Debug.Log(videosPath);
        Debug.Log(GameObject.Find("Canvas/Body/ItemsMenu/Content").transform.childCount);
    }

    void Start()
    {
        // The folder must exist before the save thread writes downloaded files into it.
        if (!Directory.Exists(videosPath))
        {
            Debug.Log(Directory.CreateDirectory(videosPath));
        }
        videoLength.text = "0:00";
        videoTime.text = "0:00";
        videoSlider.GetComponent<Slider>().maxValue = 0;
        videoSliderVertical.maxValue = 0;
        loadingImage.SetActive(false);
        // Shows a placeholder image chosen by the scene's build index until a video is prepared.
        // Scenes other than 2, 3 and 4 keep the current texture.
        if (SceneManager.GetActiveScene().buildIndex == 2)
        {
            videoViewer.GetComponent<RawImage>().texture = Resources.Load<Texture2D>("drawing");
        }
        else if (SceneManager.GetActiveScene().buildIndex == 3)
        {
            videoViewer.GetComponent<RawImage>().texture = Resources.Load<Texture2D>("Design");
        }
        else if (SceneManager.GetActiveScene().buildIndex == 4)
        {
            videoViewer.GetComponent<RawImage>().texture = Resources.Load<Texture2D>("Culture");
        }

        video.skipOnDrop = true;
        video.sendFrameReadyEvents = true;
        // Preparation finishes asynchronously, so the prepareCompleted handler is what usually
        // starts playback. The seekCompleted handler resumes play and shows the picture after
        // every seek.
        video.prepareCompleted += Video_prepareCompleted;
        video.seekCompleted += Video_seekCompleted;

        manager = GameObject.Find("Manager").GetComponent<Manager>();
        // Single throws unless exactly one icon has this name, and the same holds for every icon
        // lookup below.
        playIcon.sprite = manager.uiIcons.Single(s => s.name == "UiElements_Play");
        videoSliderVertical = GameObject.Find("Canvas/Body/VideoProgressVertical").GetComponent<Slider>();
        // Looks up the menu once for its child count and again for each child; couresData[s] is
        // the menu's child s.
        couresData = new GameObject[GameObject.Find("Canvas/Body/MenuContainer/MenuContainer02/Menu").gameObject.transform.childCount];
        for (int s = 0; s < couresData.Length; s++)
        {
            couresData[s] = GameObject.Find("Canvas/Body/MenuContainer/MenuContainer02/Menu").gameObject.transform.GetChild(s).gameObject;
        }
    }

    void Update()
    {
        #region
        // Only while a download is unfinished; the fill is capped at 1.
        if (www != null && !www.isDone)
        {
            if (www.downloadProgress <= 1.0f)
            {
                downloadProgress.GetComponent<Image>().fillAmount = www.downloadProgress;
            }
            else
            {
                downloadProgress.GetComponent<Image>().fillAmount = 1f;
            }
        }
        #endregion
        #region
        // Slider values are frame numbers, matching the maxValue of frameCount set in
        // PlayPrepared.
        if (video.isPlaying && seekCompleted)
        {
            videoSlider.GetComponent<Slider>().value = video.frame;
            videoSliderVertical.value = video.frame;
            // Formats whole seconds as minutes:seconds with no zero padding. For example, a time
            // of 125.7 gives 125, 125 % 60 = 5 and (125 - 5) / 60 = 2, so the label reads "2:5".
            videoTime.text = string.Format("{0}:{1}", ((int)video.time - (int)video.time % 60) / 60, (int)video.time % 60);
            // Runs every frame while playing, so seen percentages and course data are refreshed
            // continuously.
            manager.CalculateAllSeenPercent();
            for (int s = 0; s < couresData.Length; s++)
            {
                // Only items whose third ancestor is active recalculate.
                if (couresData[s].transform.parent.parent.parent.gameObject.activeSelf)
                {
                    couresData[s].GetComponent<CouresData>().CalculateData();
                }
            }
        }
        else if (video.isPaused && trigger == 0)
        {
            loadingImage.SetActive(true);
        }
        #endregion
    }

    /// <summary>
    /// Deletes the decrypted copies. Only files are removed before the non-recursive
    /// Directory.Delete, which throws if the cache folder has a subfolder.
    /// </summary>
    public void ClearData()
    {
        if (Directory.Exists($"{videosPath}/cache"))
        {
            DirectoryInfo directory = new DirectoryInfo($"{videosPath}/cache");
            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }
            Directory.Delete($"{videosPath}/cache");
        }
    }

    private void OnApplicationQuit()
    {
        ClearData();
    }

    /// <summary>
    /// On losing focus, playback and any decryption thread stop and the cache folder is emptied.
    /// The download queue keeps running.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            StopVideo();
            ClearData();
        }
    }

    public void GetVideoData(string getVideoName, bool toggle, int index)
    {
        // Prefixing the scene name keeps same-named lessons of different scenes apart; scene
        // "Design" with "Lesson1" gives "DesignLesson1".
        videoName =SceneManager.GetActiveScene().name + getVideoName;
        toggleValue = toggle;
        videoIndex = index;
        Debug.Log("getVideoName " + getVideoName);
        // Uses whatever address LoadingVideo last stored.
        LoadingVideoSecond();
    }

    /// <summary>
    /// Chooses the source and the download widgets. With no encrypted file it streams from url.
    /// With one it plays the decrypted cache copy, making that copy first if needed.
    /// </summary>
    void LoadingVideoSecond()
    {
        if (!File.Exists($"{videosPath}/{videoName}"))
        {
            Debug.Log($"{videosPath}/{videoName}" + "  dosen't Exist");
            // The queue exists and the Wait loop is working through it.
            if (urlListIndex != null && downloadWaitingList)
            {

                // This lesson is the one downloading right now.
                if (www != null && currentVideoUrlIndex < urlListIndex.Count && urlListIndex[currentVideoUrlIndex] == videoIndex)
                {
                    // Some bytes have arrived, so the progress image shows and the button is shown
                    // but disabled.
                    if (www.downloadProgress > 0f)
                    {
                        downloadButton.SetActive(true);
                        downloadButton.GetComponent<Button>().interactable = (false);
                        downloadProgress.SetActive(true);
                        downloadCompleted.SetActive(false);
                        downloadWaiting.SetActive(false);
                    }
                    else if (www.downloadProgress == 1f)
                    {
                        downloadButton.SetActive(false);
                        downloadProgress.SetActive(false);
                        downloadCompleted.SetActive(true);
                        downloadWaiting.SetActive(false);
                    }
                    else
                    {
                        downloadButton.GetComponent<Button>().interactable = (true);
                        downloadButton.SetActive(true);
                        downloadProgress.SetActive(false);
                        downloadCompleted.SetActive(false);
                        downloadWaiting.SetActive(false);
                    }
                }
                else
                {                                          
                    // Counts queue entries for this lesson. With none, the download button is
                    // offered; otherwise the lesson is waiting its turn.
                    int l =0;
                    for (int k = 0; k < urlListIndex.Count; k++)
                    {
                        if (urlListIndex[k] == videoIndex)
                        {
                            l++;
                        }
                    }
                    if(l == 0)
                    {
                        downloadButton.GetComponent<Button>().interactable = (true);
                        downloadButton.SetActive(true);
                        downloadProgress.SetActive(false);
                        downloadCompleted.SetActive(false);
                        downloadWaiting.SetActive(false);
                    }
                    else
                    {
                        downloadButton.GetComponent<Button>().interactable = (false);
                        downloadButton.SetActive(true);
                        downloadProgress.SetActive(false);
                        downloadCompleted.SetActive(false);
                        downloadWaiting.SetActive(true);

                    }
                }             
            }
            else if (urlListIndex != null)
            {
                    int l =0;
                    for (int k = 0; k < urlListIndex.Count; k++)
                    {
                        if (urlListIndex[k] == videoIndex)
                        {
                            l++;
                        }
                    }
                    if(l == 0)
                    {
                        downloadButton.GetComponent<Button>().interactable = (true);
                        downloadButton.SetActive(true);
                        downloadProgress.SetActive(false);
                        downloadCompleted.SetActive(false);
                        downloadWaiting.SetActive(false);
                    }
                    else
                    {
                        downloadButton.GetComponent<Button>().interactable = (false);
                        downloadButton.SetActive(true);
                        downloadProgress.SetActive(false);
                        downloadCompleted.SetActive(false);
                        downloadWaiting.SetActive(true);

                    }
            }
            else
            {
                downloadButton.GetComponent<Button>().interactable = (true);
                downloadButton.SetActive(true);
                downloadProgress.SetActive(false);
                downloadCompleted.SetActive(false);
                downloadWaiting.SetActive(false);
            }
            Debug.Log("video url = " + url);
            // Streams straight from the remote address.
            video.url = url;
            PrepareVideo();
        }
        else if (File.Exists($"{videosPath}/{videoName}"))
        {
            Debug.Log($"{videosPath}/{videoName}" + "  Exists");
            loadingImage.SetActive(true);
            // An encrypted copy exists but not a decrypted one, so it must be decrypted before
            // playback.
            if (!File.Exists($"{videosPath}/cache/{videoName}.mp4"))
            {
            #region
            /* This part of code for video url is "Decrypted video" */
            Debug.Log("clicked video encrypted");
            // Aborts any decryption still running for an earlier lesson before starting one for
            // this lesson.
            if(loadVideoThread != null)
            {
                loadVideoThread.Abort();
                loadVideoThread = new Thread(LoadVideoThread);
                Debug.Log("start loadVideoThread");
                // The name is passed as the thread's argument, so the file it reads does not
                // change if videoName changes later.
                loadVideoThread.Start(videoName);
                Debug.Log("StartCoroutine(loadFromStorage)");
                // Started by name so StopVideo can stop it with StopCoroutine("LoadFromStorage").
                StartCoroutine("LoadFromStorage");
            }
                        else
            {
                loadVideoThread = new Thread(LoadVideoThread);
                Debug.Log("start loadVideoThread");
                loadVideoThread.Start(videoName);
                Debug.Log("StartCoroutine(loadFromStorage)");
                StartCoroutine("LoadFromStorage");
            }
            #endregion
            }
            else
            {

                #region
                /* This part of code for video url is "decrypted video" */
                Debug.Log("clicked video decrypted");

                // A decrypted copy from earlier in the session is played at once.
                video.url = $"file://{videosPath}/cache/{videoName}.mp4";
                PrepareVideo();

                #endregion
            }
                // Any lesson with an encrypted copy shows as downloaded.
                downloadButton.SetActive(false);
                downloadProgress.SetActive(false);
                downloadCompleted.SetActive(true);
                downloadWaiting.SetActive(false);
        }
    }

    /// <summary>
    /// Runs off the main thread. It reads the whole encrypted file of the lesson it was started for
    /// into memory, decrypts it, and writes the result to the cache folder, creating the folder if
    /// needed. It writes a .part file and renames it when complete, so an aborted write leaves no
    /// cache copy.
    /// </summary>
    private void LoadVideoThread(object name)
    {
        Debug.Log("Start video decryption");
        // The encrypted and decrypted bytes are both held in memory until the write.
        byte[] videoByte = Helper.Decrypt(File.ReadAllBytes($"{videosPath}/{name}"));
        Debug.Log("video decryption is completed");
        if (!Directory.Exists($"{videosPath}/cache"))
        {
            Directory.CreateDirectory($"{videosPath}/cache");
            Debug.Log("cache folder is created");
        }
        Debug.Log("Start write decript video in cache folder");
        File.WriteAllBytes($"{videosPath}/cache/{name}.mp4.part", videoByte);
        // File.Move throws if the .mp4 already exists; LoadingVideoSecond only starts this thread
        // when it does not.
        File.Move($"{videosPath}/cache/{name}.mp4.part", $"{videosPath}/cache/{name}.mp4");
        Debug.Log("write decript video is completed");
        videoByte = null;
    }

    /// <summary>
    /// Checks once a second until the decrypted file exists, then waits one more second before
    /// preparing playback from it. The file only exists once the thread has finished writing it.
    /// </summary>
    IEnumerator LoadFromStorage()
    {
        Debug.Log("loadFromStorage Coroutine started");
        yield return new WaitForSeconds(1);
        // Checks the current videoName, not the thread's argument, so after a lesson change it
        // waits for the new lesson's file.
        if (File.Exists($"{videosPath}/cache/{videoName}.mp4"))
        {
            Debug.Log("video is exist and ready to play");
            yield return new WaitForSeconds(1);
            if(loadVideoThread != null)
            {
            // The file only appears after the rename, so by now the thread has finished writing.
            loadVideoThread.Abort();
            }
            video.url = $"file://{videosPath}/cache/{videoName}.mp4";
            PrepareVideo();
        }
        else
        {
            Debug.Log("Wainting video to be ready");
            // Polls by restarting itself instead of looping, so StopCoroutine by name ends the
            // chain.
            StartCoroutine("LoadFromStorage");
        }
        
    }

    public void LoadingVideo(string videoUrl)
    {
        // Only stores the address; GetVideoData starts loading afterwards.
        url = videoUrl;
    }

    public void StopVideo()
    {
        loadingImage.SetActive(false);
        url = null;
        seekCompleted = false;
        // Alpha 0 hides the viewer until a finished seek makes it visible again.
        videoViewer.GetComponent<RawImage>().color = new Color32(255, 255, 255, 0);
        playIcon.sprite = manager.uiIcons.Single(s => s.name == "UiElements_Play");
        video.Stop();
        // Stopping the decryption thread and the polling coroutine keeps a stopped lesson from
        // starting playback later.
        if (loadVideoThread != null)
        {
        loadVideoThread.Abort();
        }
        StopCoroutine("LoadFromStorage");
        StopCoroutine("PlayPrepared");
        videoLength.text = "0:00";
        videoTime.text = "0:00";
        videoSlider.GetComponent<Slider>().maxValue = 0;
        videoSliderVertical.maxValue = 0;
        // Returns the screen to the system sleep setting that play had overridden.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Debug.Log("Stop");
    }

    public void PrepareVideo()
    {
        Debug.Log("video is Preparing");
        // Replaces the placeholder with the render texture the player draws into, hidden by alpha
        // 0 until the first seek completes.
        videoViewer.GetComponent<RawImage>().texture = Resources.Load<RenderTexture>("VideoViewer");
        videoViewer.GetComponent<RawImage>().color = new Color32(255, 255, 255, 0);
        // Prepare is asynchronous, so usually isPrepared is still false below and
        // Video_prepareCompleted calls PlayPrepared later.
        video.Prepare();
        // frameCount may be 0 before preparation; PlayPrepared sets the slider maxima again once
        // it is known.
        videoSlider.GetComponent<Slider>().maxValue = video.frameCount;
        playIcon.sprite = manager.uiIcons.Single(s => s.name == "UiElements_Play");
        loadingImage.SetActive(true);
        if (video.isPrepared)
        {
            Debug.Log("Prepared");
            PlayPrepared();
            loadingImage.SetActive(false);
        }
        else
        {
            Debug.Log("Loading");
        }
    }

    void PlayPrepared()
    {
        if (video.isPrepared)
        {
            Debug.Log("width " + video.texture.width + "height " + video.texture.height);
            Debug.Log("video is Prepared");
            // Same minutes:seconds format as Update; a length of 754 seconds gives "12:34".
            videoLength.text = string.Format("{0}:{1}", ((int)video.length - (int)video.length % 60) / 60, (int)video.length % 60);
            videoTime.text = string.Format("{0}:{1}", ((int)video.time - (int)video.time % 60) / 60, (int)video.time % 60);
            videoSlider.GetComponent<Slider>().maxValue = video.frameCount;
            videoSliderVertical.maxValue = video.frameCount;
            if (!video.isPlaying)
            {
                // play only acts when url is non-null, so a local cached file also needs an
                // address stored by LoadingVideo to start.
                play();
            }
        }
        else if (!video.isPrepared)
        {
            loadingImage.SetActive(true);
            Debug.Log("StillLoading");
        }
    }

    void PlayVideo()
    {
        // GetInt returns 0 for a missing key, so a lesson with no saved frame starts at frame 0.
        // This class only reads the key.
        int currentVideoFrame = PlayerPrefs.GetInt($"LastViewedFrame{videoName}");
        Debug.Log(currentVideoFrame);
        // Assigning frame starts a seek, and Video_seekCompleted then plays, shows the picture and
        // sets seekCompleted.
        video.frame = currentVideoFrame;
        videoSlider.GetComponent<Slider>().value = currentVideoFrame;
        videoSliderVertical.value =  currentVideoFrame;
        video.Play();
        playIcon.sprite = manager.uiIcons.Single(s => s.name == "UiElements_Pause");
    }

    private void Video_seekCompleted(VideoPlayer source)
    {
        Debug.Log("Video_seekCompleted");
        // Every finished seek resumes playback, including one made by releasing the slider.
        video.Play();
        playIcon.sprite = manager.uiIcons.Single(s => s.name == "UiElements_Pause");
        videoViewer.GetComponent<RawImage>().color = new Color32(255, 255, 255, 255);
        loadingImage.SetActive(false);
        seekCompleted = true;
    }

    private void Video_prepareCompleted(VideoPlayer source)
    {
        Debug.Log("Video_prepareCompleted");
        PlayPrepared();
    }
    /// <summary>
    /// Seeks to the frame under the slider after a drag.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (url != null)
        {
            Debug.Log("OnPointerUp");
            // The slider value is a frame number; for example, releasing it at 1500 seeks to frame
            // 1500.
            video.frame = (long)videoSlider.GetComponent<Slider>().value;
            loadingImage.SetActive(true);
            // Keeps Update from moving the slider until the seek completes.
            seekCompleted = false;
        }
        else
        {
            Debug.Log("url is null");
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (url != null)
        {
            Debug.Log("OnPointerDown");
            // Pausing stops Update from moving the slider during the drag, since it only updates
            // while isPlaying.
            video.Pause();
        }
        else
        {
            Debug.Log("url is null");
        }

    }

    /// <summary>
    /// Toggles between play and pause once the video is prepared. Before that it only shows the
    /// loading image.
    /// </summary>
    public void play()
    {
        if (url != null)
        {
            if (video.isPrepared)
            {
                if (!video.isPlaying)
                {
                    playIcon.sprite = manager.uiIcons.Single(s => s.name == "UiElements_Pause");
                    PlayVideo();
                    trigger = 0;
                    // Keeps the screen awake during playback; pausing and StopVideo restore the
                    // system setting.
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                    Debug.Log("playing");
                }
                else if (video.isPlaying)
                {
                    playIcon.sprite = manager.uiIcons.Single(s => s.name == "UiElements_Play");
                    trigger = 1;
                    video.Pause();
                    seekCompleted = false;
                    Screen.sleepTimeout = SleepTimeout.SystemSetting;
                    Debug.Log("pausing");
                }
            }
            else
            {
                loadingImage.SetActive(true);
                Debug.Log("VideoIsLoading");
            }
        }
        else
        {
            Debug.Log("url is null");
        }

    }

    /// <summary>
    /// Queues the current lesson for download unless it is already saved or its address is already
    /// in the queue.
    /// </summary>
    public void DownloadVideoButton()
    {
        if (url != null)
        {
            if (!File.Exists($"{videosPath}/{videoName}"))
            {
                if (urlList != null)
                {
                    Debug.Log("urlList != null");
                    int l =0;
                    for (int k = 0; k < urlList.Count; k++)
                    {
                        // Duplicates are found by address, so one address cannot be queued twice.
                        if (urlList[k] == url)
                        {
                            l++;
                        }
                    }
                    if(l == 0)
                    {
                        urlList.Add(url);
                        urlListIndex.Add(videoIndex);
                        videoNameList.Add(videoName);
                        downloadButton.GetComponent<Button>().interactable = (false);
                        downloadWaiting.SetActive(true);
                        Debug.Log("urlList.Count = " + urlList.Count);
                    }
                    else
                    {
                        Debug.Log("urlList url = already exist");
                    }
                }
                else
                {
                    // The first request creates the three parallel lists with this lesson as their
                    // only item.
                    urlList = new List<string>();

                    urlList.Add(url);

                    urlListIndex = new List<int>();

                    urlListIndex.Add(videoIndex);

                    videoNameList = new List<string>();

                    videoNameList.Add(videoName);
                    Debug.Log("urlList.Count = " + urlList.Count);
                }
                // A second loop is not started while one is working on the queue.
                if (!downloadRunning)
                {
                    StartCoroutine("Wait");
                }
            }
            else
            {
                Debug.Log(File.Exists($"{videosPath}/{videoName}") + " is exist");
            }
        }
        else
        {
            Debug.Log("url is null");
        }
    }

    /// <summary>
    /// Runs every two seconds until the queue is done, starting the next download whenever waitkey
    /// shows nothing is downloading or saving.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(2f);
        downloadWaitingList = true;
        downloadRunning = true;
        // Finished items stay in the list, so the index reaching the count means every item has
        // been handled. For example, with three items the loop ends after the third save sets the
        // index to 3.
        if (currentVideoUrlIndex == urlList.Count)
        {
            downloadRunning = false;
            downloadWaitingList = false;
            Debug.Log(" download list is completed");
        }
        else if (waitkey == 1)
        {
            Debug.Log("currentVideoUrl = " + currentVideoUrlIndex);
            // StartCoroutine runs DownloadFile up to its first yield at once, so waitkey is
            // already 0 before the next Wait runs.
            StartCoroutine("DownloadFile");
            StartCoroutine("Wait");
        }
        else
        {
            StartCoroutine("Wait");
        }
    }

    IEnumerator DownloadFile()
    {
        waitkey = 0;
        downloadButton.GetComponent<Button>().interactable = (false);
        downloadProgress.SetActive(true);
        if (www != null)
        {
            // Aborts any earlier request before replacing it.
            www.Abort();
        }
        // Downloads the item at currentVideoUrlIndex into memory.
        www = new UnityWebRequest(urlList[currentVideoUrlIndex]);
        www.downloadHandler = new DownloadHandlerBuffer();
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log("file error");
            // The failed item leaves the queue, so the next one starts and this lesson can be queued
            // again.
            urlList.RemoveAt(currentVideoUrlIndex);
            urlListIndex.RemoveAt(currentVideoUrlIndex);
            videoNameList.RemoveAt(currentVideoUrlIndex);
            // The index stays unchanged because the removals move the next item into it. With [A,
            // B] and A failing, index 0 now holds B.
            waitkey = 1;
        }
        else
        {
            Debug.Log("file downloaded");
            // The bytes are passed to the save thread through the shared field.
            downloadedBytes = www.downloadHandler.data;
            if (DownloadedThread != null)
            {
                DownloadedThread.Abort();
                DownloadedThread = new Thread(DownloadedBytesThread);
                DownloadedThread.Start();
                downloadedBytesThread = true;
            }
            else
            {
                DownloadedThread = new Thread(DownloadedBytesThread);
                DownloadedThread.Start();
                downloadedBytesThread = true;
            }
            // Encryption and writing run on the thread, and this coroutine waits for it to finish.
            StartCoroutine("WaitForDownThread");
        }
    }

    IEnumerator WaitForDownThread()
    {
        yield return new WaitForSeconds(1);
        if (!downloadedBytesThread)
        {
            // These are the same widgets LoadingVideoSecond sets, so they show completion
            // whichever lesson is on screen.
            downloadButton.SetActive(false);
            downloadProgress.SetActive(false);
            downloadCompleted.SetActive(true);
            downloadWaiting.SetActive(false);
        }
        else
        {
            StartCoroutine("WaitForDownThread");
        }
    }

    private void DownloadedBytesThread()
    {
        Debug.Log("currentVideoUrl = " + currentVideoUrlIndex);
        Debug.Log("videoNameList.Count = " + videoNameList.Count);
        // Writes the encrypted bytes under the queued lesson's name directly in videosPath, which
        // is the file LoadingVideoSecond checks for.
        File.WriteAllBytes($"{videosPath}/{ videoNameList[currentVideoUrlIndex]}", Helper.Encrypt(downloadedBytes));
        Debug.Log("file Encrypt");
        Debug.Log("file saved to storage");
        downloadedBytes = null;
        // The index is advanced before waitkey opens, so the Wait loop reads the next item's
        // position when it starts the next download.
        currentVideoUrlIndex =currentVideoUrlIndex+1;
        waitkey = 1;
        downloadedBytesThread = false;
    }
}
