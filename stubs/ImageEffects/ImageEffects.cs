// Stand-in for Unity's Standard Assets image effects (NoiseAndGrain, Bloom) and the FXAA effect: switchable components, no post-processing.
namespace UnityStandardAssets.ImageEffects
{
    public class NoiseAndGrain : UnityEngine.MonoBehaviour { }
    public class Bloom : UnityEngine.MonoBehaviour { }
}

public class FXAA : UnityEngine.MonoBehaviour { }
