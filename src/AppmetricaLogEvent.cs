using System.Collections;
using UnityEngine;

/// <summary>
/// Script for sending yandex appmetrica events.
/// All methods could be called statically.
/// </summary>
public class AppmetricaLogEvent : MonoBehaviour
{
    public string Event;
    public string Field2;
    public string Data2;
    
    public void OnEnable()
    {
        // Reports on every enable, so reactivating the object sends the event again.
        Log2StepsEvent(Event, Field2, Data2);
    }

    // METHODS

    /// <summary>
    /// Logs the event of 2 steps only. Just Event -> Step2
    /// </summary>
    public static void Log2StepsEvent(string step1, string step2Name, string data = "")
    {
        // Log2StepsEvent("a", "b", "c") reports event "a" with { b: "c" }; ("a", "b") gives { b: "" }.
        Hashtable events = new Hashtable();
        events.Add(step2Name, data);
        AppMetrica.Instance.ReportEvent(step1, events);
    }

    /// <summary>
    /// Logs the event of 3 steps only. Event -> Step2 -> Step3
    /// </summary>
    public static void Log3StepsEvent(string step1, string step2Name, string step3Name, string data)
    {
        // Log3StepsEvent("a", "b", "c", "d") reports "a" with { b: { c: "d" } }.
        Hashtable events = new Hashtable();
        Hashtable subStep2 = new Hashtable();
        subStep2.Add(step3Name, data);
        events.Add(step2Name, subStep2);
        AppMetrica.Instance.ReportEvent(step1, events);
    }

    /// <summary>
    /// Logs the event of 4 steps only. Event -> Step2 -> Step3 -> Step4
    /// </summary>
    public static void Log4StepsEvent(string step1, string step2Name, string step3Name, string step4Name, string data)
    {
        // Tables are filled innermost first; Hashtable.Add throws on a null key.
        Hashtable events = new Hashtable();
        Hashtable subStep2 = new Hashtable();
        Hashtable subStep3 = new Hashtable();
        subStep3.Add(step4Name, data);
        subStep2.Add(step3Name, subStep3);
        events.Add(step2Name, subStep2);
        AppMetrica.Instance.ReportEvent(step1, events);
    }
}
