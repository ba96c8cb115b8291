// Stand-in for UnityEngine's LineRenderer (engine; not the real library). Keeps its points; draws nothing.
namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        // Unity's new line: two points, (0,0,0) to (0,0,1).
        Vector3[] m_Positions = { new Vector3(0, 0, 0), new Vector3(0, 0, 1) };

        public float widthMultiplier { get; set; } = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }
}
