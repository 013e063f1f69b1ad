// Stand-in for the Unity engine: Font (a blank holder) and FontStyle.
namespace UnityEngine
{
    public class Font : Object
    {
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
