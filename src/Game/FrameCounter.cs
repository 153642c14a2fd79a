/*
 * Shows an averaged frame rate in a UI Text, refreshed about every half second of real time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FrameCounter : MonoBehaviour
{
    /// <summary>
    /// Strings for 0 to 199 are built once in Awake, so updates assign cached text instead of
    /// formatting numbers; values below 10 get a leading zero.
    /// </summary>
    private readonly string[] numbers = new string[200];
    private Text text;

    private float delta = 0f;
    private const float step = 0.5f;
    private float checkTime;
    private int frames = 0;

    void Awake()
    {
        for (int i = 0; i < 200; i++)
        {
            numbers[i] = i.ToString("D2");
        }       
    }

    void OnEnable()
    {
        text = GetComponent<Text>();
        checkTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        float t = Time.realtimeSinceStartup;

        if (t - checkTime >= step)
        {
            // Averages frame time over the window: 30 frames totalling 0.5 s give 1/0.0167, or 60.
            // The result is clamped to 0..60 before the lookup.
            delta /= frames;
            int id = Mathf.RoundToInt(Mathf.Clamp(1f / delta, 0f, 60f));

            if(numbers != null && id >= 0 && id < numbers.Length)
            {
                text.text = numbers[id];
            }

            frames = 0;
            checkTime = t;
            delta = 0f;
        }
        else
        {
            delta += Time.deltaTime;
            frames++;
        }
    }
}
