using UnityEngine;

// Game analytics. No analytics service is here, so each event is written to the log.
public static class AnalyticsManager
{
    public static void LogEvent(string category, string action, string label, long value)
    {
        Debug.Log("AnalyticsManager.LogEvent(): " + category + " " + action + " " + label + " " + value);
    }   // LogEvent()
}   // AnalyticsManager
