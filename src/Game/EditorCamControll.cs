/*
 * Rotates the singleton's transform about the vertical axis, in 2-degree nudges or 90-degree
 * snaps, and outside the editor the component destroys itself when enabled.
 */
using UnityEngine;

public class EditorCamControll : QuameVioSingleton<EditorCamControll>
{
    public Camera cam;

    private const float turnAngle = 2f;

    private bool setOnce = false;

    private void OnEnable()
    {
        // Rotation is zeroed only on the first enable, so later re-enables keep the current view.
        if(!setOnce)
        {
            setOnce = true;
            QuameVioSingleton<EditorCamControll>.Inst.transform.eulerAngles = Vector3.zero;
        }

        if(!Application.isEditor)
        {
            Destroy(this);
        }
    }

    public static void TurnRight()
    {
        if(QuameVioSingleton<EditorCamControll>.Inst == null)
        {
            return;
        }

        QuameVioSingleton<EditorCamControll>.Inst.transform.eulerAngles += new Vector3(0, turnAngle, 0);
        SceneViewCopy();
    }

    public static void TurnLeft()
    {
        if (QuameVioSingleton<EditorCamControll>.Inst == null)
        {
            return;
        }

        QuameVioSingleton<EditorCamControll>.Inst.transform.eulerAngles += new Vector3(0, -turnAngle, 0);
        SceneViewCopy();
    }

    public static void TurnRight90()
    {
        if (QuameVioSingleton<EditorCamControll>.Inst == null)
        {
            return;
        }

        // Snaps yaw up to the next multiple of 90: 30 gives floor(120/90)*90 = 90, and 90 gives
        // 180. Repeat wraps 360 back to 0, and x and z are reset to 0.
        float restEuler = Mathf.Floor((QuameVioSingleton<EditorCamControll>.Inst.transform.eulerAngles.y + 90f) / 90f) * 90f;
        float angle = Mathf.Repeat(restEuler, 360f);

        QuameVioSingleton<EditorCamControll>.Inst.transform.eulerAngles = new Vector3(0, angle, 0);
        SceneViewCopy();
    }

    public static void TurnLeft90()
    {
        if (QuameVioSingleton<EditorCamControll>.Inst == null)
        {
            return;
        }

        // Snaps yaw down to the next multiple of 90: 30 gives ceil(-60/90)*90 = 0, and 0 gives
        // -90, which Repeat wraps to 270.
        float restEuler = Mathf.Ceil((QuameVioSingleton<EditorCamControll>.Inst.transform.eulerAngles.y - 90f) / 90f) * 90f;
        float angle = Mathf.Repeat(restEuler, 360f);

        QuameVioSingleton<EditorCamControll>.Inst.transform.eulerAngles = new Vector3(0, angle, 0);
        SceneViewCopy();
    }

    private static void SceneViewCopy()
    {
    }
}
