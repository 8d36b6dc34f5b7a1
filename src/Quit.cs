/*
 * Logs a message and closes the application when QuitGame is called.
 */
using UnityEngine;



public class Quit : MonoBehaviour
{
    public void QuitGame()
    {
        Debug.Log("QUIT!");
        Application.Quit();
    }
}
