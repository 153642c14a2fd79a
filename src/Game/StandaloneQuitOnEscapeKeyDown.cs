/*
 * Its Update method has an empty body, so the component does no work each frame.
 */
using UnityEngine;

public class StandaloneQuitOnEscapeKeyDown : MonoBehaviour
{
    void Update()
    {
    }
}
