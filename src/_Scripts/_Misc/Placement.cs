/*
 * A plain pair of position and rotation, with no behaviour beyond the constructor.
 */
using UnityEngine;

public struct Placement
{
    public Vector3 pos;
    public Quaternion rot;

    public Placement(Vector3 pos, Quaternion rot)
    {
        this.pos = pos;
        this.rot = rot;
    }
}
