// Stand-in for UnityEngine.UI's Text (engine; not the real library). Keeps state; draws nothing.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        string m_Text = "";

        // null reads back as an empty string, as in Unity.
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
