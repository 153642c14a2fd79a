using UnityEngine;

public class GridManager : MonoBehaviour {

    public DrawGridLine draw;					//drawlines
    public OpenFence openFence;                 //opens fence
    public GameObject train;                    //the train that appears at the end
    public GameObject sparks;                   //the sparks of the train animation
    public bool correctBut = true;              //if the button pressed was correct
    [Space(10)]
    public int butCount = 0;                    //counts how many buttons were pressed
    [Space(10)]
    public TicketBoothButton.TicButton[] rightPath;
    [Space(10)]
    public GameObject leftButton;
    public GameObject upButton;
    public GameObject downButton;
    public GameObject rightButton;
    public GameObject resetButton;
    [Space(10)]
    public bool isLevel2;

    public static bool SolvedLevel1;
    public static bool SolvedLevel2;

    void Awake()
    {
        // && binds tighter than ||, so this runs only when this level's own solved flag is already
        // set, e.g. after SaveSystem.Load.
        if (!isLevel2 && SolvedLevel1 || isLevel2 && SolvedLevel2)
        {
            draw.AlreadySolved(false);
        }
    }

    bool CorrectButton(TicketBoothButton.TicButton buttonType)
    {
        // One wrong press leaves correctBut false, so every later press fails until Reset; the
        // length check keeps butCount from indexing past rightPath.
        return correctBut && butCount < rightPath.Length && rightPath[butCount] == buttonType;
    }

    //if the button was correct, add to button count
    public void ButtonPressed(TicketBoothButton.TicButton buttonType)
    {
        correctBut = CorrectButton(buttonType);
        if(correctBut)
        {
            butCount++;
        }

        //if that was the 15th button and it was the right button, the puzzle is solved
        if (butCount == 15 && correctBut)
        {
            // Needs rightPath to hold at least 15 entries; with fewer, butCount stops short of 15
            // and the puzzle never solves.
            SetToSolved(true);
        }
    }

    //done, disable stuff, open fence, show end animation
    public void SetToSolved(bool thisIsLive)
    {
        // Only a live solve plays the sound, sets the static flag and saves; false restores the
        // solved state silently. The flag is set before Save so it gets written.
        if (thisIsLive)
        {
            Singleton<AudioManager>.Instance.TriggerEvent("_01trainstation_train_complete", gameObject);

            if (!isLevel2) SolvedLevel1 = true;
            else SolvedLevel2 = true;

            SaveSystem.Save();
        }

        leftButton.GetComponent<Collider>().enabled = false;
        upButton.GetComponent<Collider>().enabled = false;
        rightButton.GetComponent<Collider>().enabled = false;
        downButton.GetComponent<Collider>().enabled = false;
        resetButton.GetComponent<Collider>().enabled = false;

        if (!isLevel2) openFence.Rotate();
        train.SetActive(true);
        sparks.SetActive(true);
    }

    //reset everything
    public void Reset()
    {
        Singleton<AudioManager>.Instance.TriggerEvent("_01trainstation_train_reset", gameObject);
        butCount = 0;
        correctBut = true;
    }
}
