/*
 * Checks bell presses against secretMelody. After eight matching presses it marks the door open,
 * saves, opens the door and tells every Bell-tagged object it is completed. DoorOpened is static,
 * so it survives scene reloads, and Awake replays the finished state.
 */
using UnityEngine;






public class BellManager : MonoBehaviour
{
    int bellCount;

    public static bool DoorOpened;

    public ClickBell.Bell[] secretMelody;

    bool correctBell = true;


    private bool CorrectBell(ClickBell.Bell bellType)
    {
        // True only while no mistake is pending, the count is still inside the melody, and the
        // bell matches the note expected at that position.
        return (correctBell && bellCount < secretMelody.Length && secretMelody[bellCount] == bellType);
    }

    private void Awake()
    {
        if (DoorOpened)
        {
            // Passes false here rather than the true used when the puzzle is solved live.
            AllDone(false);
        }
    }

    public void BellPressed(ClickBell.Bell bellType)
    {
        if (DoorOpened == true)
            return;

        correctBell = CorrectBell(bellType);

        bellCount += 1;

        // A non-Bell3 mistake leaves correctBell false, and CorrectBell keeps returning false
        // until a Bell3 press starts a new attempt at count 1.
        if (!correctBell)
        {
            if(bellType != ClickBell.Bell.Bell3)
            {
                correctBell = false;
                bellCount = 0;
            }
                
            else
            {

                correctBell = true;
                bellCount = 1;
            }
        }



        // The melody needs at least eight entries, since CorrectBell fails once the count reaches
        // its length. In the editor, holding Left Shift while pressing any bell opens the door at
        // once.
        if ((bellCount == 8 && correctBell) || (Application.isEditor && Input.GetKey(KeyCode.LeftShift)))
        {
            AudioManager.Instance.TriggerEvent("gen_positive", gameObject);
            DoorOpened = true;

            SaveSystem.Save();
            AllDone(true);
        }


    }

    static void AllDone(bool itsLive){
        OpenDoor.Rotate(itsLive);
        GameObject[] bells = GameObject.FindGameObjectsWithTag("Bell");
        foreach (GameObject b in bells)
        {
            b.GetComponent<ClickBell>().Completed();
        }

    }

    void Reset()
    {
        bellCount = 0;
      
    }


}
