/*
 * Stand-in for the legacy Ads API (UnityEngine.Advertisements): no ad is ever ready, and Show
 * shows nothing and calls no callback. AnswerReady is the one switch that makes every ad ready and
 * every shown ad watched to the end; only tests set it, the runtime never does. No network.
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
		// Tests only: true makes every ad ready and every shown one finish.
		public static bool AnswerReady = false;

		public static bool IsReady(string placementId) { return AnswerReady; }

		public static void Show(string placementId) { }

		public static void Show(string placementId, ShowOptions options)
		{
			if (AnswerReady && options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Finished);
		}
	}
}
