using UnityEngine;

/// <summary>
/// Per-level settings, on the object named "LevelData" beside Gamemode: the match camera, one spawn
/// point per player slot, and the vertical extent of each stage (x = bottom, y = top). A fighter
/// outside every stage's extent is knocked out by its Killbox.
/// </summary>
public class LevelData : MonoBehaviour
{
    public CameraController MainCamera;
    public Transform[] SpawnLocations;
    public Stage[] Stages;

    [System.Serializable]
    public class Stage
    {
        public Vector2 StageYBounds;
    }
}
