/*
 * Checks a handle-turning puzzle. AddInt and RemoveInt track the handle's net rotation steps,
 * AddTurn counts moves, and Update compares the two against a fixed sequence every frame. Any
 * mismatch latches corRot false until Reset, which zeros the counters and rotates the handle back
 * to targetHandle's rotation. A fully matched thirteenth turn starts Scare once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JackInBoxManager : MonoBehaviour {
    /// <summary>
    /// Latches false on the first mismatch; only Reset sets it true again.
    /// </summary>
    private bool corRot = true;
    private int countRot = 0;
    private int countTurns = 0;
    public GameObject flash;
    public GameObject boxHandle;
    public GameObject map;
    public GameObject targetHandle;
    public float speed;

    private bool hasTriggered = false;

    // Update is called once per frame
    void Update () {
        // The expected net rotation for turn counts 1 to 13 is -1, -2, -3, -2, -1, -2, -1, 0, 1,
        // 2, 3, 4, 5. Because this runs every frame, countRot must hold the expected value the
        // whole time countTurns sits at that number. Counts above 13 are not checked.
        if (countTurns == 1)
        {
            if (countRot != -1)
            {
                corRot = false;
            }
        }

        if (countTurns == 2)
        {
            if (countRot != -2)
            {
                corRot = false;
            }
        }

        if (countTurns == 3)
        {
            if (countRot != -3)
            {
                corRot = false;
            }
        }

        if (countTurns == 4)
        {
            if (countRot != -2)
            {
                corRot = false;
            }
        }

        if (countTurns == 5)
        {
            if (countRot != -1)
            {
                corRot = false;
            }
        }

        if (countTurns == 6)
        {
            if (countRot != -2)
            {
                corRot = false;
            }
        }

        if (countTurns == 7)
        {
            if (countRot != -1)
            {
                corRot = false;
            }
        }
        if (countTurns == 8)
        {
            if (countRot != 0)
            {
                corRot = false;
            }
        }
        if (countTurns == 9)
        {
            if (countRot != 1)
            {
                corRot = false;
            }
        }
        if (countTurns == 10)
        {
            if (countRot != 2)
            {
                corRot = false;
            }
        }
        if (countTurns == 11)
        {
            if (countRot != 3)
            {
                corRot = false;
            }
        }
        if (countTurns == 12)
        {
            if (countRot != 4)
            {
                corRot = false;
            }
        }
        if (countTurns == 13)
        {
            if (countRot != 5)
            {
                corRot = false;
            }
            // Reset does not clear hasTriggered, so the scare plays at most once per component
            // instance.
            if(corRot && !hasTriggered)
            {
                hasTriggered = true;
                StartCoroutine(Scare());
            }
        }
    }

    //Adds and removes ints based of the rotation of the handle
    public void AddInt()
    {
        countRot++;
        // Clears the handle transform's hasChanged flag so that a later change to it can be
        // detected afresh.
        boxHandle.transform.hasChanged = false;
        Debug.Log(countRot);
    }
    public void RemoveInt()
    {
        countRot--;
        boxHandle.transform.hasChanged = false;
        Debug.Log(countRot);
    }
    public void AddTurn()
    {
            countTurns++;
    }

    public void Reset()
    {
        countTurns = 0;
        countRot = 0;
        corRot = true;
        StartCoroutine(RotateBack());
    }

    IEnumerator RotateBack()
    {
        // Unity's quaternion inequality is approximate, so this ends once the handle is close
        // enough. The step is speed degrees per second, and speed must be positive for the loop to
        // end.
        while (boxHandle.transform.rotation != targetHandle.transform.rotation)
        {
            float step = speed * Time.deltaTime;
            boxHandle.transform.rotation = Quaternion.RotateTowards(boxHandle.transform.rotation, targetHandle.transform.rotation, step);
            yield return null;
        }
    }

    //A scare incase it's seen as a jumpscare
    IEnumerator Scare()
    {
        Singleton<AudioManager>.Instance.TriggerEvent("ama_gunshot", gameObject);
        flash.SetActive(true);
        map.SetActive(true);
        yield return new WaitForSeconds(1f);
        // Only the flash is destroyed; the map stays active.
        Destroy(flash);
    }
}
