// Stand-in for 2D Toolkit's tk2dUIItem (UI library; not the real library): the game only requires it.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
}
