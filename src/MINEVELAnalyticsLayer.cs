using UnityEngine;

/// <summary>
/// There is no analytics service here: each event is written to the log.
/// </summary>
public class MINEVELAnalyticsLayer
{
	public static void TrackEvent(string category, string action, string label)
	{
		Debug.Log("Analytics: " + category + " " + action + " " + label);
	}
}
