/*
 * Runs the activation screen. Awake locks the screen to portrait and jumps straight to build index
 * 1 once PlayerPrefs "openApp" is 1. Start records the wireless MAC address through
 * ShowNetworkInterfaces, and SignUp then validates the phone and serial entries. SignUp sends the
 * serial with its prefix letters removed, the phone, a fixed identifier and that MAC to
 * MyService.CheckDevice. The integer code it returns picks the message and colours; success codes
 * store "openApp" and load sceneIndex asynchronously. Separately, the cache folder under the
 * persistent Videos path is emptied whenever the app loses focus or quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ArabicSupport;
using System.Data;
using System.Net.NetworkInformation;
public class Activate : MonoBehaviour
{
    #region Sign Up Data
    public Text phoneNum, serial;
    public ArabicText signMessage;
    public Animator signMessageAimate;
    public GameObject signMessageActivate;
    /// <summary>
    /// SignUp and the reset code only touch indexes 0 and 1, so at least two images must be
    /// assigned. Grey (204) is neutral, green (95,248,140) is success and orange (255,90,21) is
    /// error.
    /// </summary>
    public Image[] inputStrokeColor = new Image[2];
    public Image messageColor;
    MyService service;
    System.Data.DataTable dataTable;
    #endregion
    #region Serial Service Data
    string serviceInput;
    /// <summary>
    /// Holds the code parsed from the first cell of the service table. Codes 1 and 2 count as
    /// success, 0, 3 and 4 have their own error messages, and any other value shows the generic
    /// error.
    /// </summary>
    int result;
    public Text resultTest;
    /// <summary>
    /// Filled by ShowNetworkInterfaces and stays null when no adapter matches its filter.
    /// </summary>
    string macAddress;
    #endregion
    #region Scene Management data
    /// <summary>
    /// Build index loaded after a successful sign-up; Awake and Start use a fixed index 1 instead.
    /// </summary>
    public int sceneIndex;
    #endregion
    #region Message Info
    public GameObject infoMessage;
    #endregion
    #region Video Data
    /// <summary>
    /// Set in Awake, so the quit and focus handlers resolve the cache folder to
    /// persistentDataPath/Videos/cache.
    /// </summary>
    private string videosPath;
    #endregion
    //******************************************************************************************************
    private void OnApplicationQuit()
    {
        // Deletes the files and subfolders inside cache but leaves the cache folder itself in
        // place.
        if (Directory.Exists(string.Format("{0}/cache", videosPath)))
        {
            DirectoryInfo directory = new DirectoryInfo(string.Format("{0}/cache", videosPath));
            foreach (FileInfo file in directory.GetFiles()) file.Delete();
            foreach (DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);
        }
    }
    private void OnApplicationFocus(bool focus)
    {
        // Clears the same cache on focus loss, so backgrounding the app empties it as well as
        // quitting.
        if (!focus)
        {
            if (Directory.Exists(string.Format("{0}/cache", videosPath)))
            {
                DirectoryInfo directory = new DirectoryInfo(string.Format("{0}/cache", videosPath));
                foreach (FileInfo file in directory.GetFiles()) file.Delete();
                foreach (DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);
            }
        }
    }
    //******************************************************************************************************
    public void Awake()
    {
        videosPath = string.Format("{0}/Videos", Application.persistentDataPath);
        // Portrait is forced and all four autorotation flags are turned off, so the device cannot
        // rotate away from it.
        Screen.orientation = ScreenOrientation.Portrait;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        // GetInt returns 0 for a missing key, so a fresh install stays here. Only after SignUp
        // writes 1 does a later launch skip directly to scene 1.
        if (PlayerPrefs.GetInt("openApp") == 1)
        {
            SceneManager.LoadScene(1);
        }
    }
    // Use this for initialization
    public void Start()
    {
        signMessageActivate.SetActive(false);
        Debug.Log("activate script is working");
        if (PlayerPrefs.GetInt("openApp") == 1)
        {
            SceneManager.LoadScene(1);
        }
        for (int i = 0; i < 2; i++)
        {
            inputStrokeColor[i].color = new Color32(204, 204, 204, 255);
        }
        // Must run before SignUp so that macAddress is set when it is passed to CheckDevice.
        ShowNetworkInterfaces();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Error. Check internet connection!");
        }
        // Creates service and dataTable only if they are still null; SignUp replaces both with new
        // instances on every call anyway.
        if (service != null)
        {
            Debug.Log(service);
        }
        else if (service == null)
        {
            Debug.Log("service = null");
            service = new MyService();
            Debug.Log("service = working");
        }
        else
        {
            Debug.Log("service = something is wrong");
        }
        if (dataTable != null)
        {
            Debug.Log("dataTable is available = " + dataTable);
        }
        else if (dataTable == null)
        {
            Debug.Log("dataTable = null");
            dataTable = new System.Data.DataTable();
            Debug.Log("dataTable = working");
        }
        else
        {
            Debug.Log("dataTable = something is wrong");
        }
    }
    /// <summary>
    /// Handles the sign-up button in this order: a fixed serial, then empty fields, then the
    /// connection check, then the prefix check, and finally the service call.
    /// </summary>
    public void SignUp()
    {
        service = new MyService();
        dataTable = new System.Data.DataTable();
        // This serial skips the phone check, the connection check and the service and loads the
        // scene with green colours. It does not store "openApp", so the next launch shows this
        // screen again.
        if (serial.text == "MASTER_CODE_PLACEHOLDER")
        {
            signMessage.Text = "مرحبا مدير النظام.";
            signMessageActivate.SetActive(true);
            signMessageAimate.SetTrigger("MessagePlay");
            for (int i = 0; i < 2; i++)
            {
                inputStrokeColor[i].color = new Color32(95, 248, 140, 255);
            }
            messageColor.color = new Color32(95, 248, 140, 255);
            StartCoroutine(LoadScene(sceneIndex));
        }
        else
        {
            // If either field is empty, control falls to the outer else, which shows a red fill-in
            // message.
            if (serial.text != "" && phoneNum.text != "")
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Debug.Log("Error. Check internet connection!");
                    signMessage.Text = "خطأ. برجاء التأكد من اتصال الإنترنت.";
                    messageColor.color = new Color32(255, 94, 0, 255);
                    signMessageActivate.SetActive(true);
                    signMessageAimate.SetTrigger("MessagePlay");
                }
                else
                {
                    // The serial passes if its first character is 'a', or it starts with 'A'
                    // followed by 'l', or its second character is 'L'. For example "al12" and
                    // "Al12" pass, "xL12" passes through the third test, and "Ab12" fails.
                    if (serial.text[0].ToString() == "a" || (serial.text[0].ToString() == "A" && serial.text[1].ToString() == "l") || serial.text[1].ToString() == "L")
                    {
                        // for test
                        string uniqueIdentifier = "95a23bf00461bce1a2862b813b9b6cbd";
                        Debug.Log(string.Format("uniqueIdentifier = {0}", uniqueIdentifier));
                        Debug.Log(string.Format("Mac = {0}", macAddress));
                        // Every occurrence of "al" in any letter case is removed, not only the
                        // leading one, so "Al5al7" becomes "57".
                        Debug.Log(serial.text.Replace("al", "").Replace("aL", "").Replace("Al", "").Replace("AL", ""));
                        if (service != null)
                        {
                            Debug.Log("service is okay");
                            // CheckDevice receives the stripped serial, the phone text, the fixed
                            // identifier and the MAC, in that order, and returns a table.
                            dataTable = service.CheckDevice(serial.text.Replace("al", "").Replace("aL", "").Replace("Al", "").Replace("AL", ""), phoneNum.text, uniqueIdentifier, macAddress);
                            // Only the first cell of the first row is read, and it must parse as
                            // an integer: a cell of "2" gives result 2 and the returning-user
                            // success branch.
                            if (dataTable.Rows[0][0] != null)
                            {
                                Debug.Log("dataTable is okay");
                                serviceInput = dataTable.Rows[0][0].ToString();
                                result = int.Parse(serviceInput);
                            }
                            else
                            {
                                Debug.Log("dataTable is null");
                                dataTable = new System.Data.DataTable();
                            }
                        }
                        else
                        {
                            Debug.Log("service is null");
                            service = new MyService();
                        }
                        if (result == 0)
                        {
                            signMessage.Text = "كود التفعيل غير صحيح.";
                            signMessageActivate.SetActive(true);
                            signMessageAimate.SetTrigger("MessagePlay");
                            for (int i = 0; i < 2; i++)
                            {
                                inputStrokeColor[i].color = new Color32(255, 90, 21, 255);
                            }
                            messageColor.color = new Color32(255, 0, 0, 255);
                        }
                        else if (result == 1)
                        {
                            signMessage.Text = "تم التسجيل بنجاح.";
                            signMessageActivate.SetActive(true);
                            // Storing 1 here is what makes Awake and Start skip this screen on
                            // later launches.
                            PlayerPrefs.SetInt("openApp", 1);
                            signMessageAimate.SetTrigger("MessagePlay");
                            for (int i = 0; i < 2; i++)
                            {
                                inputStrokeColor[i].color = new Color32(95, 248, 140, 255);
                            }
                            messageColor.color = new Color32(95, 248, 140, 255);
                            StartCoroutine(LoadScene(sceneIndex));
                        }
                        else if (result == 2)
                        {
                            signMessage.Text = "مرحباً بعودتك.";
                            signMessageActivate.SetActive(true);
                            // Code 2 is treated like code 1: it stores the flag and loads the
                            // scene, with a different message.
                            PlayerPrefs.SetInt("openApp", 1);
                            signMessageAimate.SetTrigger("MessagePlay");
                            for (int i = 0; i < 2; i++)
                            {
                                inputStrokeColor[i].color = new Color32(95, 248, 140, 255);
                            }
                            messageColor.color = new Color32(95, 248, 140, 255);
                            StartCoroutine(LoadScene(sceneIndex));
                        }
                        else if (result == 3)
                        {
                            signMessage.Text = "كود التفعيل مسجل بالفعل.";
                            signMessageActivate.SetActive(true);
                            signMessageAimate.SetTrigger("MessagePlay");
                            for (int i = 0; i < 2; i++)
                            {
                                inputStrokeColor[i].color = new Color32(255, 90, 21, 255);
                            }
                            messageColor.color = new Color32(255, 0, 0, 255);
                        }
                        else if (result == 4)
                        {
                            signMessage.Text = "كود التفعيل مستخدم اكثر من مرة.";
                            signMessageActivate.SetActive(true);
                            signMessageAimate.SetTrigger("MessagePlay");
                            for (int i = 0; i < 2; i++)
                            {
                                inputStrokeColor[i].color = new Color32(255, 90, 21, 255);
                            }
                            messageColor.color = new Color32(255, 0, 0, 255);
                        }
                        else
                        {
                            signMessage.Text = "خطاء غير معروف.";
                            signMessageActivate.SetActive(true);
                            signMessageAimate.SetTrigger("MessagePlay");
                            for (int i = 0; i < 2; i++)
                            {
                                inputStrokeColor[i].color = new Color32(255, 90, 21, 255);
                            }
                            messageColor.color = new Color32(255, 0, 0, 255);
                        }
                        Debug.Log("service result = " + result);
                        // Shows the raw service code on screen next to the message.
                        resultTest.text = result.ToString();
                        Debug.Log("Done");
                    }
                    else
                    {
                        // Serials that fail the prefix test never reach the service.
                        signMessage.Text = "كود التفعيل غير صحيح.";
                        for (int i = 0; i < 2; i++)
                        {
                            inputStrokeColor[i].color = new Color32(255, 90, 21, 255);
                        }
                        messageColor.color = new Color32(255, 0, 0, 255);
                        signMessageActivate.SetActive(true);
                        signMessageAimate.SetTrigger("MessagePlay");
                        Debug.Log("Serial Wrong");
                    }
                }
            }
            else
            {
                signMessage.Text = "برجاء ملىء بيانات تسجيل الدخول.";
                for (int i = 0; i < 2; i++)
                {
                    inputStrokeColor[i].color = new Color32(255, 90, 21, 255);
                }
                messageColor.color = new Color32(255, 0, 0, 255);
                Debug.Log("please fill sign up data");
            }
            // Runs after every non-master branch, so the empty-field path, which does not show the
            // message itself, still displays it and plays its animation.
            signMessageActivate.SetActive(true);
            signMessageAimate.SetTrigger("MessagePlay");
        }
    }
    #region Message Activate and disactivate
    /// <summary>
    /// Hides the sign message and returns both input strokes to neutral grey; InfoMessage calls
    /// this before toggling its panel.
    /// </summary>
    public void SignMessageDisactivate()
    {
        signMessageActivate.SetActive(false);
        for (int i = 0; i < 2; i++)
        {
            inputStrokeColor[i].color = new Color32(204, 204, 204, 255);
        }
    }
    /// <summary>
    /// Toggles the info panel and plays its "MessagePlay" trigger only when opening it.
    /// </summary>
    public void InfoMessage()
    {
        SignMessageDisactivate();
        if (infoMessage.activeSelf == false)
        {
            infoMessage.SetActive(true);
            infoMessage.GetComponent<Animator>().SetTrigger("MessagePlay");
        }
        else if (infoMessage.activeSelf == true)
        {
            infoMessage.SetActive(false);
        }
    }
    #endregion
    #region Physical Mac address
    /// <summary>
    /// Walks all network adapters and keeps Wi-Fi ones whose description contains neither "Virtual"
    /// nor "Pseudo". Each match overwrites macAddress, so when several match, the last one listed
    /// wins.
    /// </summary>
    private void ShowNetworkInterfaces()
    {
        NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface ni in interfaces)
        {
            if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211
                && !ni.Description.Contains("Virtual") && !ni.Description.Contains("Pseudo"))
            {
                macAddress = ni.GetPhysicalAddress().ToString();
                Debug.Log(" Wireless mac = " + ni.GetPhysicalAddress().ToString());
                Debug.Log(" Description mac = " + ni.Description);
                Debug.Log(" Id mac = " + (ni.Id).ToString());
                Debug.Log(" Name mac = " + (ni.Name).ToString());
                Debug.Log(" NetworkInterfaceType mac = " + ni.NetworkInterfaceType.ToString());
            }
            else
            {
                Debug.Log(" new mac = null");
            }
        }
        Debug.Log(string.Format("Mac = {0}", macAddress));
    }
    #endregion
    #region Load Scene
    /// <summary>
    /// Lets UI events load any build index; the parameter hides the sceneIndex field inside this
    /// method.
    /// </summary>
    public void LoadSceneTest(int sceneIndex)
    {
        StartCoroutine(LoadScene(sceneIndex));
    }
    /// <summary>
    /// Waits one frame before starting the load, so the message and colours set in the same call
    /// get a frame to draw. With allowSceneActivation true the new scene replaces this one as soon
    /// as loading completes, and the loop only keeps the coroutine running until then.
    /// </summary>
    IEnumerator LoadScene(int sceneIndex)
    {
        yield return null;
        //Begin to load the Scene you specify
        AsyncOperation gameLevel = SceneManager.LoadSceneAsync(sceneIndex);
        gameLevel.allowSceneActivation = true;
        while (!gameLevel.isDone)
        {
            yield return null;
        }
    }
    #endregion
}
