/*
 * Writes the current local year, month/day and weekday name into three TextMeshPro labels. It does
 * this once in Start and again every frame in Update, with the same code, so the labels follow the
 * system clock without any caching.
 */
using TMPro;
using UnityEngine;

public class DigitalClockTime : MonoBehaviour
{
    private int year;
    private int month;
    private int day;
    private int weekDay;

    public TextMeshPro textMeshProYear;
    public TextMeshPro textMeshProDate;
    public TextMeshPro textMeshProTime;
    private int yearCheck;
    private bool isYear = false;
    private static System.DateTime startTime;

    void Start()
    {
        year = System.DateTime.Now.Year;
        month = System.DateTime.Now.Month;
        day = System.DateTime.Now.Day;
        // DayOfWeek numbers Sunday as 0. Mapping Sunday to 7 makes the values run 1 for Monday
        // through 7 for Sunday, matching the if chain below.
        weekDay = System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday ? 7 : (int) System.DateTime.Now.DayOfWeek;
        textMeshProYear.text = year.ToString();
        // Month and day are written without zero padding; for example, March 5 gives "3/5".
        textMeshProDate.text = month.ToString() + "/" + day.ToString();
        if (weekDay == 1)
        {
            textMeshProTime.text = "Monday";
        }

        if (weekDay == 2)
        {
            textMeshProTime.text = "Tuesday";
        }

        if (weekDay == 3)
        {
            textMeshProTime.text = "Wednesday";
        }

        if (weekDay == 4)
        {
            textMeshProTime.text = "Thursday";
        }

        if (weekDay == 5)
        {
            textMeshProTime.text = "Friday";
        }

        if (weekDay == 6)
        {
            textMeshProTime.text = "Saturday";
        }

        if (weekDay == 7)
        {
            textMeshProTime.text = "Sunday";
        }
    }

    void Update()
    {
        year = System.DateTime.Now.Year;
        month = System.DateTime.Now.Month;
        day = System.DateTime.Now.Day;
        // System.DateTime.Now is read separately for each field every frame.
        weekDay = System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday ? 7 : (int) System.DateTime.Now.DayOfWeek;
        textMeshProYear.text = year.ToString();
        textMeshProDate.text = month.ToString() + "/" + day.ToString();
        if (weekDay == 1)
        {
            textMeshProTime.text = "Monday";
        }

        if (weekDay == 2)
        {
            textMeshProTime.text = "Tuesday";
        }

        if (weekDay == 3)
        {
            textMeshProTime.text = "Wednesday";
        }

        if (weekDay == 4)
        {
            textMeshProTime.text = "Thursday";
        }

        if (weekDay == 5)
        {
            textMeshProTime.text = "Friday";
        }

        if (weekDay == 6)
        {
            textMeshProTime.text = "Saturday";
        }

        if (weekDay == 7)
        {
            textMeshProTime.text = "Sunday";
        }
    }
}
