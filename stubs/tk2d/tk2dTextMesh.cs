// Stand-in for 2D Toolkit's tk2dTextMesh (text renderer; not the real library): keeps state, draws nothing.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] string _text = "";
    [SerializeField] Color _color = Color.white;
    [SerializeField] Vector3 _scale = Vector3.one;

    public string text { get { return _text; } set { _text = value; } }
    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }
}
