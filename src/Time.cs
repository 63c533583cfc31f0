/*
 * Turns the local clock into integer stamps (full moment, weekday, minute of day, date) through
 * one static instance kept from the first Awake.
 */
using UnityEngine;
using System;

public class Time : MonoBehaviour
{
    public static Time data;
    void Awake()
    {
        // Later instances leave the first one in place.
        if(data == null)
        {
            data = this;
        }
    }

    public long DateTime()
    {
        System.DateTime now = System.DateTime.Now;
        long value = now.Year;
        // Each field is scaled before the next is added, so later moments give larger values.
        value = (value * 365) + now.Month;
        value = (value * 31) + now.Day;
        value = (value * 24) + now.Hour;
        value = (value * 60) + now.Minute;
        value = (value * 60) + now.Second;
        // Adds hundredths of a second, 0 to 99.
        value = (value * 100) + Mathf.FloorToInt(now.Millisecond / 10) % 100;

        return value;
    }

    public int WeekTime()
    {
        // The "d" format gives Sunday as 0 through Saturday as 6.
        return int.Parse(System.DateTime.Now.DayOfWeek.ToString("d"));
    }

    public int HourTime()
    {
        System.DateTime now = System.DateTime.Now;
        int value = now.Hour;
        // Minutes since midnight, for example 13:05 gives 785.
        value = (value * 60) + now.Minute;

        return value;
    }

    public int DayTime()
    {
        System.DateTime now = System.DateTime.Now;
        int value = now.Year;
        value = (value * 365) + now.Month;
        value = (value * 31) + now.Day;

        return value;
    }
}
