// Stand-in for the Wwise integration's result codes, callback types and callback data.
public enum AKRESULT { AK_NotImplemented = 0, AK_Success = 1, AK_Fail = 2, AK_IDNotFound = 15, AK_InvalidParameter = 31 }

[System.Flags]
public enum AkCallbackType : uint { AK_EndOfEvent = 0x1, AK_Marker = 0x4, AK_Duration = 0x8 }

public enum AkQueryRTPCValue { RTPCValue_Default = 0, RTPCValue_Global = 1, RTPCValue_GameObject = 2, RTPCValue_PlayingID = 3, RTPCValue_Unavailable = 4 }

/// <summary>
/// Holds no fields in this stub, unlike the Wwise class, which exposes the cookie and game object
/// ID.
/// </summary>
public class AkCallbackInfo { }

public class AkEventCallbackInfo : AkCallbackInfo
{
    public uint playingID;
    public uint eventID;
    public string eventName;
    public UnityEngine.GameObject gameObject;
}

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);
}
