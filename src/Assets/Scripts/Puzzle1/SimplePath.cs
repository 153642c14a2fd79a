/*
 * A concrete Spline with no extra setup, since its Enable hook does nothing.
 */
using UnityEngine;

public class SimplePath : Spline
{
    protected override void Enable()
    {
        
    }
}
