/*
 * Distance from the camera at which LocalUIAnchor holds this item.
 */
using UnityEngine;

public class LocalUIShow : MonoBehaviour
{
    public float distance = 3f;
}
