// Stand-in for UnityEngine's Animator, AnimatorStateInfo and AnimationClip: keeps triggers and the state played per layer; its time advances with speed (no curves applied).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public float normalizedTime;
        public bool IsName(string name) { return Animator.StringToHash(name) == shortNameHash; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
        public static float DefaultStateLength = 1f;
        class Layer { public int hash; public float time; }
        Dictionary<int, Layer> layers = new Dictionary<int, Layer>();
        Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;
        public float playbackTime { get; set; }

        internal override void OnAttached() { StandInTicker.Ensure(); }
        internal override void Reset(GameObject owner) { base.Reset(owner); layers = new Dictionary<int, Layer>(); parameters = new Dictionary<string, bool>(); }

        public static int StringToHash(string name) { return (int)StandInHash.Fnv(name); }

        Layer GetLayer(int layer)
        {
            if (layer < 0) layer = 0;
            if (!layers.TryGetValue(layer, out var l)) layers[layer] = l = new Layer();
            return l;
        }

        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            var l = GetLayer(layer);
            if (stateNameHash != 0) l.hash = stateNameHash;
            if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime;
        }

        /// <summary>
        /// transitionDuration is ignored, and only layer 0 switches to the new state, at once;
        /// Unity blends into the new state over that time.
        /// </summary>
        public void CrossFade(int stateNameHash, float transitionDuration)
        {
            var l = GetLayer(0);
            l.hash = stateNameHash;
            l.time = 0f;
        }

        public void Update(float deltaTime)
        {
            // Every state here uses the one DefaultStateLength, whatever its clip, whereas a Unity
            // state's normalized time grows according to its own length.
            foreach (var l in layers.Values) l.time += deltaTime * speed / DefaultStateLength;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var l = GetLayer(layerIndex);
            return new AnimatorStateInfo { shortNameHash = l.hash, normalizedTime = l.time };
        }

        public void SetTrigger(string name) { parameters[name] = true; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v; }
    }
}
