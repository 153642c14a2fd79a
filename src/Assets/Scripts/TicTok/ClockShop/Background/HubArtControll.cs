/*
 * Pushes the hub's art tunables into global shader values: fog distances, sky gradient, clouds,
 * mist, watercolor and sprite white-mask settings. It also serves as the sprite LOD controller.
 * SetShaders applies the values in bulk whenever the component is enabled or edited. LateUpdate
 * advances the shared cloud clock every frame and switches the ground lights by camera direction
 * or by whether the clock shop is open. Runs in edit mode so inspector tweaks show without
 * playing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HubArtControll : QuameVioSingleton<HubArtControll>, IControllLODs
{
    /// <summary>
    /// Sent as Distances in place of the four fog distances when fogActive is off.
    /// </summary>
    private static readonly Vector4 noEffect = new Vector4(0, 1, 100000, 1000001);
    private static readonly int GroundLightFactor = Shader.PropertyToID("GroundLightFactor");
    private static readonly int Distances = Shader.PropertyToID("Distances");
    private static readonly int FogColor = Shader.PropertyToID("FogColor");
    private static readonly int CloudSpeed = Shader.PropertyToID("CloudSpeed");
    private static readonly int CloudIntensity = Shader.PropertyToID("CloudIntensity");
    private static readonly int SpriteWhiteMaskPower = Shader.PropertyToID("SpriteWhiteMaskPower");
    private static readonly int SpriteWhiteMaskMagnitude = Shader.PropertyToID("SpriteWhiteMaskMagnitude");
    private static readonly int MistSpeed = Shader.PropertyToID("MistSpeed");
    private static readonly int MistColor = Shader.PropertyToID("MistColor");
    private static readonly int WatercolorIntensity = Shader.PropertyToID("WatercolorIntensity");
    private static readonly int SkyTop = Shader.PropertyToID("SkyTop");
    private static readonly int SkyBottom = Shader.PropertyToID("SkyBottom");
    private static readonly int SkyGradientSize = Shader.PropertyToID("SkyGradientSize");
    private static readonly int SkyGradientOffset = Shader.PropertyToID("SkyGradientOffset");
    private static readonly int HillColor = Shader.PropertyToID("_HillColor");
    private static readonly int WorldCenter = Shader.PropertyToID("WorldCenter");
    private static readonly int CloudTime = Shader.PropertyToID("CloudTime");

    public float nearFogMax;
    public float nearFogMin;

    [Space(10)]
    public float farFogMin;
    public float farFogMax;

    [Space(20)]
    public Color skyTopColor;
    public Color skyBottomColor;
    public float gradientSize;
    public float gradientOffset;

    [Space(5)]
    public Color fogColor;

    public Color mistColor;

    [Space(10)]
    public float mistSpeed;
    public float cloudSpeed;
    [Range(0, 1)] public float cloudIntensity;

    [Space(10)]
    [Range(0, 1)] public float watercolorIntensity;

    [Space(10)]
    public float whiteMaskPower;

    [Range(0, 1)] public float whiteMaskMagnitude;

    [Space(25)]
    public bool fogActive;

    public bool cloudsActive;
    public bool watercolorActive;
    public bool sploochesActive;

    /// <summary>
    /// Mirrors the last GroundLightFactor sent, so the global is written only when the on/off state
    /// changes.
    /// </summary>
    private bool lightsActive;

    [Space(40)]
    [Header("┬┴┬┴┤(･_├┬┴┬┴     Not for tweaking!")]
    public Transform swipeCam;
    public Texture2D[] hillTextures;
    public Material[] materials;

    public GameObject splooshes;

    private bool whiteMist;

    /// <summary>
    /// Thresholds, in distance from the vertical axis, used by GetLODLevel.
    /// </summary>
    const float frontBlurMax = 50;
    const float normalMax = 150;
    const float lowerMax = 280;

    /// <summary>
    /// Registers this instance as SpriteLOD's controller before applying the shader values.
    /// </summary>
    void OnEnable()
    {
        SpriteLOD.LODControll = this;
        SetShaders();
    }

    void OnValidate()
    {
        SetShaders();
    }

    public void SetShaders()
    {
        Shader.SetGlobalVector(Distances, fogActive ? new Vector4(nearFogMax, nearFogMin, farFogMin, farFogMax) : noEffect);
        Shader.SetGlobalColor(FogColor, fogColor);

        // Cloud Speed
        Shader.SetGlobalFloat(CloudSpeed, cloudSpeed);
        Shader.SetGlobalFloat(CloudIntensity, cloudsActive ? cloudIntensity : 0);

        // White mask
        Shader.SetGlobalFloat(SpriteWhiteMaskPower, Mathf.Max(1, whiteMaskPower));
        Shader.SetGlobalFloat(SpriteWhiteMaskMagnitude, whiteMaskMagnitude);

        // White mist
        Shader.SetGlobalFloat(MistSpeed, mistSpeed);
        Shader.SetGlobalColor(MistColor, whiteMist ? Color.white : mistColor);

        // Watercolor
        Shader.SetGlobalFloat(WatercolorIntensity, watercolorActive ? watercolorIntensity : 0);

        Shader.SetGlobalColor(SkyTop, skyTopColor);
        Shader.SetGlobalColor(SkyBottom, skyBottomColor);
        Shader.SetGlobalFloat(SkyGradientSize, gradientSize);
        Shader.SetGlobalFloat(SkyGradientOffset, gradientOffset);

        // Every listed material receives the first hill texture, so hillTextures needs at least
        // one entry whenever materials is non-empty.
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].SetTexture(HillColor, hillTextures[0]);
        }

        if (splooshes != null)
        {
            splooshes.SetActive(sploochesActive);
        }

        // Resets WorldCenter to the origin; a WorldCenterOverride writes worldRoot's position to
        // the same global every frame.
        Shader.SetGlobalVector(WorldCenter, Vector4.zero);
    }

    /// <summary>
    /// Static, so the cloud clock is shared by all instances and keeps counting across re-enables.
    /// </summary>
    static float cloudTime;

    void LateUpdate()
    {
        // Editor-only shortcut: M toggles pure white mist and reapplies every global.
        if (Application.isEditor && Input.GetKeyDown(KeyCode.M))
        {
            whiteMist = !whiteMist;
            SetShaders();
        }

        cloudTime += Time.deltaTime * cloudSpeed;

        // x carries the raw clock; y and z are the cosine and sine of -0.08 times it, a slowly
        // turning direction.
        Shader.SetGlobalVector(CloudTime, new Vector3(cloudTime, Mathf.Cos(cloudTime * -.08f), Mathf.Sin(cloudTime * -.08f)));

        if (swipeCam == null)
        {
            return;
        }

        // The dot is 1 when the swipe camera looks straight along world -X. Lights stay on unless
        // the camera looks within about 41° of that direction (dot at least 0.75). They are always
        // on while the clock shop is open.
        var faceRight = Vector3.Dot(swipeCam.forward, Vector3.left);

        var shouldBeOn = faceRight < .75f || ClockShopOpening.IsOpen;

        if (lightsActive != shouldBeOn)
        {
            lightsActive = shouldBeOn;
            Shader.SetGlobalFloat(GroundLightFactor, lightsActive ? 1 : 0);
        }
    }

    /// <summary>
    /// Buckets a position by its distance from the vertical axis through the origin. For example,
    /// 300 gives 2, 200 or 30 gives 1, and 100 gives 0, so the band nearer than 50 shares level 1
    /// with the 150 to 280 band.
    /// </summary>
    public int GetLODLevel(Vector3 pos)
    {
        var mag = Vector3.ProjectOnPlane(pos, Vector3.up).magnitude;

        if (mag > lowerMax)
        {
            return 2;
        }

        if (mag > normalMax || mag < frontBlurMax)
        {
            return 1;
        }

        return 0;
    }
}
