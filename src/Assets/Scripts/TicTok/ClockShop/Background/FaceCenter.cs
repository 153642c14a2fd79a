/*
 * Turns an object to face the world's vertical axis, ignoring height, then applies localRot on
 * top. The base rotation is cached and recomputed only when the position changes, so FaceIt can be
 * called every frame. The animRot overload layers an extra rotation over that base. Runs in edit
 * mode so inspector edits show at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FaceCenter : MonoBehaviour
{
    public Vector3 localRot;

    Vector3 savedPos;
    Quaternion baseRot;

    Transform trans;

    void Awake()
    {
        trans = transform;
    }

    void OnValidate()
    {
        if (trans == null)
        {
            trans = transform;
        }

        if (!Application.isPlaying)
        {
            FaceIt(true);
        }
    }

    void OnEnable()
    {
        FaceIt();
    }

    public void FaceIt(bool forceUpdate = false)
    {
        var pos = trans.position;

        // forceUpdate lets OnValidate reapply a changed localRot while the position stays the
        // same.
        if (pos != savedPos || forceUpdate)
        {
            savedPos = pos;
            // At (10, 5, 0) the look direction is (-10, 0, 0), toward the axis.
            baseRot = Quaternion.LookRotation(new Vector3(-pos.x, 0, -pos.z)) * Quaternion.Euler(localRot);

            trans.rotation = baseRot;
        }
    }

    public void FaceIt(Quaternion animRot)
    {
        var pos = trans.position;

        if (pos != savedPos)
        {
            savedPos = pos;
            baseRot = Quaternion.LookRotation(new Vector3(-pos.x, 0, -pos.z)) * Quaternion.Euler(localRot);
        }

        trans.rotation = baseRot * animRot;
    }
}
