/*
 * Types out this object's TextMeshPro text one character at a time, then waits for a click to fade
 * it and reveal the year object. Start splits the text into single-character strings and clears
 * the display. Update appends one character per _timeInSeconds interval; after the last one, a
 * further mouse release starts the fade coroutine. Audio start and stop events bracket the typing.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChapterText : MonoBehaviour
{
	private TextMeshPro _textMesh;

	private string[] _textChar;

	public float _timeInSeconds;

	private float _timer;

	private int _charCount;

	private bool done;

	private bool removeText;

	public GameObject year;

	private TMP_Text m_TextComponent;

	public Color ColorTint;

	public float FadeSpeed = 1.0f;
	public int RolloverCharacterSpread = 10;

	void OnEnable ()
	{
		m_TextComponent = GetComponent<TMP_Text>();
	}

	void Start ()
	{
		Singleton<AudioManager>.Instance.TriggerEvent("world_text_type_start", gameObject);

		_textMesh = GetComponent<TextMeshPro> ();
		_textChar = new string[_textMesh.text.Length];
		for (int i = 0; i < _textMesh.text.Length; i++)
		{
			_textChar [i] = _textMesh.text.Substring (i, 1);
		}
		_textMesh.text = string.Empty;
		_charCount = 0;
		_timer = 0;
	}

	void Update ()
	{
		if (_charCount < _textChar.Length)
		{
			_timer += Time.deltaTime;

			if (_timer >= _timeInSeconds)
			{
				_textMesh.text += _textChar[_charCount];
				_charCount++;
				// Subtracting keeps leftover time rather than dropping it, e.g. an interval of
				// 0.05 and a timer of 0.07 leaves 0.02 toward the next character.
				_timer -= _timeInSeconds;
			}

			if (Input.GetMouseButtonUp (0))
			{
				// With a zero interval the timer check passes every frame, so the rest of the text
				// appears one character per frame, not all at once.
				_timeInSeconds = 0;
			}
		}
		// done makes this block run once, so the stop event fires a single time and the fade can
		// be armed only once.
		if (_charCount == _textChar.Length && !done)
		{
			done = true;
			removeText = true;
			Singleton<AudioManager>.Instance.TriggerEvent("world_text_type_stop", gameObject);
		}
		if (removeText && done)
		{
			if (Input.GetMouseButtonUp (0))
			{
				Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "intr_release_ama" : "intr_release_lar", gameObject);
				removeText = false;
				StartCoroutine (AnimateVertexColors());
			}
		}
	}


	IEnumerator AnimateVertexColors()
	{
		float lerp = 0f;
		while (lerp < 1f)
		{
			lerp += Time.deltaTime;

			// lerp grows by frame time, so the fade lasts about one second, eased by SmoothStep
			// from 1 down to 0.
			_textMesh.color = Color.white.A(Mathf.SmoothStep(1f, 0f, lerp));

			yield return null;
		}
		year.SetActive(true);
	}
}
