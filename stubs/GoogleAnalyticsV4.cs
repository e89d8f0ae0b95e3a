// Stand-in for the Google Analytics plug-in: not the real one. It sends nothing; each call is
// written as one tagged line to standard output.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession()
    {
        Engine.Print("google-analytics", "session start");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Engine.Print("google-analytics", "event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
    }

    public void LogScreen(string title)
    {
        Engine.Print("google-analytics", "screen " + title);
    }
}
