using UnityEngine;

// Loads a scene, with no loading screen.
public static class SC_Loading {
    public static void StartLoadingScene(string scene)
    {
        Application.LoadLevel(scene);
    }
}
