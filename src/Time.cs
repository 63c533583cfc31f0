using UnityEngine;
using System;

public class Time : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is kept here; later instances leave it unchanged.
    /// </summary>
    public static Time data;
    void Awake()
    {
        if(data == null)
        {
            data = this;
        }
    }

    public int DateTime()
    {
        int value = System.DateTime.Now.Year;
        value = (value * 365) + System.DateTime.Now.Month;
        value = (value * 31) + System.DateTime.Now.Day;
        value = (value * 24) + System.DateTime.Now.Hour;
        value = (value * 60) + System.DateTime.Now.Minute;
        value = (value * 60) + System.DateTime.Now.Second;
        value = (value * 100) + Mathf.FloorToInt(System.DateTime.Now.Millisecond / 10) % 100;

        return value;
    }

    public int WeekTime()
    {
        // The "d" format gives the enum's number, so Sunday is 0 and Saturday is 6.
        return int.Parse(System.DateTime.Now.DayOfWeek.ToString("d"));
    }

    public int HourTime()
    {
        // The result is minutes since midnight, 0 to 1439; for example 13:05 gives 785.
        int value = System.DateTime.Now.Hour;
        value = (value * 60) + System.DateTime.Now.Minute;

        return value;
    }

    public int DayTime()
    {
        // For example, year 1, month 1, day 1 gives (1*365+1)*31+1 = 11347.
        int value = System.DateTime.Now.Year;
        value = (value * 365) + System.DateTime.Now.Month;
        value = (value * 31) + System.DateTime.Now.Day;

        return value;
    }
}
