// Stand-in for UnityEngine's TextAsset (engine; not the real library).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}
