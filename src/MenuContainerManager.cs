/*
 * Deletes the cached video files under the persistent data folder before switching scenes.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuContainerManager : MonoBehaviour
{
    private string videosPath;
    void Start()
    {
        // Videos are kept in the persistent data folder; their cache folder lives beside them.
        videosPath = Path.Combine(Application.persistentDataPath + "/Videos");
    }
    public void SceneLoading(int sceneIndex)
    {
        ClearData();
        SceneManager.LoadScene(sceneIndex);
    }
    public void ClearData()
    {
       if (Directory.Exists($"{videosPath}/cache"))
        {
            DirectoryInfo directory = new DirectoryInfo($"{videosPath}/cache");
            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }
            // Files are deleted first because Directory.Delete without the recursive flag removes
            // only an empty folder. A subfolder inside cache would make it throw.
            Directory.Delete($"{videosPath}/cache");
        }
    }
}
