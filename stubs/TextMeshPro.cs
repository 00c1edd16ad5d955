// Stand-in for TextMeshPro, written for this project (not its code): the text component that src sets.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; }
    }
}
