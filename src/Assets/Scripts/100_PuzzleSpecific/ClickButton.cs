/*
 * Handles one keypad button in a number-entry puzzle. On a tap and release within threshold 45 it
 * plays press and release sounds and calls butMan.AddInt. It then uses this button's buttonPos (1
 * to 4) to pick a spawn point, and uses the object's tag (C1 to C5) to pick which number prefab to
 * spawn there under parent. The button's collider is then switched off. At position 4, the
 * manager's count is reset, and after 0.3 s all five RemoteDestroy targets are destroyed while the
 * five button colliders are briefly switched off. Every counted release also shows rendObj and
 * textObj and reports to butMan.ButtonPressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickButton : MonoBehaviour
{
    public ButtonManager butMan;
    public GameObject parent;
    public GameObject rendObj;
    public GameObject textObj;
    [Space(10)]
    public GameObject Number1;
    public GameObject Number2;
    public GameObject Number3;
    public GameObject Number4;
    public GameObject Number5;
    [Space(10)]
    public GameObject Button1;
    public GameObject Button2;
    public GameObject Button3;
    public GameObject Button4;
    public GameObject Button5;
    [Space(10)]
    public RemoteDestroy destroy1;
    public RemoteDestroy destroy2;
    public RemoteDestroy destroy3;
    public RemoteDestroy destroy4;
    public RemoteDestroy destroy5;
    public enum Button{None, Button1, Button2, Button3, Button4 };
    public Button button;
    private bool isActive;
    /// <summary>
    /// Selects the spawn point. It is changed only through the public AddInt and ResetInt; this
    /// class never calls them on itself.
    /// </summary>
    private int buttonPos;
    private bool is1;
    private bool is2;
    private bool is3;
    private bool is4;
    private bool is5;
    public string eventPress;
    public string eventRelease;
    /// <summary>
    /// spawnPoint1 to spawnPoint4 match buttonPos values 1 to 4.
    /// </summary>
    public Transform spawnPoint1, spawnPoint2, spawnPoint3, spawnPoint4;
    bool incorrectBut = true;
    private Vector3 mouseDownPosition;

    void Start()
    {
        // Hidden until the first counted press, which turns them on.
        rendObj.SetActive(false);
        textObj.SetActive(false);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !isActive)
        {
            if (IveBeenTapped())
            {
                // The press sound plays at touch-down, before the movement check, so it plays even
                // if the touch turns into a drag.
                AudioManager.Instance.TriggerEvent(eventPress, this.gameObject);
                isActive = true;
                mouseDownPosition = Input.mousePosition;
            }
        }
        if (Input.GetMouseButtonUp(0) && (isActive == true))
        {
            // This uses a looser threshold than the other clickables (45 instead of 15).
            if (!Controll.FingerMoved(mouseDownPosition,45f))
            {
                AudioManager.Instance.TriggerEvent(eventRelease, this.gameObject); 
                // The manager is told about the press before any spawning.
                butMan.AddInt();                              
                             
                // Example: with buttonPos 2 and tag "C3", Number3 spawns at spawnPoint2, is
                // parented to parent, and this collider is switched off. If no tag matches,
                // nothing spawns, but the collider is still switched off.
                if (buttonPos == 1)
                {                                                   
                                        
                    if (gameObject.tag == "C1")
                    {
                        GameObject num = Instantiate(Number1, spawnPoint1.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C2")
                    {
                        GameObject num = Instantiate(Number2, spawnPoint1.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C3")
                    {
                        GameObject num = Instantiate(Number3, spawnPoint1.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C4")
                    {
                        GameObject num = Instantiate(Number4, spawnPoint1.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C5")
                    {
                        GameObject num = Instantiate(Number5, spawnPoint1.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    // Stops this button from being pressed again in the same sequence.
                    gameObject.GetComponent<Collider>().enabled = false;             
                }

                if (buttonPos == 2)
                {                    

                    if (gameObject.tag == "C1")
                    {
                        GameObject num = Instantiate(Number1, spawnPoint2.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C2")
                    {
                        GameObject num = Instantiate(Number2, spawnPoint2.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C3")
                    {
                        GameObject num = Instantiate(Number3, spawnPoint2.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C4")
                    {
                        GameObject num = Instantiate(Number4, spawnPoint2.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C5")
                    {
                        GameObject num = Instantiate(Number5, spawnPoint2.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    gameObject.GetComponent<Collider>().enabled = false;
                }

                if (buttonPos == 3)
                {
                    if (gameObject.tag == "C1")
                    {
                        GameObject num = Instantiate(Number1, spawnPoint3.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C2")
                    {
                        GameObject num = Instantiate(Number2, spawnPoint3.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C3")
                    {
                        GameObject num = Instantiate(Number3, spawnPoint3.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C4")
                    {
                        GameObject num = Instantiate(Number4, spawnPoint3.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C5")
                    {
                        GameObject num = Instantiate(Number5, spawnPoint3.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    gameObject.GetComponent<Collider>().enabled = false;
                }

                if (buttonPos == 4)
                {
                    if (gameObject.tag == "C1")
                    {
                        GameObject num = Instantiate(Number1, spawnPoint4.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C2")
                    {
                        GameObject num = Instantiate(Number2, spawnPoint4.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C3")
                    {
                        GameObject num = Instantiate(Number3, spawnPoint4.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C4")
                    {
                        GameObject num = Instantiate(Number4, spawnPoint4.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    if (gameObject.tag == "C5")
                    {
                        GameObject num = Instantiate(Number5, spawnPoint4.position, Quaternion.identity);
                        num.transform.parent = parent.transform;
                    }
                    gameObject.GetComponent<Collider>().enabled = false;
                    // Runs before butMan.ButtonPressed below, so the manager's count is already
                    // reset when that call is made.
                    Reset();
                }

                // Runs for every counted release, even when buttonPos is 0 or above 4. In that
                // case nothing spawns and the collider stays on.
                rendObj.SetActive(true);
                textObj.SetActive(true);
                PlaySound();
                butMan.ButtonPressed(button);
            }
            isActive = false;
            // Logs on every release after a press, dragged or not.
            Debug.Log(buttonPos);
        }
    }

    private bool IveBeenTapped()
    {
        RaycastHit hit;
        hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if ((Physics.Raycast(ray, out hit)) && (hit.collider == GetComponent<Collider>()))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears the manager's count and starts the delayed cleanup on this component.
    /// </summary>
    void Reset()
    {
        butMan.ResetInt();
        StartCoroutine(ChillForASecond());
    }

    public void Reset1()
    {
        // Removes only this script, which ends its input handling; the GameObject and its collider
        // stay.
        Destroy(GetComponent<ClickButton>());
    }

    void PlaySound()
    {
        AudioManager.Instance.TriggerEvent("press_phone", this.gameObject);
    }

    public void Correct()
    {
        incorrectBut = false;
    }


    public void AddInt()
    {
        buttonPos = buttonPos + 1;
    }

    public void ResetInt()
    {
        buttonPos = 0;
    }

    /// <summary>
    /// The colliders are off during the 0.3 s delay so the spawned numbers cannot be added to
    /// before they are destroyed.
    /// </summary>
    IEnumerator ChillForASecond()
    {
        Button1.GetComponent<Collider>().enabled = false;
        Button2.GetComponent<Collider>().enabled = false;
        Button3.GetComponent<Collider>().enabled = false;
        Button4.GetComponent<Collider>().enabled = false;
        Button5.GetComponent<Collider>().enabled = false;

        yield return new WaitForSeconds(.3f);

        destroy1.Destroy();
        destroy2.Destroy();
        destroy3.Destroy();
        destroy4.Destroy();
        destroy5.Destroy();

        // Turning these back on also restores any collider that an earlier press switched off, if
        // that button is one of Button1 to Button5.
        Button1.GetComponent<Collider>().enabled = true;
        Button2.GetComponent<Collider>().enabled = true;
        Button3.GetComponent<Collider>().enabled = true;
        Button4.GetComponent<Collider>().enabled = true;
        Button5.GetComponent<Collider>().enabled = true;
    }

    
}
