/*
 * Writes each analytics event name to the Unity log with a fixed prefix.
 */
using UnityEngine;

public class AnalyticHelper
{
	public static void FireEvent(string eventName)
	{
		Debug.Log("ANALYTICS:: " + eventName);
	}
}
