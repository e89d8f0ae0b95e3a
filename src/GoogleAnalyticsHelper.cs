using UnityEngine;
using System.Collections;

public sealed class GoogleAnalyticsHelper : MonoBehaviour
{
	private static string accountid;				// UA-xxxxxx-x
	
	public static GoogleAnalyticsHelper instance = null;
	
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
		if(domain.Length == 0)
			return;
		
		long rand = Random.Range(10000000, 99999999);
		long random_id = Random.Range(1000000000, 2000000000);
		long epoch_time = GetEpochTime();
		string str1 = "%3D";
		string str2 = "%7C";
		string str3;
		string str4;
		string str5;
		
		str3 = rand + "." + random_id + "." + epoch_time + "." + epoch_time + "." + epoch_time + ".2" + WWW.EscapeURL(";") + WWW.EscapeURL("+");
		str4 = "utmcsr" + str1 + "(direct)" + str2 + "utmccn" + str1 + "(direct)" + str2 + "utmcmd" + str1 + "(none)" + WWW.EscapeURL (";");
		str5 = rand + "."+epoch_time +"2.2.2."+ str4;
		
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
		requestParams.Add("utmcc", "__utma" + str1 + str3 + "__utmz" + str1 + str5);
		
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
		foreach(string key in requestParams.Keys)
		{
			paramArray.Add(key + "=" + requestParams[key]);
		}
		
		string url = "http://www.google-analytics.com/__utm.gif?" + string.Join("&", (string[])paramArray.ToArray(typeof(string)));
		
		WWW itemsWWW = new WWW(url); 
	}
	
	private static long GetEpochTime()
	{
		System.DateTime epochstart = System.DateTime.UtcNow;
		System.DateTime inputDate1 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		System.TimeSpan span1 = epochstart.Subtract(inputDate1);
		long secondsSinceEpoch = span1.Days * 24 * 60 * 60 + span1.Hours * 60 * 60 + span1.Minutes * 60 + span1.Seconds;
		
		return secondsSinceEpoch;
	}
	
	static System.Collections.Hashtable requestParams = new System.Collections.Hashtable();
	static string domain = string.Empty;
	
}
