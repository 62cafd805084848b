using UnityEngine;

// Values that the scenes share.
public static class GameParameters {
    public static float changeTime;    // seconds a ghost takes to fade
    public static float ghostVisible;  // a shown ghost's alpha
    public static bool ghostDetected;  // the radar sends the player to a ghost
    public static bool useLevels;
    public static bool useScores;
    public static int coins;
    public static Texture2D photo;     // the last photo
}
