// Stand-in for the BlendModes plug-in's BlendModeEffect component: keeps the render mode, blends nothing.
namespace BlendModes
{
    public enum RenderMode { SelfBlend, Grab, UnifiedGrab, Framebuffer }

    public class BlendModeEffect : UnityEngine.MonoBehaviour
    {
        public RenderMode RenderMode { get; set; }
    }
}
