// Stand-in for the AppsFlyer SDK for Unity: AppsFlyer.trackEvent.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    // Record: each event tracked, in order, as "<name> <value>".
    public static readonly List<string> Events = new List<string>();

    static AppsFlyer()
    {
        Engine.OnReset += () => Events.Clear();
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        Events.Add(eventName + " " + eventValue);
        Debug.Log("AppsFlyer: trackEvent " + eventName + " " + eventValue);
    }
}
