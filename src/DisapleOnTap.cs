/*
 * Hides the parent object, cached at Start, whenever a pointer presses this UI element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DisapleOnTap : MonoBehaviour, IPointerDownHandler
{
    GameObject obj;
    private void Start()
    {
        obj = gameObject.transform.parent.gameObject;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (obj.activeSelf == true)
        {
            obj.SetActive(false);
        }
    }
}
