// Stand-in for UnityEngine's ParticleSystem: keeps its emission switch, emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
    }
}
