/*
 * Hands the Android Java class the wrapper name "Unity" and this library's version through its
 * static setWrapper method.
 */
using UnityEngine;

namespace UMGameAnalyticsLibForAndroid
{
	public class UMGameAnalyticsTool
	{
		private const string version = "1.2";

		public static void Init(object mobclickAgent)
		{
			// The cast throws InvalidCastException for any non-null argument that is not an
			// AndroidJavaClass.
			AndroidJavaClass mcAgent = (AndroidJavaClass)mobclickAgent;
			mcAgent.CallStatic("setWrapper", "Unity", version);
		}
	}
}
