/*
 * Each F8 key press flips the assigned canvas object between active and inactive.
 */
using UnityEngine;

public class DebugCanvasToggle : MonoBehaviour
{
    [Header("F8 to Toggle On/Off")]
    public GameObject canvas;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F8))
        {
            canvas.SetActive(!canvas.activeInHierarchy);
        }
    }
}
