/*
 * Each LateUpdate pins this object to the offset fraction along the spline, turned 90 degrees past
 * the curve direction.
 */
using UnityEngine;

public class AttachToSpline : MonoBehaviour
{
    public Spline spline;
    [Range(0, 1)] public float offset = 0;
    
   void LateUpdate()
   {
      var placement = spline.GetPlacement(offset);
      transform.position = placement.pos;
      transform.rotation = Quaternion.Euler(0, 0, placement.rot.eulerAngles.z + 90);
   }
}
