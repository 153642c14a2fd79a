using UnityEngine;

// Effects and music sliders of the volume screen: a handle dragged along its bar sets the volume
public class VolumeSlider : MonoBehaviour
{
	// Bars of the sliders, the handles are their children
	[Space(10)]
	public Transform sfxBar;

	public Collider sfxHandle;

	[Space(10)]
	public Transform musicBar;

	public Collider musicHandle;

	// Length of the bars in their local x
	[Space(10)]
	public float barLength;

	private Collider dragged;

	public bool TappedHandle(Collider c)
	{
		if (c != sfxHandle && c != musicHandle)
		{
			return false;
		}

		dragged = c;

		return true;
	}

	public void Show(float buttonHeight)
	{
		var halfAll = 3 * buttonHeight * 0.5f;

		sfxBar.localPosition = Vector3.up * halfAll;
		musicBar.localPosition = Vector3.up * (halfAll - buttonHeight);
		GetComponent<Settings>().volumeReturn.transform.localPosition = Vector3.up * (halfAll - buttonHeight * 2);

		SetHandle(sfxHandle, Singleton<AudioManager>.Instance.sfxVolume);
		SetHandle(musicHandle, Singleton<AudioManager>.Instance.musicVolume);
	}

	private void Update()
	{
		if (dragged == null)
		{
			return;
		}

		if (!Input.GetMouseButton(0))
		{
			dragged = null;
			return;
		}

		var bar = dragged.transform.parent;
		var ray = Settings.TapRay;

		if (!new Plane(bar.forward, bar.position).Raycast(ray, out float enter))
		{
			return;
		}

		var x = bar.InverseTransformPoint(ray.GetPoint(enter)).x;
		var value = Mathf.InverseLerp(-barLength * 0.5f, barLength * 0.5f, x);

		SetHandle(dragged, value);

		if (dragged == sfxHandle)
		{
			Singleton<AudioManager>.Instance.SetSFXVolume(value);
		}
		else
		{
			Singleton<AudioManager>.Instance.SetMusicVolume(value);
		}
	}

	private void SetHandle(Collider handle, float value)
	{
		handle.transform.localPosition = Vector3.right * Mathf.Lerp(-barLength * 0.5f, barLength * 0.5f, value);
	}
}
