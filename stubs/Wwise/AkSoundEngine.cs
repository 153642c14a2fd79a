// Stand-in for Wwise's AkSoundEngine: no sound; it records events, RTPCs, states, switches and banks so they can be read back.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    public class PostedEvent
    {
        public string name;
        public GameObject gameObject;
        public uint playingId;
        public float startTime;
        public bool ended;
        internal uint flags;
        internal AkCallbackManager.EventCallback callback;
        internal object cookie;
    }

    public const int AK_DEFAULT_POOL_ID = -1;
    /// <summary>
    /// Each posted event ends this many seconds of game time after it was posted, when Tick runs;
    /// in real Wwise an event ends when its sound finishes.
    /// </summary>
    public static float EventDuration = 1f;
    public static readonly List<PostedEvent> PostedEvents = new List<PostedEvent>();
    public static readonly List<KeyValuePair<string, GameObject>> PostedTriggers = new List<KeyValuePair<string, GameObject>>();
    public static readonly Dictionary<string, float> GlobalRTPCs = new Dictionary<string, float>();
    public static readonly Dictionary<GameObject, Dictionary<string, float>> ObjectRTPCs = new Dictionary<GameObject, Dictionary<string, float>>();
    public static readonly Dictionary<string, string> States = new Dictionary<string, string>();
    public static readonly Dictionary<GameObject, Dictionary<string, string>> Switches = new Dictionary<GameObject, Dictionary<string, string>>();
    public static readonly List<string> LoadedBanks = new List<string>();
    public static bool IsSuspended, IsTerminated;
    static uint nextPlayingId = 1;

    public static void Reset()
    {
        PostedEvents.Clear(); PostedTriggers.Clear(); GlobalRTPCs.Clear(); ObjectRTPCs.Clear();
        States.Clear(); Switches.Clear(); LoadedBanks.Clear();
        IsSuspended = IsTerminated = false;
        nextPlayingId = 1;
    }

    public static uint GetIDFromString(string name)
    {
        if (string.IsNullOrEmpty(name)) return 0;
        return StandInHash.Fnv(name.ToLowerInvariant());
    }

    public static AKRESULT LoadBank(string name, int memPoolId, out uint bankId)
    {
        // Any bank name succeeds here and only the name is recorded; real Wwise reads the bank and
        // reports an error when it cannot load it.
        bankId = GetIDFromString(name);
        if (!LoadedBanks.Contains(name)) LoadedBanks.Add(name);
        return AKRESULT.AK_Success;
    }

    public static uint PostEvent(string name, GameObject gameObject, uint flags, AkCallbackManager.EventCallback callback, object cookie)
    {
        var e = new PostedEvent { name = name, gameObject = gameObject, playingId = nextPlayingId++, startTime = Time.time, flags = flags, callback = callback, cookie = cookie };
        StandInTicker.Ensure();
        PostedEvents.Add(e);
        return e.playingId;
    }

    public static AKRESULT PostTrigger(string name, GameObject gameObject)
    {
        PostedTriggers.Add(new KeyValuePair<string, GameObject>(name, gameObject));
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetRTPCValue(string name, float value)
    {
        return SetRTPCValue(name, value, null);
    }

    public static AKRESULT SetRTPCValue(string name, float value, GameObject gameObject)
    {
        if ((object)gameObject == null) GlobalRTPCs[name] = value;
        else
        {
            if (!ObjectRTPCs.TryGetValue(gameObject, out var d)) ObjectRTPCs[gameObject] = d = new Dictionary<string, float>();
            d[name] = value;
        }
        return AKRESULT.AK_Success;
    }

    public static AKRESULT GetRTPCValue(string name, GameObject gameObject, uint playingId, out float value, ref int type)
    {
        if (type != (int)AkQueryRTPCValue.RTPCValue_Global && (object)gameObject != null
            && ObjectRTPCs.TryGetValue(gameObject, out var d) && d.TryGetValue(name, out value))
        {
            type = (int)AkQueryRTPCValue.RTPCValue_GameObject;
            return AKRESULT.AK_Success;
        }
        if (GlobalRTPCs.TryGetValue(name, out value))
        {
            type = (int)AkQueryRTPCValue.RTPCValue_Global;
            return AKRESULT.AK_Success;
        }
        type = (int)AkQueryRTPCValue.RTPCValue_Unavailable;
        return AKRESULT.AK_IDNotFound;
    }

    public static AKRESULT ResetRTPCValue(string name, GameObject gameObject)
    {
        if ((object)gameObject == null) GlobalRTPCs.Remove(name);
        else if (ObjectRTPCs.TryGetValue(gameObject, out var d)) d.Remove(name);
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetState(string group, string state)
    {
        States[group] = state;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT GetState(string group, out uint stateId)
    {
        stateId = States.TryGetValue(group, out var s) ? GetIDFromString(s) : 0;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetSwitch(string group, string value, GameObject gameObject)
    {
        if (!Switches.TryGetValue(gameObject, out var d)) Switches[gameObject] = d = new Dictionary<string, string>();
        d[group] = value;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT GetSwitch(string group, GameObject gameObject, out uint switchId)
    {
        switchId = Switches.TryGetValue(gameObject, out var d) && d.TryGetValue(group, out var s) ? GetIDFromString(s) : 0;
        return AKRESULT.AK_Success;
    }

    public static void StopAll() { EndWhere(null, true); }

    public static void StopAll(GameObject gameObject) { EndWhere(gameObject, false); }

    public static void EndAllEvents() { EndWhere(null, true); }

    public static void Term() { StopAll(); IsTerminated = true; }

    /// <summary>
    /// Only a flag is set here, and events still end on schedule while it is set; real Wwise stops
    /// audio rendering while suspended.
    /// </summary>
    public static AKRESULT Suspend() { IsSuspended = true; return AKRESULT.AK_Success; }

    public static AKRESULT WakeupFromSuspend() { IsSuspended = false; return AKRESULT.AK_Success; }

    internal static void DropPending()
    {
        foreach (var e in PostedEvents) e.ended = true;
    }

    internal static void Tick()
    {
        foreach (var e in PostedEvents.ToArray())
            if (!e.ended && Time.time - e.startTime >= EventDuration) End(e);
    }

    static void EndWhere(GameObject gameObject, bool all)
    {
        foreach (var e in PostedEvents.ToArray())
            if (!e.ended && (all || ReferenceEquals(e.gameObject, gameObject))) End(e);
    }

    static void End(PostedEvent e)
    {
        e.ended = true;
        if (e.callback != null && (e.flags & (uint)AkCallbackType.AK_EndOfEvent) != 0)
            e.callback(e.cookie, AkCallbackType.AK_EndOfEvent, new AkEventCallbackInfo { playingID = e.playingId, eventID = GetIDFromString(e.name), eventName = e.name, gameObject = e.gameObject });
    }
}
