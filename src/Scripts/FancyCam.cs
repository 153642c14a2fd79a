/*
 * Provides a debug camera singleton that survives scene loads. Normally it copies the main
 * camera's settings and pose with a depth one higher, so it renders over the main camera. C
 * switches to free flight, where keys 1 and 2 store start and end poses and Space plays a smoothed
 * move between them. F11 and F12 copy the save file to and from a backup copy, and F12 then loads
 * scene 0. OnGUI lists the keys. The mode flags and stored poses are static and shared by both
 * methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FancyCam : QuameVioSingleton<FancyCam> {
    public Camera cam;
    private Camera mimicCam;

    private       float              moveSpeed    = 1;
    private       float              animDuration = 5;

    private static bool              textVisible  = true;
    private static bool              freeMove;
    private static bool              animating;

    private static bool              buttonWasVisible;

    private static float             t;
    private static Vector3           posA;
    private static Vector3           posB;
    private static Quaternion        rotA;
    private static Quaternion        rotB;

    private static GUIStyle          style;
    private static readonly GUIContent content = new GUIContent();

    private void Awake() {
        // A second instance destroys itself, so only the first one is kept across scenes.
        if (Inst != null && Inst != this) {
            Destroy(gameObject);
        } else {
            DontDestroyOnLoad(gameObject);
        }
    }

    void LateUpdate() {
        // When the tracked camera is gone or inactive (for example after a scene change), it picks
        // up Camera.main again and drops back to mimic mode.
        if (mimicCam == null || !mimicCam.gameObject.activeInHierarchy) {
            mimicCam  = Camera.main;
            animating = false;
            freeMove  = false;
        }

        // toggle cam 
        if (Input.GetKeyDown(KeyCode.Space)) {
            animating = !animating;
            t         = 0;
            // Starting playback also enters free mode and hides the back button, remembering
            // whether it was visible.
            if (animating && !freeMove) {
                freeMove         = true;
                buttonWasVisible = BackButton.visible;
                BackButton.VisToggle(false);
            }
        }

        if (Input.GetKeyDown(KeyCode.C)) {
            freeMove  = !freeMove;
            animating = false;

            if (freeMove) {
                buttonWasVisible = BackButton.visible;
                BackButton.VisToggle(false);
            } else {
                // Leaving free mode restores the back button's remembered visibility.
                BackButton.VisToggle(buttonWasVisible);
            }
        }

        // speed
        if (Input.GetKey(KeyCode.Alpha5)) {
            // The scroll delta is scaled by 100 and rounded: a delta of 0.1 adds 10. The result
            // stays within 1 to 1000 units per second.
            moveSpeed = Mathf.Clamp(moveSpeed + Mathf.RoundToInt(Input.GetAxis("Mouse ScrollWheel") * 100), 1, 1000);
        }

        // time
        if (Input.GetKey(KeyCode.Alpha6)) {
            // Duration in seconds, changed by rounded scroll deltas times 10 and kept within 1 to
            // 30.
            animDuration = Mathf.Clamp(animDuration + Mathf.RoundToInt(Input.GetAxis("Mouse ScrollWheel") * 10), 1, 30);
        }

        // controlling freecam
        if (freeMove) {
            // rotate
            Vector3 axis = Input.GetMouseButton(2)
                ? new Vector3(0, 0, Input.GetAxis("Mouse X"))
                : new Vector3(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"), 0);

            // Mouse deltas rotate in the camera's own frame; holding the middle button rolls
            // instead of pitching and yawing.
            transform.rotation *= Quaternion.Euler(axis);

            // reset rot
            if (Input.GetKeyDown(KeyCode.Alpha4)) {
                // Keeps the forward direction and rebuilds the rotation around world up, which
                // removes roll.
                transform.rotation = Quaternion.LookRotation(transform.forward, Vector3.up);
            }

            // move
            float h = Input.GetKey(KeyCode.R) ? 1 : (Input.GetKey(KeyCode.F) ? -1 : 0);
            // R and F move up and down, and the input axes move sideways and forward, all in
            // camera space, at moveSpeed units per second.
            transform.position += transform.rotation * new Vector3(Input.GetAxis("Horizontal"), h, Input.GetAxis("Vertical")) * Time.deltaTime * moveSpeed;

            // swap
            if (Input.GetKeyDown(KeyCode.Alpha3)) {
                Vector3    tempPos = posA;
                Quaternion tempRot = rotA;
                posA = posB;
                rotA = rotB;
                posB = tempPos;
                rotB = tempRot;
            }

            // press keys to set locations
            if (!animating) {
                // Poses can only be stored while playback is stopped.
                if (Input.GetKeyDown(KeyCode.Alpha1)) {
                    posA = transform.position;
                    rotA = transform.rotation;
                }

                if (Input.GetKeyDown(KeyCode.Alpha2)) {
                    posB = transform.position;
                    rotB = transform.rotation;
                }
            }
            // animating
            else {
                // t gains 1 / animDuration per second, so a 5 s duration reaches 1 after 5 s.
                // SmoothStep eases both ends, and it clamps, so the last frame lands exactly on
                // the end pose.
                t += Time.deltaTime * (1 / animDuration);
                float smoothT = Mathf.SmoothStep(0f, 1f, t);
                transform.position = Vector3.Lerp(posA, posB, smoothT);
                transform.rotation = Quaternion.Slerp(rotA, rotB, smoothT);

                if (t > 1) {
                    animating = false;
                }
            }
        }

        // when not moving, mimic main camera
        else if (mimicCam != null) {
            // One depth above the main camera, so this view is drawn last.
            cam.depth            = mimicCam.depth + 1;
            cam.farClipPlane     = mimicCam.farClipPlane;
            cam.nearClipPlane    = mimicCam.nearClipPlane;
            cam.fieldOfView      = mimicCam.fieldOfView;
            cam.cullingMask      = mimicCam.cullingMask;
            cam.clearFlags       = mimicCam.clearFlags;
            cam.backgroundColor  = mimicCam.backgroundColor;
            cam.orthographic     = mimicCam.orthographic;
            cam.orthographicSize = mimicCam.orthographicSize;
            transform.position   = mimicCam.transform.position;
            transform.rotation   = mimicCam.transform.rotation;
        }

        // save and load
        if (Input.GetKeyDown(KeyCode.F11)) {
            Debug.Log("Saving State");
            // The save file stream is switched off for the raw copy, and the finally block
            // switches it back on even if the copy throws.
            SaveSystem.ToggleFileStream(false);
            try {
                System.IO.File.WriteAllBytes(Application.persistentDataPath + "/savegameCopy.tkt",
                                             System.IO.File.ReadAllBytes(Application.persistentDataPath + "/savegame.tkt"));
            } finally {
                SaveSystem.ToggleFileStream(true);
            }
        }

        if (Input.GetKeyDown(KeyCode.F12)) {
            Debug.Log("Loading State");
            SaveSystem.ToggleFileStream(false);
            try {
                System.IO.File.WriteAllBytes(Application.persistentDataPath + "/savegame.tkt",
                                             System.IO.File.ReadAllBytes(Application.persistentDataPath + "/savegameCopy.tkt"));
            } finally {
                SaveSystem.ToggleFileStream(true);
            }
            SceneManager.LoadScene(0);
        }
        
        // text visible
        if (Input.GetKeyDown(KeyCode.T)) {
            textVisible = !textVisible;
        }

        
        // cursor visible
        if (Input.GetKeyDown(KeyCode.M)) {
            MouseCursor.ToggleCursor();
        }

        // The level shortcuts only work in scene 0.
        if (SceneManager.GetActiveScene().buildIndex != 0) return;

        if (Input.GetKeyDown(KeyCode.F1)) {
            MainMenu.LevelToLoad = 0;
        }

        if (Input.GetKeyDown(KeyCode.F2)) {
            MainMenu.LevelToLoad = 1;
        }

        if (Input.GetKeyDown(KeyCode.F3)) {
            MainMenu.LevelToLoad = 2;
        }
    }

    private void OnGUI() {
        if (!textVisible) {
            return;
        }

        // The style is set up inside OnGUI because GUI.skin is only usable there. It refers to the
        // skin's box style, so the changes apply to that style.
        if (style == null) {
            style           = GUI.skin.box;
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize  = 15;
        }

        Vector2 pos = new Vector2(10, 5);
        pos = GUIText("\"T\" - Toggle This Text", pos, Color.yellow);
        pos = GUIText("\"M\" - Toggle Mouse Cursor", pos);
        pos = GUIText("\"C\" - Toggle between Default Camera and Anim Camera - Cam: " + (freeMove ? "Anim" : "Default"), pos, 1);
        pos = GUIText("Movement: WASD - \"R\" Up - \"F\" Down", pos, Color.yellow, 1);
        pos = GUIText("\"1\" - Save Start - Pos: " + String(posA) + " - Rot: " + String(rotA.eulerAngles), pos);
        pos = GUIText("\"2\" - Save End  - Pos: " + String(posB) + " - Rot: " + String(rotB.eulerAngles), pos);
        pos = GUIText("\"3\" - Switch Start and End", pos);
        pos = GUIText("\"4\" - Level Camera", pos, 1);
        pos = GUIText("\"Space\" - Play back Animation", pos, Color.yellow, 1);
        pos = GUIText("\"5\" - Hold + ScrollWheel - Change Movement Speed: " + moveSpeed.ToString("F0"), pos);
        pos = GUIText("\"6\" - Hold + ScrollWheel - Change Animation Duration: " + animDuration.ToString("F0"), pos, 1);
        pos = GUIText("\"F11\" - Save Game State", pos, Color.magenta);
        pos = GUIText("\"F12\" - Load Game State", pos, Color.magenta, 1);

        if (SceneManager.GetActiveScene().buildIndex != 0) return;

        pos = GUIText("\"F1\" - Start In Level 1", pos);
        pos = GUIText("\"F2\" - Start In Level 2", pos);
        pos = GUIText("\"F3\" - Start In Level 3", pos);
    }

    /// <summary>
    /// Compact vector text: (1.2, 3.0, -4.6) becomes "1| 3| -5".
    /// </summary>
    private static string String(Vector3 vector) {
        return vector.ToString("F0").Replace("(", string.Empty).Replace(")", string.Empty).Replace(",", "|");
    }

    private static Vector2 GUIText(string text, Vector2 pos, int gap = 0) {
        content.text = text;
        GUI.Label(new Rect(pos, style.CalcSize(content)), content);
        // Moves down by one font height per line plus gap extra lines: with font size 15 and gap
        // 1, that is 30 pixels.
        return pos + Vector2.up * style.fontSize * (1 + gap);
    }
    
    private static Vector2 GUIText(string text, Vector2 pos, Color color, int gap = 0) {
        // Tints only this label, then resets the colour to white for the next ones.
        GUI.color = color;
        pos       = GUIText(text, pos, gap);
        GUI.color = Color.white;
        return pos;
    }
}
