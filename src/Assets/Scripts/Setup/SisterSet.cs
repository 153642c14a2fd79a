/*
 * Stores the chosen sister in PlayerPrefs as an int under the key "SisterSet", where 1 means
 * Amalie and any other value means Lærke. Setting it logs the choice, and in the editor outside
 * play mode it switches each room's sister-specific prefabs on or off.
 */
using UnityEngine;

public static class SisterSet {
    public static bool Amalie {
        get {
            // GetInt returns 0 for a missing key, so Amalie stays false until a sister is set.
            return PlayerPrefs.GetInt("SisterSet") == 1;
        }
        private set => PlayerPrefs.SetInt("SisterSet", value ? 1 : 0);
    }

    public static void SetAmalie() {
        SetSister(true);
    }

    public static void SetLærke() {
        SetSister(false);
    }

    public static void SetSister(bool amalie) {
        Amalie = amalie;
        Debug.Log(Amalie ? StringPimp.B_Purple("Sister Set To Amalie") : StringPimp.B_Salmon("Sister Set To Lærke"));
        // Only runs in the editor outside play mode; during play, setting the sister leaves the
        // room prefabs untouched.
        if (Application.isEditor && !Application.isPlaying) {
            ActivateRightPrefabs();
        }
    }

    /// <summary>
    /// Runs once after the first scene loads, and logs only when that scene contains Room objects.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    public static void TellSister() {
        Room[] rooms = Object.FindObjectsOfType<Room>();
        if (rooms.Length > 0) {
            Debug.LogFormat(StringPimp.B("Playing As {0}"), Amalie ? "Amalie" : "Lærke");
        }
    }

    static void ActivateRightPrefabs() {
        Room[] rooms = Object.FindObjectsOfType<Room>();
        for (int i = 0; i < rooms.Length; i++) {
            // Either prefab may be null and is then skipped; otherwise the Amalie prefab is active
            // exactly when the laerke prefab is not.
            if (rooms[i].amaliePrefab != null) {
                rooms[i].amaliePrefab.SetActive(Amalie);
            }

            if (rooms[i].laerkePrefab != null) {
                rooms[i].laerkePrefab.SetActive(!Amalie);
            }
        }
    }
}
