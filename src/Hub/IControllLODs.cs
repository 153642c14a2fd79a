/*
 * Picks a level of detail for a world position; SpriteLODUpdate uses the result as an index into
 * its sprites.
 */
using UnityEngine;

public interface IControllLODs
{
    int GetLODLevel(Vector3 pos);
}
