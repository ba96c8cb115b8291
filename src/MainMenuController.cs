using UnityEngine;

/// <summary>
/// Marks the root menu. MenuController.KillMenu looks for it and never removes that menu.
/// </summary>
public class MainMenuController : MonoBehaviour
{
}
