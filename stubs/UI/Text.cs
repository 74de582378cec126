// Stand-in for the Unity engine: a UI text, holding the string that a screen would show.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}
