/*
 * Holds the effect camera and its post effects, converts viewport coordinates into positions in
 * front of that camera, and forwards gradient colour and blend mode to the Fade and Vignette
 * components.
 */
using UnityEngine;

public class EffectCam : QuameVioSingleton<EffectCam>
{
    public static bool ToggledOn = true;

    public UnityEngine.Camera cam;
    [Space(20)]
    public Fade fade;
    public Vignette vignette;
    public FXAA fxaa;

    public Vector3 Scale { get { return new Vector3(cam.orthographicSize * cam.aspect, cam.orthographicSize, 0); } }
    /// <summary>
    /// Maps viewport 0 to 1 onto the camera's half extents: (0.5, 0.5) lands at (0, 0, depth) and
    /// (0, 0) at the lower-left corner; z equals depth because Scale.z is 0.
    /// </summary>
    public Vector3 GetPosition(Vector2 viewPos, float depth = 0) { return -Scale + new Vector3(Scale.x * viewPos.x * 2, Scale.y * viewPos.y * 2, depth); }

    public static void SetGradientColor(Color color)
    {
        if (Inst == null)
            return;

        Inst.fade.SetColor(color);
        Inst.vignette.SetColor(color);
    }

    public static void SetGradientMultiply(bool multi)
    {
        if (Inst == null)
            return;

        Inst.fade.SetMulti(multi);
        Inst.vignette.SetMulti(multi);
    }

    /// <summary>
    /// Gradient tinting is off only in the editor while the TitleScreen_New scene is active.
    /// </summary>
    void OnEnable() { ToggledOn = !Application.isEditor || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "TitleScreen_New"; }

    void Awake()
    {
        if (Application.isMobilePlatform)
        {
            Application.targetFrameRate = 30;
            fxaa.enabled = false;
        }
    }
}
