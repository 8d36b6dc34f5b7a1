/*
 * Opens the given address with the platform's default handler, for use from UI events.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenUrl : MonoBehaviour
{
    public void Open(string Url)
    {
        Application.OpenURL(Url);
    }
}
