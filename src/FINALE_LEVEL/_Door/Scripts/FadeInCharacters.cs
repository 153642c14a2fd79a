/*
 * Types out a TextMeshPro text one character at a time, then waits for a click to leave the intro
 * room. Start splits the text into single characters and clears it. Update then appends one
 * character each _timeInSeconds, and a mouse release drops the interval to zero to finish quickly.
 * After the last character, the type-stop sound fires once and the next mouse release triggers the
 * release sound and Room.Exit. AnimateVertexColors is a separate coroutine that fades visible
 * characters' vertex alpha over a rolling window and exits the room once all are transparent.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class FadeInCharacters : MonoBehaviour
{
    private TextMeshPro _textMesh;
    private string[] _textChar;
    public float _timeInSeconds;
    private float _timer;
    private int _charCount;
    private bool done;
    private bool removeText;
    public Room room;

    private TMP_Text m_TextComponent;

    public Color ColorTint;
    public float FadeSpeed = 1.0f;

    public int RolloverCharacterSpread = 10;
    private void OnEnable()
    {
        m_TextComponent = GetComponent<TMP_Text>();
    }

    void Start()
    {
        Singleton<AudioManager>.Instance.TriggerEvent("world_text_type_start", gameObject);
        _textMesh = GetComponent<TextMeshPro>();
        _textChar = new string[_textMesh.text.Length];
        for (int i = 0; i < _textMesh.text.Length; i++)
        {
            // One entry per char of the string, so each Update appends exactly one char, including
            // markup characters.
            _textChar[i] = _textMesh.text.Substring(i, 1);
        }

        _textMesh.text = string.Empty;
        _charCount = 0;
        _timer = 0f;
    }

    void Update()
    {

        if (_charCount < _textChar.Length)
        {
            _timer += Time.deltaTime;
            // Subtracting keeps leftover time: with a 0.05 interval and a 0.12 frame, one char is
            // added and 0.07 carries over. At most one char is added per frame.
            if (_timer >= _timeInSeconds)
            {
                _textMesh.text = _textMesh.text + _textChar[_charCount];
                _charCount++;
                _timer -= _timeInSeconds;
            }


            if (Input.GetMouseButtonUp(0))
            {
                // With a zero interval the timer test always passes, so the rest appears one char
                // per frame.
                _timeInSeconds = 0f;
            }
        }

        // done makes this block, and its stop event, run only once.
        if (_charCount == _textChar.Length && !done)
        {
            done = true;
            removeText = true;
            Singleton<AudioManager>.Instance.TriggerEvent("world_text_type_stop", gameObject);

        }

        // The same mouse release that landed the last char can also pass here in that frame, so a
        // click on that frame both finishes and exits.
        if (removeText && done && Input.GetMouseButtonUp(0))
        {
            Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "intr_release_ama" : "intr_release_lar", gameObject);
            removeText = false;

            room.Exit(Room.Name.Intro);
        }
    }

    IEnumerator AnimateVertexColors()
    {
        
        m_TextComponent.ForceMeshUpdate();
        TMP_TextInfo textInfo = m_TextComponent.textInfo;

        int currentChar = 0;

        int startingCharacterRange = currentChar;

        bool isRangeMax = false;

        while (!isRangeMax)
        {
            int charCount = textInfo.characterCount;

            // RolloverCharacterSpread must be nonzero. A spread of 10 gives 25 per step, so a char
            // goes 255 to 5 in ten passes and clamps to 0 on the eleventh; spreads above 255 fall
            // back to 1.
            byte fadeSteps = (byte)Mathf.Max(1, 255 / RolloverCharacterSpread);

            // The window runs from the oldest char not yet transparent up to currentChar, which
            // grows by one each pass, so later chars start fading later.
            for (int i = startingCharacterRange; i < currentChar + 1; i++)
            {
                // Skip characters that are not visible (eg. white space characters);
                if (!textInfo.characterInfo[i].isVisible)
                    continue;

                // b) Index of material.
                int materialIndex = textInfo.characterInfo[i].materialReferenceIndex;

                // c) Index of meshInfo
                int vertexIndex = textInfo.characterInfo[i].vertexIndex;

                // Get reference to vertex color
                Color32[] newVertexColors = textInfo.meshInfo[materialIndex].colors32;

                // Get reference to alpha value
                byte alpha = (byte)Mathf.Clamp(newVertexColors[vertexIndex].a - fadeSteps, 0, 255);

                // Set alpha for each vertex
                newVertexColors[vertexIndex].a = alpha;
                // Each character is a quad, so its four vertices from vertexIndex get the same
                // alpha.
                newVertexColors[vertexIndex + 1].a = alpha;
                newVertexColors[vertexIndex + 2].a = alpha;
                newVertexColors[vertexIndex + 3].a = alpha;
                // Next character


                if (alpha == 0)
                {
                    // A fully transparent char drops out of the window.
                    startingCharacterRange += 1;

                    // Once every char has reached zero, the text is hidden after a short wait and
                    // the room is left.
                    if (startingCharacterRange == charCount)
                    {
                        // Update mesh vertex data one last time.
                        m_TextComponent.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);

                        yield return new WaitForSeconds(1.0f);
                        GetComponent<TextMeshPro>().enabled = false;
                        yield return new WaitForSeconds(0.5f);

                        room.Exit(Room.Name.Intro);
                    }
                }
            }
            // Update mesh vertex data.
            m_TextComponent.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);

            // Increment counters to handle next character.  
            if (currentChar + 1 < charCount)
                currentChar += 1;

            // Delay per pass shrinks as FadeSpeed grows: FadeSpeed 1 gives 0.24 seconds.
            yield return new WaitForSeconds(0.25f - FadeSpeed * 0.01f);
        }
    }
}
