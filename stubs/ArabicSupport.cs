// Stand-in for the ArabicSupport package's ArabicText component: its Text shows in the Text
// component of its object as it is, with no letter shaping.
using UnityEngine;

namespace ArabicSupport
{
    public class ArabicText : MonoBehaviour
    {
        public string Text
        {
            get => GetComponent<UnityEngine.UI.Text>().text;
            set => GetComponent<UnityEngine.UI.Text>().text = value;
        }
    }
}
