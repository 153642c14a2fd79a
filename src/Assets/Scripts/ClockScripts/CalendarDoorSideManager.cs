/*
 * Shows the front objects and hides the back ones while the camera faces roughly the same way as
 * forwardPointer, switching only when that side changes.
 */
using UnityEngine;

public class CalendarDoorSideManager : MonoBehaviour {
    public Transform forwardPointer;
    public GameObject[] frontObjects;
    public GameObject[] backObject;
    bool front = false;
    public float visibility;

    /// <summary>
    /// front starts false, so enabling shows the back objects until LateUpdate finds otherwise.
    /// </summary>
    void OnEnable()
    {
        SortObjects();
    }
    void LateUpdate() {
        
        // Both forward vectors are unit length, so the dot product is the cosine of the angle
        // between them. A visibility of 0.5 shows the front within 60 degrees.
        var f = Vector3.Dot(Camera.main.transform.forward, forwardPointer.forward) >= visibility;

        if (front != f)
        {
            front = f;
            SortObjects();
        }
    }

    void SortObjects()
    {
        for (int i = 0; i < frontObjects.Length; i++)
        {
            frontObjects[i].SetActive(front);
        }

        for (int i = 0; i < backObject.Length; i++)
        {
            backObject[i].SetActive(!front);
        }
    }
}
