// Stand-in for UnityEngine.Analytics.Analytics: custom events are logged through Debug.Log; no service is called.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }

	public static class Analytics
	{
		public static bool enabled = true;

		public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, (IDictionary<string, object>)null); }

		/// <summary>
		/// Returns Ok for any eventData; Unity's service can refuse too many or too large entries
		/// (TooManyItems, SizeLimitReached).
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (!enabled) return AnalyticsResult.AnalyticsDisabled;
			StringBuilder sb = new StringBuilder("Analytics.CustomEvent ").Append(customEventName);
			if (eventData != null)
			{
				sb.Append(" {");
				bool first = true;
				foreach (KeyValuePair<string, object> kv in eventData)
				{
					sb.Append(first ? " " : ", ").Append(kv.Key).Append('=').Append(Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
					first = false;
				}
				sb.Append(" }");
			}
			Debug.Log(sb.ToString());
			return AnalyticsResult.Ok;
		}
	}
}
