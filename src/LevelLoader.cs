using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by name for the start screen, character select and stage select.
/// </summary>
public class LevelLoader : MonoBehaviour {

    public void LoadLevelByString(string levelName) {
        SceneManager.LoadScene(levelName);
    }
}
