/*
 * Sends page views and events to Google Analytics as fire-and-forget GET requests built from utm
 * parameters. Settings must be called with a non-empty domain first; until then LogEvent returns
 * without sending. LogPage is LogEvent with an empty category and action. Every call shares one
 * static parameter table that is cleared and refilled per request.
 */
using UnityEngine;
using System.Collections;

public sealed class GoogleAnalyticsHelper : MonoBehaviour
{
	private static string accountid;				// UA-xxxxxx-x
	
	public static GoogleAnalyticsHelper instance = null;
	
	/// <summary>
	/// Registers the most recently awakened instance as the static one.
	/// </summary>
	public void Awake()
	{
		instance = this;
	}
	
	public static GoogleAnalyticsHelper Instance
	{
		get
		{
			return instance;
		}
	}
	
	public static void Settings(string p_accountid, string p_domain)
	{
		domain = p_domain;
		accountid = p_accountid;
	}
	
	//**************** Manuel Page Tracking ********************
	
	public static void LogPage(string page)
	{
		LogEvent (page, string.Empty, string.Empty, string.Empty, 0);
	}
	
	//**************** Manuel Event Tracking *********************
	
	public static void LogEvent(string page, string category, string action, string opt_label, int opt_value)
	{
		// An empty domain means Settings has not supplied one, so nothing is sent.
		if(domain.Length == 0)
			return;
		
		// The visitor cookie values are built from random numbers and the current epoch seconds.
		long rand = Random.Range(10000000, 99999999);
		long random_id = Random.Range(1000000000, 2000000000);
		long epoch_time = GetEpochTime();
		string escapedEquals = "%3D";
		string escapedPipe = "%7C";
		
		string utmaValue = rand + "." + random_id + "." + epoch_time + "." + epoch_time + "." + epoch_time + ".2" + WWW.EscapeURL(";") + WWW.EscapeURL("+");
		string campaign = "utmcsr" + escapedEquals + "(direct)" + escapedPipe + "utmccn" + escapedEquals + "(direct)" + escapedPipe + "utmcmd" + escapedEquals + "(none)" + WWW.EscapeURL (";");
		string utmzValue = rand + "."+epoch_time +"2.2.2."+ campaign;
		
		// An empty page name falls back to the loaded scene's name.
		if(page.Length == 0)
			page = Application.loadedLevelName;
		
		
		requestParams.Clear();
		requestParams.Add("utmwv", "4.6.5");
		requestParams.Add("utmn", random_id.ToString());
		requestParams.Add("utmhn", WWW.EscapeURL(domain));
		requestParams.Add("utmcs", "ISO-8859-1");
		requestParams.Add("utmsr", Screen.currentResolution.width + "x" + Screen.currentResolution.height);
		requestParams.Add("utmsc", "24-bit");
		requestParams.Add("utmul", "nl");
		requestParams.Add("utmje", "0");
		requestParams.Add("utmfl", "-");
		requestParams.Add("utmdt", WWW.EscapeURL(page));
		requestParams.Add("utmhid", random_id.ToString());
		requestParams.Add("utmr", "-");
		requestParams.Add("utmp", page);
		requestParams.Add("utmac", accountid);
		requestParams.Add("utmcc", "__utma" + escapedEquals + utmaValue + "__utmz" + escapedEquals + utmzValue);
		
		// Event fields are added only when both category and action are set: category ui, action
		// tap, label x and value 3 give 5(ui*tap*x)(3); without a label the result is 5(ui*tap)
		// and the value is dropped.
		if(category.Length > 0 && action.Length > 0)
		{
			string utmeString = "5(" + category + "*" + action;
			if(opt_label.Length > 0)
				utmeString += "*" + opt_label + ")" + "(" + opt_value.ToString() + ")";
			else
				utmeString += ")";
			
			requestParams.Add("utme", utmeString);
			requestParams.Add("utmt", "event");
		}
		
		ArrayList paramArray = new ArrayList();
		// Hashtable order is unspecified, so the parameter order in the query string can vary.
		foreach(string key in requestParams.Keys)
		{
			paramArray.Add(key + "=" + requestParams[key]);
		}
		
		string url = "http://www.google-analytics.com/__utm.gif?" + string.Join("&", (string[])paramArray.ToArray(typeof(string)));
		
		// Constructing WWW starts the request; the response is never read.
		new WWW(url);
	}
	
	/// <summary>
	/// Whole seconds since 1970 in UTC, summed from the span's days, hours, minutes and seconds.
	/// </summary>
	private static long GetEpochTime()
	{
		System.DateTime now = System.DateTime.UtcNow;
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		System.TimeSpan span = now.Subtract(epochStart);
		long secondsSinceEpoch = span.Days * 24 * 60 * 60 + span.Hours * 60 * 60 + span.Minutes * 60 + span.Seconds;
		
		return secondsSinceEpoch;
	}
	
	static System.Collections.Hashtable requestParams = new System.Collections.Hashtable();
	static string domain = string.Empty;
	
}
