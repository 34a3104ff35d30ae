/*
 * Stand-in for the analytics service: it sends nothing anywhere. Each event and screen is kept in
 * Sent, in order, and printed as one line to standard output.
 */
using System;
using System.Collections.Generic;

public class Analytics
{
	static Analytics instance;

	/// <summary>One line per call, e.g. "event boss_defeat 1" or "screen INAPP".</summary>
	public List<string> Sent = new List<string>();

	public static Analytics GetInstance()
	{
		if (instance == null) {
			instance = new Analytics();
		}
		return instance;
	}

	public void SendEvent(string name, string value)
	{
		Record("event " + name + " " + value);
	}

	public void SendScreen(string name)
	{
		Record("screen " + name);
	}

	void Record(string line)
	{
		Sent.Add(line);
		Console.WriteLine("[analytics] " + line);
	}
}
