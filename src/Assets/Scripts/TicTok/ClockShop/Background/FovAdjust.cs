using UnityEngine;

public class FovAdjust : MonoBehaviour
{
    //32 degrees at 4:3, the same width on wider screens (about 24 at 16:9)
    public float FOV { get { return 2f * Mathf.Atan(Mathf.Tan(16f * Mathf.Deg2Rad) * 1.3333334f / GetComponent<Camera>().aspect) * Mathf.Rad2Deg; } }

    void OnEnable()
    {
        GetComponent<Camera>().fieldOfView = FOV;
    }
}
