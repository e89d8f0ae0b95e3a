/// <summary>
/// Sends game events and screen changes to both Google Analytics and Unity Analytics. The instance
/// is found lazily by the GameObject name Analytics, and Start opens the Google Analytics session
/// before any logging.
/// </summary>
public class Analytics : UnityEngine.MonoBehaviour {
	
  private static Analytics m_instance;
  public GoogleAnalyticsV4 GoogleAnalytics;

  public static Analytics instance {
    get {
      if (m_instance == null) {
        m_instance = UnityEngine.GameObject.Find("Analytics").GetComponent<Analytics>();
      }
      return m_instance;
    }
  }

	void Start () {
		GoogleAnalytics.StartSession();
	}

  public void logEvent(string category, string action, int value) {
    // Google Analytics gets the fixed label "value"; Unity Analytics gets an event named by
    // category with action as its only key.
    GoogleAnalytics.LogEvent(category, action, "value", value);
		UnityEngine.Analytics.Analytics.CustomEvent(category,
      new System.Collections.Generic.Dictionary<string, object>{
        {action, value},
      }
    );
  }

  public void logPanelChange(string panelname, string lastpanelname) {
    GoogleAnalytics.LogScreen(panelname);
    UnityEngine.Analytics.Analytics.CustomEvent("panelchange",
      new System.Collections.Generic.Dictionary<string, object>{
        {"newpanelname", panelname},
        {"oldpanelname", lastpanelname},
      }
    );
  }
}
