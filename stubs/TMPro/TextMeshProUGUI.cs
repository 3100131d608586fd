// Stand-in for the TextMesh Pro text component (TMPro): a UI text that keeps its string and colour.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
