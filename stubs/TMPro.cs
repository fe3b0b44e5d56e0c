// A plain stand-in for TextMeshPro, which is not on these machines: only the text the game sets.
namespace TMPro;

public class TextMeshProUGUI : UnityEngine.Component
{
    public string text = "";
}
