/*
 * Drifts moth toward random points within two units of this object's position. Each move is linear
 * and lasts time seconds, and a new move starts as soon as the last one ends.
 */
using System.Collections;
using UnityEngine;

public class MothMovement : MonoBehaviour
{
    public Transform moth;
    public float time;

    Vector3 curPos;
    Vector3 toPos;

    bool newPos;

    private void OnEnable()
    {
        curPos = moth.position;
        newPos = false;
    }

    void Update()
    {
        if (!newPos)
        {
            toPos = Random.insideUnitSphere * 2 + transform.position;
            // StartCoroutine runs MoveMe up to its first yield, so newPos is already true when
            // Update returns and only one move runs at a time.
            StartCoroutine(MoveMe(curPos, toPos, time));
        }
    }

    IEnumerator MoveMe(Vector3 fromPos, Vector3 towardsPos, float inTime)
    {
        newPos = true;
        for (float t = 0f; t < 1; t += Time.deltaTime / inTime)
        {
            moth.position = Vector3.Lerp(fromPos, towardsPos, t);
            yield return null;
        }
        curPos = moth.position;
        newPos = false;
    }
    
}
