/*
 * Downloads one video from a fixed URL, passes its bytes through Helper.Encrypt and stores the
 * result as videoId.mp4 under persistentDataPath/Videos. ReadVideo later writes Helper.Decrypt of
 * that file to videoIdDecrypt.mp4, the path Start already gives the player. ReadVideo starts the
 * download when the stored file is missing, and DownloadVideoButton skips downloading when it
 * exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;
using UnityEngine.UI;
public class DownloadVideos : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares whichever value was set last, and likewise for videoId.
    /// </summary>
    private static string videosPath; // videos path

    private string url; // URL
    
    private static string videoId; // video Id
    private Thread newThread;
    VideoClip clip;
    public VideoPlayerUrl videoPlayerUrl;
    private UnityWebRequest www;
    private void Awake()
    {
        videosPath = Path.Combine(Application.persistentDataPath + "/Videos"); // Path.Combine combines strings into a file path
        Debug.Log(Path.Combine(Application.persistentDataPath + "/Videos"));
    }

    // Use this for initialization
    void Start()
    {
        videoId = "video01";
        url = "http://media-host.example/videos/design/design1.mp4";
        
        if (!Directory.Exists(videosPath)) // If there is no directory for the videos
        {
            Debug.Log(Directory.CreateDirectory(videosPath)); // Create the directory
        }
        // The player points at the decrypted copy written by ReadVideo, not at the stored
        // download.
        videoPlayerUrl.video.url = string.Format("{0}/{1}Decrypt.mp4", videosPath, videoId);
        videoPlayerUrl.loadingImage.SetActive(false);
        videoPlayerUrl.videoViewer.GetComponent<RawImage>().texture = Resources.Load<RenderTexture>("VideoViewer");
        videoPlayerUrl.video.Play();
    }
    private void Update()
    {
    }
    public void ReadVideo()
    {
        if (File.Exists(string.Format("{0}/{1}.mp4", videosPath, videoId)))
        {
            Debug.Log("File.Exists = true");
            // The whole stored file is read into memory and decrypted in one pass on the calling
            // thread.
            File.WriteAllBytes(string.Format("{0}/{1}Decrypt.mp4", videosPath, videoId), Helper.Decrypt(File.ReadAllBytes(string.Format("{0}/{1}.mp4", videosPath, videoId))));
        }
        else
        {
            // When the file is missing, this only starts the download; producing the decrypted
            // copy needs another ReadVideo call after the download finishes.
            DownloadVideoButton();
            Debug.Log("File.Exists = false");
        }
    }
    public void DownloadVideoButton()
    {
        if (url != null)
        {
            if (!File.Exists(string.Format("{0}/{1}.mp4", videosPath, videoId)))
            {
                // The coroutine is started by its name string, so renaming DownloadVideo requires
                // changing this literal too.
                StartCoroutine("DownloadVideo");
            }
            else
            {
                Debug.Log(string.Format("{0}/{1}.mp4", videosPath, videoId) + " is exist");
            }
        }
        else
        {
            Debug.Log("url is null");
        }
    }
    private IEnumerator DownloadVideo()
    {
        www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();

        // On a network or HTTP error nothing is written, so a later DownloadVideoButton call tries
        // again.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            www.Dispose();
        }
        else
        {
            byte[] encryptedData = Helper.Encrypt(www.downloadHandler.data);
            File.WriteAllBytes(string.Format("{0}/{1}.mp4", videosPath, videoId), encryptedData);
            Debug.Log("Video Downloaded");
            www.Dispose();
        }
    }
}
