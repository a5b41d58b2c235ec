// Stand-ins for the ad service (GBNHZshow) and the analytics service (LANRIDORFlurry): neither
// reaches a service; each prints and records what it is asked to do.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GBNHZshow
{
	public static readonly GBNHZshow Instance = new GBNHZshow();
	public int shown;

	public void ShowNow()
	{
		shown++;
		Console.WriteLine("[ad] interstitial ad shown");
	}
}

public class LANRIDORFlurry : MonoBehaviour
{
	public static readonly List<string> events = new List<string>();

	public void pSetEventStr(string eventName)
	{
		events.Add(eventName);
		Console.WriteLine("[event] " + eventName);
	}

	public void pSetEventKeyVal(string eventName, string value)
	{
		pSetEventStr(eventName + ": " + value);
	}
}
