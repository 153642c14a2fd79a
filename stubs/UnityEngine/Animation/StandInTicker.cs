// Stand-in helper (not a Unity type): a hidden per-frame driver for Animator time and Wwise event ends, plus a name hash.
namespace UnityEngine
{
    internal class StandInTicker : MonoBehaviour
    {
        internal static void Ensure()
        {
            if (FindObjectOfType<StandInTicker>() != null) return;
            AkSoundEngine.DropPending();
            var go = new GameObject("~StandInTicker");
            DontDestroyOnLoad(go);
            go.AddComponent<StandInTicker>();
        }

        void Update()
        {
            foreach (var a in FindObjectsOfType<Animator>())
                if (a.isActiveAndEnabled) a.Update(Time.deltaTime);
            AkSoundEngine.Tick();
        }
    }

    internal static class StandInHash
    {
        internal static uint Fnv(string s)
        {
            uint h = 2166136261;
            foreach (char c in s) { h ^= c; h *= 16777619; }
            return h;
        }
    }
}
