/*
 * Shows the video control icons on a tap and hides them on the next tap or after 10 seconds,
 * whichever comes first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class OnTap : MonoBehaviour, IPointerDownHandler
{
    public Animator videoIconsAnim;
    public void OnPointerDown(PointerEventData eventData)
    {
        if (videoIconsAnim.GetBool("Show") == false)
        {
            videoIconsAnim.SetBool("Show", true);
            StartCoroutine("ShowVideoIcons");
        }
        else
        {
            videoIconsAnim.SetBool("Show", false);
            // Stopping the coroutine by the same name it was started with keeps an earlier timer
            // from hiding icons shown by a later tap.
            StopCoroutine("ShowVideoIcons");
        }
    }
    IEnumerator ShowVideoIcons()
    {
        yield return new WaitForSeconds(10);
        videoIconsAnim.SetBool("Show", false);
    }
}
