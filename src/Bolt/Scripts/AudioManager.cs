/*
 * Wraps Wwise calls for the game as a scene singleton reached through Instance. Awake loads the
 * sound bank, then reads the SFX and music volumes from PlayerPrefs and applies them as global
 * RTPCs. TriggerEvent posts an event with an end-of-event callback, passing a TriggerEventData
 * cookie so HandleWwiseCallback can report through onEventFinished which event and emitter
 * finished. The other methods check their string and emitter arguments, forward to AkSoundEngine
 * and log results only when the matching debug flags are on. Focus changes suspend and wake the
 * engine.
 */
using UnityEngine;
using System;

/// <summary>
/// A generic Audio Manager. Game-specific wrapper that encapsulates Wwise calls.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	/// <summary>
	/// Helper class for sending AK Callback data
	/// </summary>
	private class TriggerEventData
	{
		/// <summary>
		/// Carried with the event name so the end-of-event callback can report both without a
		/// lookup.
		/// </summary>
		public GameObject soundEmitter;
		public string eventName = string.Empty;

		public TriggerEventData(string eventName, GameObject soundEmitter)
		{
			this.eventName = eventName;
			this.soundEmitter = soundEmitter;
		}
	}

	#region Fields
	/// <summary>
	/// Logging in this class needs this master flag and, for most calls, a category flag as well.
	/// </summary>
	private static readonly bool DEBUG_ENABLED = false; // setting from code
	private static readonly bool DEBUG_EVENTS = false;
	private static readonly bool DEBUG_STATES = false;
	private static readonly bool DEBUG_SWITCHES = false;
	private static readonly bool DEBUG_RTPCS = false;
	private static readonly bool DEBUG_TRIGGERS = false;
	private static readonly bool DEBUG_SOUNDBANKS = false;
	private static readonly bool DEBUG_CALLBACKS = false;

	/// <summary>
	/// Both platforms use the same bank name.
	/// </summary>
	private const string SOUNDBANK_WINDOWS = "wwise_bank";
	private const string SOUNDBANK_ANDROID = "wwise_bank";

	private const float DEFAULT_VOLUME = 1f;
	/// <summary>
	/// PlayerPrefs keys that keep the two volumes between sessions.
	/// </summary>
	private const string KEY_VOLUME_SFX = "mixer_volume_sfx";
	private const string KEY_VOLUME_MUSIC = "mixer_volume_music";
	/// <summary>
	/// Global RTPC names in the Wwise project that the two volumes drive.
	/// </summary>
	private const string RTPC_SFX = "rtpc_sfx_vol";
	private const string RTPC_MUSIC = "rtpc_music_vol";
	#endregion

	#region Properties
	/// <summary>
	/// Kept in 0 to 1 by the setters' clamp.
	/// </summary>
	public float sfxVolume { get; private set; }
	public float musicVolume { get; private set; }
	#endregion

	#region Monobehaviours
	private void Awake()
	{
		// The bank is loaded first so it is in place before any volume RTPC is set or event is
		// posted.
		LoadSoundbank();

		sfxVolume = PlayerPrefs.GetFloat(KEY_VOLUME_SFX, DEFAULT_VOLUME);
		musicVolume = PlayerPrefs.GetFloat(KEY_VOLUME_MUSIC, DEFAULT_VOLUME);
		// The setters both push the RTPC and write PlayerPrefs, so applying the loaded values also
		// saves them again.
		SetSFXVolume(sfxVolume);
		SetMusicVolume(musicVolume);
	}
	#endregion

	#region SoundBanks
	private void LoadSoundbank()
	{
		if (DEBUG_ENABLED && DEBUG_SOUNDBANKS)
		{
			Debug.LogFormat("[AudioManager] LoadSoundbank()");
		}

		// Load a bank synchronously from the StreamingAssets/Audio/GeneratedSoundBanks/<platform> folder. 
		uint bankID;
		string soundBankName = SOUNDBANK_WINDOWS;

		// pick the appropriate soundbank
		soundBankName = SOUNDBANK_ANDROID;

		// Loads synchronously into the default pool; the result and bank ID are used only for
		// logging.
		AKRESULT akResult = AkSoundEngine.LoadBank(soundBankName, AkSoundEngine.AK_DEFAULT_POOL_ID, out bankID);

		if (DEBUG_ENABLED && DEBUG_SOUNDBANKS)
		{
			Debug.LogFormat("[AudioManager] Loaded Wwise bank {0} with ID {1} - AKRESULT: {2}",
				soundBankName, bankID, akResult);
		}
	}
	#endregion

	#region Volume
	public void SetSFXVolume(float volume)
	{
		// For example, 1.4 becomes 1 and -0.2 becomes 0 before the value is sent and saved.
		sfxVolume = Mathf.Clamp01(volume);
		SetGlobalRTPC(RTPC_SFX, sfxVolume);

		PlayerPrefs.SetFloat(KEY_VOLUME_SFX, sfxVolume);
	}

	public void SetMusicVolume(float volume)
	{
		musicVolume = Mathf.Clamp01(volume);
		SetGlobalRTPC(RTPC_MUSIC, musicVolume);

		PlayerPrefs.SetFloat(KEY_VOLUME_MUSIC, musicVolume);
	}
	#endregion

	#region Events
	public void TriggerEvent(string eventName)
	{
		// Uses the manager's own GameObject as the emitter, so the sound plays on the singleton's
		// object rather than the caller's.
		TriggerEvent(eventName, gameObject);
	}

	/// <summary>
	/// Triggers the Wwise event.
	/// </summary>
	/// <param name="eventName">The name of the event to trigger.</param>
	/// <param name="soundEmitter">Which GameObject will be responsible for playing the sound.</param>
	public void TriggerEvent(string eventName, GameObject soundEmitter)
	{
		// Returns without posting or raising onTriggerEvent when the name is empty or the emitter
		// is null.
		if (eventName == string.Empty || soundEmitter == null)
		{
			return;
		}

		TriggerEventData cookie = new TriggerEventData(eventName, soundEmitter);
		// Only AK_EndOfEvent is requested, and the cookie travels back to HandleWwiseCallback.
		AkSoundEngine.PostEvent(eventName, soundEmitter, (uint)AkCallbackType.AK_EndOfEvent, HandleWwiseCallback, cookie);

		if (DEBUG_ENABLED && DEBUG_EVENTS)
		{
			Debug.LogFormat("[AudioManager] TriggerEvent({0}, {1})", eventName, soundEmitter.name);
		}

		// Raised right after posting, before the sound has finished.
		if (onTriggerEvent != null)
		{
			onTriggerEvent(eventName, soundEmitter);
		}
	}

	/// <summary>
	/// Called when a Wwise event has triggered a callback
	/// </summary>
	/// <param name="eventCookie">Event cookie object that was send to Wwise in TriggerEvent()</param>
	/// <param name="eventType">Callback event type</param>
	/// <param name="eventInfo">Wwise event data</param>
	private void HandleWwiseCallback(object eventCookie, AkCallbackType eventType, object eventInfo)
	{
		// The cookie is the TriggerEventData created in TriggerEvent.
		TriggerEventData triggerData = eventCookie as TriggerEventData;

		if (DEBUG_ENABLED && DEBUG_CALLBACKS)
		{
			Debug.LogFormat("[AudioManager] HandleWwiseCallback() - eventType: {0}, eventName: {1}, soundEmitter: {2}",
				eventType, triggerData.eventName, triggerData.soundEmitter.name);
		}

		// Only end-of-event callbacks reach onEventFinished.
		if (eventType == AkCallbackType.AK_EndOfEvent)
		{
			if (onEventFinished != null)
			{
				onEventFinished(triggerData.eventName, triggerData.soundEmitter);
			}
		}
	}

	/// <summary>
	/// The callback for when an event is triggered.
	/// Automatically called whenever TriggerEvent() posts an event.
	/// </summary>
	public System.Action<string, GameObject> onTriggerEvent;

	/// <summary>
	/// The callback for when an event finishes.
	/// Automatically called after the event triggered with TriggerEvent() finishes its playback.
	/// </summary>
	public System.Action<string, GameObject> onEventFinished;
	#endregion

	#region Triggers
	public void PostTrigger(string triggerName)
	{
		// Uses the same default emitter as the one-argument TriggerEvent.
		PostTrigger(triggerName, gameObject);
	}

	public void PostTrigger(string triggerName, GameObject soundEmitter)
	{
		if (triggerName == string.Empty || soundEmitter == null)
		{
			return;
		}

		AKRESULT akResult = AkSoundEngine.PostTrigger(triggerName, soundEmitter);
		if (DEBUG_ENABLED && DEBUG_TRIGGERS)
		{
			Debug.LogFormat("[AudioManager] PostTrigger({0}, {1}) - AKRESULT: {2}", triggerName, soundEmitter.name, akResult);
		}
	}
	#endregion

	#region Switches
	public void SetSwitch(string switchGroupName, string switchStateValue, GameObject soundEmitter)
	{
		// Missing arguments return without calling the engine.
		if (string.IsNullOrEmpty(switchGroupName) || string.IsNullOrEmpty(switchStateValue) || soundEmitter == null)
		{
			return;
		}

		AKRESULT akResult = AkSoundEngine.SetSwitch(switchGroupName, switchStateValue, soundEmitter);

		if (DEBUG_ENABLED && DEBUG_SWITCHES)
		{
			Debug.LogFormat("[AudioManager] SetSwitch({0}, {1}, {2}) - AKRESULT: {3}",
				switchGroupName, switchStateValue, soundEmitter.name, akResult);
		}
	}

	public uint GetSwitch(string switchGroupName, GameObject soundEmitter)
	{
		// Returned as 0 when arguments are missing, so 0 means no switch was read.
		uint outId = 0;

		if (string.IsNullOrEmpty(switchGroupName) || soundEmitter == null)
		{
			return outId;
		}

		AkSoundEngine.GetSwitch(switchGroupName, soundEmitter, out outId);

		return outId;
	}
	#endregion

	#region RTPC
	/// <summary>
	/// Set Real time Parameter Control
	/// </summary>
	/// <param name="name">Name of RTPC created in the Wwise project</param>
	/// <param name="value">The value to set</param>
	public void SetGlobalRTPC(string name, float value)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		// A null game object makes Wwise set the value globally rather than on one emitter.
		AKRESULT akResult = AkSoundEngine.SetRTPCValue(name, value, null); // set on Wwise global object
		if (DEBUG_ENABLED && DEBUG_RTPCS)
		{
			Debug.LogFormat("[AudioManager] SetGlobalRTPC({0}, {1}) - AKRESULT: {2}",
				name, value, akResult);
		}
	}

	public void SetRTPC(string name, float value, GameObject soundEmitter)
	{
		if (string.IsNullOrEmpty(name) || soundEmitter == null)
		{
			return;
		}

		AKRESULT akResult = AkSoundEngine.SetRTPCValue(name, value, soundEmitter);

		if (DEBUG_ENABLED && DEBUG_RTPCS)
		{
			Debug.LogFormat("[AudioManager] SetRTPC({0}, {1}, {2}) - AKRESULT: {3}",
				name, value, soundEmitter.name, akResult);
		}
	}

	public float GetRTPC(string name, GameObject soundEmitter, AkQueryRTPCValue type)
	{
		int akCurVal = (int)type;
		float outValue = 0f;

		if (string.IsNullOrEmpty(name) || soundEmitter == null)
		{
			return outValue;
		}

		// Passed by reference; whatever Wwise writes back is discarded, and only the value is
		// returned.
		int akType = (int)type;
		// Passes 0 as the playing ID, so no specific playing instance is queried.
		uint emptyVal = 0;
		AkSoundEngine.GetRTPCValue(name, soundEmitter, emptyVal, out outValue, ref akType);

		return outValue;
	}

	public void ResetRTPC(string name, GameObject soundEmitter)
	{
		if (string.IsNullOrEmpty(name) || soundEmitter == null)
		{
			return;
		}

		// Returns the RTPC on this emitter to its project default.
		AkSoundEngine.ResetRTPCValue(name, soundEmitter);
	}
	#endregion

	#region States
	public void SetState(string stateGroupName, string stateValue)
	{
		// Only the group name is checked; the state value is passed on as given.
		if (string.IsNullOrEmpty(stateGroupName))
		{
			return;
		}

		AKRESULT akResult = AkSoundEngine.SetState(stateGroupName, stateValue);

		if (DEBUG_ENABLED && DEBUG_STATES)
		{
			Debug.LogFormat("[AudioManager] SetState({0}, {1}) - AKRESULT: {2}",
				stateGroupName, stateValue, akResult);
		}
	}

	public uint GetState(string stateGroupName)
	{
		// Returns 0 when the group name is missing.
		uint outId = 0;

		if (string.IsNullOrEmpty(stateGroupName))
		{
			return outId;
		}

		AkSoundEngine.GetState(stateGroupName, out outId);

		return outId;
	}
	#endregion

	#region GlobalWwise
	public void StopAllSoundsForGameObject(GameObject soundEmitter)
	{
		// Stops sounds on this one emitter only; StopAllSoundsGlobally stops everything.
		AkSoundEngine.StopAll(soundEmitter);
		if (DEBUG_ENABLED)
		{
			Debug.LogFormat("[AudioManager] StopAllSoundsForGameObject({0})", soundEmitter.name);
		}
	}

	public void StopAllSoundsGlobally()
	{
		AkSoundEngine.StopAll();
		if (DEBUG_ENABLED)
		{
			Debug.LogFormat("[AudioManager] StopAllSoundsGlobally()");
		}
	}

	public void TerminateWwise()
	{
		// Terminates the whole sound engine, not only this manager.
		AkSoundEngine.Term();
		if (DEBUG_ENABLED)
		{
			Debug.LogFormat("[AudioManager] TerminateWwise()");
		}
	}
	#endregion

	#region SuspendWwise
	public void SuspendWwise()
	{
		AKRESULT akResult = AkSoundEngine.Suspend();

		if (DEBUG_ENABLED)
		{
			Debug.LogFormat("[AudioManager] SuspendWwise() - AKRESULT: {0}", akResult);
		}
	}

	public void WakeupWwise()
	{
		AKRESULT akResult = AkSoundEngine.WakeupFromSuspend();

		if (DEBUG_ENABLED)
		{
			Debug.LogFormat("[AudioManager] WakeupWwise() - AKRESULT: {0}", akResult);
		}
	}

	/// <summary>
	/// Unity calls this on focus changes; losing focus suspends Wwise and regaining it wakes it.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus)
		{
			WakeupWwise();
		}
		else
		{
			SuspendWwise();
		}
	}
	#endregion
}
