/*
 * Once didGear is set, marks the clock solved and the raven sucked in, saves and closes the lid.
 * After the lid's cut-scene ends, it starts a new cut-scene and makes the raven vanish into the
 * clock. Start calls lid.CloseIt(false) when IsSolved was already set.
 */
using System.Collections;
using UnityEngine;

public class ClockShopClockManager : MonoBehaviour
{
    public ClockFaceLid lid;
    public RavenSpecks ravenSpecks;

    public bool didGear;

    public static bool IsSolved;
    public static bool SuckedInRaven;

    void Start()
    {
        if (IsSolved)
        {
            lid.CloseIt(false);
        }
    }

    void Update()
    {
        if (didGear && !IsSolved)
        {
            IsSolved = true;
            SuckedInRaven = true;
            SaveSystem.Save();
            StartCoroutine(TrapTheRaven());
        }
    }

    IEnumerator TrapTheRaven()
    {
        lid.CloseIt(true);

        // the lid ends its own cut-scene when it is shut
        while (CutScene.IsPlaying)
        {
            yield return null;
        }

        CutScene.IsPlaying = true;
        ravenSpecks.VanishIntoClock();
    }
}
