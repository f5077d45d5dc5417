// Stand-ins for the Supersonic ad network and the analytics service: each call is recorded with its arguments
// in the engine's log; no ad is shown and nothing is ever paid.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.spoonai.mobileads
{
	public static class Supersonic
	{
		public static void init () { Engine.Record ("Supersonic.init"); }
		public static void initRewardedVideo (string appKey, string userId) { Engine.Record ("Supersonic.initRewardedVideo " + appKey + " " + userId); }
		public static void showRewardedVideo () { Engine.Record ("Supersonic.showRewardedVideo"); }

		public static void showOfferWall (string appKey, string userId, Dictionary<string, object> parameters)
		{
			Engine.Record ("Supersonic.showOfferWall " + appKey + " " + userId + " " + string.Join (",", parameters.Select (p => p.Key + "=" + p.Value)));
		}
	}
}

public class Analytics
{
	public static Analytics gua = new Analytics ();

	public void sendEventHit (string category, string action, string label, int value)
	{
		Engine.Record ("Analytics.sendEventHit " + category + " " + action + " " + label + " " + value);
	}
}
