// Stand-ins for the ad networks that AdsManager drives: Appodeal, Chartboost, and the Tapjoy namespace
// that it names. They print what they would show; a rewarded video reports that it finished on a
// later frame, as the real network does after the video.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoFinished (int amount, string name);
	}
}

namespace AppodealAds.Unity.Api
{
	using AppodealAds.Unity.Common;

	public static class Appodeal
	{
		public const int INTERSTITIAL = 1, BANNER = 2, BANNER_BOTTOM = 4, REWARDED_VIDEO = 8;
		static int loaded;
		static bool bannerShown;
		static IRewardedVideoAdListener listener;

		public static void disableNetwork (string network) { Debug.Log ("Appodeal: " + network + " off"); }
		public static void disableLocationPermissionCheck () { }
		public static void setRewardedVideoCallbacks (IRewardedVideoAdListener rewardedVideoListener) { listener = rewardedVideoListener; }
		public static void setSmartBanners (bool value) { }
		public static bool isLoaded (int adType) { return (loaded & adType) != 0; }

		public static void initialize (string appKey, int adTypes)
		{
			// Every type passed here counts as loaded at once; the real SDK fetches ads over the
			// network first.
			loaded = adTypes;
			Debug.Log ("Appodeal: started");
		}

		public static void show (int adType)
		{
			if (adType == BANNER_BOTTOM)
			{
				bannerShown = true;
				Debug.Log ("Appodeal: banner shown");
			}
			else if (adType == INTERSTITIAL)
				Debug.Log ("Appodeal: interstitial shown");
			else if (adType == REWARDED_VIDEO)
			{
				Debug.Log ("Appodeal: rewarded video shown");
				// The reward is always 1 named reward; the real SDK passes the amount and name set
				// for the placement.
				Engine.Later (() => listener.onRewardedVideoFinished (1, "reward"));
			}
		}

		public static void hide (int adType)
		{
			if (bannerShown)
				Debug.Log ("Appodeal: banner hidden");
			bannerShown = false;
		}
	}
}

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation ();
	}

	public static class Chartboost
	{
		static HashSet<CBLocation> cached = new HashSet<CBLocation> ();
		static bool visible;
		public static event Action<CBLocation> didCloseInterstitial;

		public static void CreateWithAppId (string appId, string appSignature) { Debug.Log ("Chartboost: started"); }
		public static void setAutoCacheAds (bool autoCacheAds) { }
		public static void cacheInterstitial (CBLocation location) { cached.Add (location); }
		public static void cacheRewardedVideo (CBLocation location) { }
		public static bool hasInterstitial (CBLocation location) { return cached.Contains (location); }
		public static bool isAnyViewVisible () { return visible; }

		/// <summary>Shows a cached interstitial, which the player closes on a later frame.</summary>
		public static void showInterstitial (CBLocation location)
		{
			if (!cached.Remove (location))
				return;
			visible = true;
			Debug.Log ("Chartboost: interstitial shown");
			Engine.Later (() =>
			{
				visible = false;
				didCloseInterstitial?.Invoke (location);
			});
		}
	}
}

namespace Tapjoy
{
	public class TJPlacement { }
}
