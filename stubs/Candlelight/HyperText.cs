// Stand-in for Candlelight's HyperText (namespace Candlelight.UI): a UnityEngine.UI.Text whose rich text may hold links;
// the game sets and reads only its text.
namespace Candlelight.UI
{
    /// <summary>
    /// Links raise no events here, unlike Candlelight's HyperText.
    /// </summary>
    public class HyperText : UnityEngine.UI.Text { }
}
