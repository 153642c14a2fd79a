/*
 * Writes worldRoot's position to the global WorldCenter shader vector on Awake and every frame, so
 * shaders follow the root as it moves.
 */
using UnityEngine;

public class WorldCenterOverride : MonoBehaviour
{
    public Transform worldRoot;

    void Awake()
    {
        SetWorldCenter();
    }

    void Update()
    {
        SetWorldCenter();
    }

    void SetWorldCenter()
    {
        Shader.SetGlobalVector("WorldCenter", worldRoot.position);
    }
}
