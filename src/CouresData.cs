/*
 * Shows a course's viewing progress. It reads two PlayerPrefs integers, keyed by the object's
 * name, into a slider and a percentage label found as the first and second children at Start.
 */
using UnityEngine;
using UnityEngine.UI;
public class CouresData : MonoBehaviour
{
    public Slider progress;
    public Text percent;
    private float maxSeenPercent;
    private float seenPercent;
    void Start()
    {
        progress = gameObject.transform.GetChild(0).GetComponent<Slider>();
        percent = gameObject.transform.GetChild(1).GetComponent<Text>();
        CalculateData();
    }
    public void CalculateData()
    {
        // Courses
        maxSeenPercent = PlayerPrefs.GetInt(string.Format("courceSeenMaxPercent{0}", gameObject.name));
        seenPercent = PlayerPrefs.GetInt(string.Format("courceSeenPercent{0}", gameObject.name));
        if (progress != null && percent != null)
        {
            progress.maxValue = maxSeenPercent;
            progress.value = seenPercent;
            // Guards against dividing by zero. For example, 30 seen out of a maximum of 120 shows
            // "25%", and 1 out of 3 is truncated by the cast to "33%".
            if (maxSeenPercent != 0)
            {
                percent.text = string.Format("{0}%", (int)((seenPercent / maxSeenPercent) * 100));
            }
            else
            {
                percent.text = "0%";
            }
        }
    }
}
