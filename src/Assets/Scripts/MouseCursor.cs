/*
 * Replaces the system cursor on desktop with a sprite that follows the mouse in cam's world space.
 * On mobile the object destroys itself in Start.
 */
using UnityEngine;

public class MouseCursor : QuameVioSingleton<MouseCursor>
{
    public Camera cam;
    SpriteRenderer rend;
    public Sprite dragCursor;
    public Sprite normalCursor;
    Vector3 scale;

    void Start()
    {
        if (Application.isMobilePlatform)
        {
            Destroy(gameObject);
            return;
        }
        
        scale = transform.localScale;
        Cursor.visible = false;
        rend = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (Application.isEditor && Input.GetKeyDown(KeyCode.C))
        {
            rend.enabled = !rend.enabled;
        }
        
        Vector2 pos = cam.ScreenToWorldPoint(Input.mousePosition);
        transform.position = pos;
        // Assigning the Vector2 sets world z to 0; the local forward step then pushes the sprite
        // one unit along local z.
        transform.localPosition += Vector3.forward;

        if (Input.GetMouseButtonDown(0))
        {
            // Subtracting (-0.02, 0.02, 0) widens the sprite by 0.02 and shortens it by 0.02 while
            // the button is pressed; release restores the scale stored in Start.
            transform.localScale -= (new Vector3(-0.02f, 0.02f, 0f));
        }
        else if (Input.GetMouseButtonUp(0))
        {
            transform.localScale = scale;
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus && !Application.isMobilePlatform)
        {
            Cursor.visible = false;
        }
    }

    /// <summary>
    /// Toggles the sprite renderer of the single instance reached through Inst.
    /// </summary>
    public static void ToggleCursor()
    {
        Inst.rend.enabled = !Inst.rend.enabled;
    }
}
