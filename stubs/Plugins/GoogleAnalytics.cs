// Stand-in for the Google Analytics v4 plugin: keeps the session state and the screen hits it is
// given, and logs them instead of sending them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public bool SessionActive { get; private set; }
	public string UserIDOverride { get; private set; }
	public List<AppViewHitBuilder> Hits = new List<AppViewHitBuilder>();

	public void StartSession()
	{
		SessionActive = true;
		Debug.Log("GA: session started");
	}

	public void StopSession()
	{
		SessionActive = false;
		Debug.Log("GA: session stopped");
	}

	public void SetUserIDOverride(string userID)
	{
		UserIDOverride = userID;
		Debug.Log("GA: user id " + userID);
	}

	public void LogScreen(AppViewHitBuilder builder)
	{
		// Keeps the builder itself rather than a copy, so setters called on it afterwards change
		// the stored hit.
		Hits.Add(builder);
		Debug.Log("GA: screen " + builder.GetScreenName() + " " +
			string.Join(", ", builder.GetCustomDimensions().Select(d => "cd" + d.Key + "=" + d.Value)));
	}
}

public class AppViewHitBuilder
{
	string _screenName;
	Dictionary<int, string> _customDimensions = new Dictionary<int, string>();

	public AppViewHitBuilder SetScreenName(string screenName)
	{
		_screenName = screenName;
		return this;
	}

	public AppViewHitBuilder SetCustomDimension(int dimensionNumber, string value)
	{
		_customDimensions[dimensionNumber] = value;
		return this;
	}

	public string GetScreenName()
	{
		return _screenName;
	}

	public Dictionary<int, string> GetCustomDimensions()
	{
		return _customDimensions;
	}
}
