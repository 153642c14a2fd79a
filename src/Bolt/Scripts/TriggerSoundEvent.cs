using UnityEngine;

/// <summary>
/// Component to trigger a Wwise Event.
/// </summary>
public class TriggerSoundEvent : MonoBehaviour
{
	/// <summary>
	/// The amount of seconds to wait before triggering the event. Minimum value is 0.
	/// </summary>
	[Tooltip("The amount of seconds to wait before triggering the event. Minimum value is 0.")]
	public float delay = 0f;

	/// <summary>
	/// Will trigger if on a desktop, regardless of Bolt
	/// </summary>
	[Tooltip("Will trigger if on a desktop, regardless of Bolt")]
	public bool triggerOnDesktop = false;

	/// <summary>
	/// Will trigger if on a device, regardless of Bolt
	/// </summary>
	[Tooltip("Will trigger if on a device, regardless of Bolt")]
	public bool triggerOnDevice = false;

	/// <summary>
	/// The Wwise event name to trigger.
	/// </summary>
	[Tooltip("The Wwise event name to trigger.")]
	public string eventName = string.Empty;

	/// <summary>
	/// If true, will auto play the sound using a coroutine.
	/// </summary>
	[Tooltip("If true, will auto play the sound using a coroutine.")]
	public bool autoPlay = true;

	private void Awake()
	{
		delay = Mathf.Max(0f, delay);
	}

	private void Start()
	{
		if (autoPlay)
		{
			StartCoroutine(DelayCoroutine());
		}
	}

	public void Trigger()
	{
		Trigger(false);
	}

	public void Trigger(bool ignoreConditions)
	{
		if (ignoreConditions || CanPlay())
		{
			AudioManager.Instance.TriggerEvent(eventName, gameObject);
		}
	}

	public bool CanPlay()
	{
		bool isDevice = false;
		#if UNITY_ANDROID || UNITY_IOS
		isDevice = true;
		#endif

		// Desktop
		if (!isDevice && triggerOnDesktop)
		{
			return true;
		}

		// Device
		if (isDevice && triggerOnDevice)
		{
			return true;
		}

		return false;
	}

	System.Collections.IEnumerator DelayCoroutine()
	{
		yield return new WaitForSeconds(delay);
		Trigger();
	}
}
