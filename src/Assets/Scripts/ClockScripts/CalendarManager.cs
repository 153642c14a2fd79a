/*
 * Counts year-wheel steps through AddInt and RemoveInt. When the count is exactly 2 and the static
 * dayCorrect is set, it plays chimes, opens the calendar and records Solved before saving. Because
 * Solved is static, a later Awake goes straight to the opened state without replaying the door
 * opening.
 */
using UnityEngine;






public class CalendarManager : MonoBehaviour
{
    public GameObject win;
    public GameObject dates;
    public DragCalendarDoor dragDoor;
    public GameObject ticket;
    public GameObject marker;
    public GameObject[] redundant;
    public static bool dayCorrect;
    
    int yearNo;

    public static bool Solved;

    private void Awake()
    {
        if (Solved)
        {

            CalenarIsOpen();
        }
            
    }




    private void OnEnable()
    {
        // Reset on each enable as well as in Start, so steps counted before a disable are dropped.
        yearNo = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        yearNo = 0;
    }

    public void AddInt()
    {
        yearNo += 1;
    }

    public void RemoveInt()
    {
        yearNo -= 1;
    }
    void Update()
    {
        if(yearNo == 2 && dayCorrect == true && Solved == false)
        {
            AudioManager.Instance.TriggerEvent("event_chimes", gameObject);
            AudioManager.Instance.TriggerEvent("_01clockshop_calendar_wheel_half", gameObject);
            // Must run before Solved is set, because CalenarIsOpen opens the door only while
            // Solved is still false.
            CalenarIsOpen();
            Solved = true;
            SaveSystem.Save();
        }
        
    }

   void CalenarIsOpen()
    {
        for (int i = 0; i < redundant.Length; i++)
        {
            Destroy(redundant[i]);
        }

        if (Solved == false)
        {
            dragDoor.OpenCalendar();
        }

        win.GetComponent<Collider>().enabled = true;
        marker.GetComponent<Collider>().enabled = false;
        // Destroy is deferred to the end of the frame, so the statements after this call in Update
        // still run.
        Destroy(gameObject);
    }
}
