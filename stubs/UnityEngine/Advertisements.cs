/*
 * Stand-in for the legacy Ads API (UnityEngine.Advertisements): no ad is ever ready, and Show
 * shows nothing and calls no callback. No network.
 */
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool IsReady(string placementId) { return false; }

		public static void Show(string placementId) { }

		public static void Show(string placementId, ShowOptions options) { }
	}
}
