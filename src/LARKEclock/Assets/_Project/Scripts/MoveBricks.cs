/*
 * Each frame sets this object's height to -offset minus 1.01 times the camera's height and keeps
 * its starting x and z. For example, a camera at 10 with offset 2 gives -12.1.
 */
using UnityEngine;
public class MoveBricks : MonoBehaviour
{
    public GameObject camera;
    float yPos;
    float xPos;
    float zPos;
    float yCam;
    public float offset;

    void Start()
    {
        yPos = transform.position.y;
        xPos = transform.position.x;
        zPos = transform.position.z;
    }

    void Update()
    {
        yCam = camera.transform.position.y;
        yPos = yCam * 1.01f;

        transform.position = new Vector3(xPos, -offset - yPos, zPos);
    }
}
