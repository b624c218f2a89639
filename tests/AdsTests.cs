/*
 * Checks the single AdsManager from outside. Each test takes AdsManager.Instance and drives it
 * through the calls a screen would make. It then reads the effects from three places: the console
 * text captured in Output, PlayerPrefs, and the PopUp objects in the scene. Some effects appear
 * only after Wait advances the engine clock, so several asserts check for an empty result before
 * the wait and the expected one after it. Purchases are steered by OpenIAB.PayForTests, which the
 * base constructor sets to unpaid before each test.
 */
using System.Collections.Generic;
using OnePF;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class AdsTests : GameTest
{
	[Fact]
	public void OneAdsManagerSurvivesSceneLoadsWithItsSdksStarted ()
	{
		AdsManager ads = AdsManager.Instance;
		Assert.Same (Find<Canvas> (), ads.canvas);
		// These start lines come from the program start in the base constructor, so they are
		// already in Output before the test body runs.
		foreach (string started in new[] { "OpenIAB: remove_ads mapped on google", "Appodeal: started", "Chartboost: started", "OpenIAB: billing started" })
			Assert.Contains (started, Output.ToString ());
		// Entering a mission keeps the same instance and moves its canvas onto the mission's
		// GamePlayController canvas.
		StartMission ();
		Assert.Same (ads, AdsManager.Instance);
		Assert.Same (Find<GamePlayController> ().canvasmain, ads.canvas);
		SceneManager.LoadScene ("Main");
		Wait (0.1f);
		// Assert.Single also fails if the reload left a second AdsManager behind, so this checks
		// both uniqueness and identity.
		Assert.Same (ads, Assert.Single (Object.FindObjectsOfType<AdsManager> ()));
		// The mission's canvas is gone: a popup goes on the menu's.
		ads.ShowPopUp ("Info", "Heading", "ok");
		Assert.Same (Find<Canvas> ().transform, Find<PopUp> ().transform.parent);
	}

	[Fact]
	public void PlacementsShowInterstitialsOnlyAfterTheFirstSessionAndWithoutRemoveAds ()
	{
		AdsManager ads = AdsManager.Instance;
		// Before any mission has started, neither game-complete nor exit shows an interstitial,
		// even three seconds later.
		ads.OnGameComplete ();
		ads.OnExit ();
		Wait (3);
		Assert.DoesNotContain ("interstitial shown", Output.ToString ());
		StartMission ();
		// Complete and fail go to different networks: Appodeal for a completed game, Chartboost
		// for a failed one.
		ads.OnGameComplete ();
		Assert.Contains ("Appodeal: interstitial shown", Output.ToString ());
		ads.OnGameFail ();
		Assert.Contains ("Chartboost: interstitial shown", Output.ToString ());
		PlayerPrefs.SetString ("RemoveAds", "true");
		// Clearing the captured text lets the next asserts see only what these calls print.
		Output.GetStringBuilder ().Clear ();
		ads.OnGamePause ();
		ads.OnSettings ();
		ads.ShowBanner ();
		Wait (3);
		Assert.DoesNotContain ("shown", Output.ToString ());
		// With RemoveAds back to "false", the banner shows and hides again through Appodeal.
		PlayerPrefs.SetString ("RemoveAds", "false");
		ads.ShowBanner ();
		Assert.Contains ("Appodeal: banner shown", Output.ToString ());
		ads.HideBanner ();
		Assert.Contains ("Appodeal: banner hidden", Output.ToString ());
	}

	[Fact]
	public void ARewardedVideoReportsTheStoredAmountAndTypeWhenItFinishes ()
	{
		AdsManager ads = AdsManager.Instance;
		List<(int, string)> rewards = new List<(int, string)> ();
		// Collects each reward the callback reports, so the asserts can check both the timing and
		// the count.
		ads.OnRewardedVideoCallBack += (amount, type) => rewards.Add ((amount, type));
		Assert.True (ads.HasRewardedVideo ());
		ads.ShowRewardedVideo (25, "Gold");
		// The reward is not delivered inside ShowRewardedVideo but once the engine advances,
		// exactly once, with the amount and type passed in.
		Assert.Empty (rewards);
		Wait (0.1f);
		Assert.Equal (new[] { (25, "Gold") }, rewards);
	}

	[Fact]
	public void APurchaseFailsUnpaidAndIsConsumedOnceWhenPaid ()
	{
		AdsManager ads = AdsManager.Instance;
		List<string> bought = new List<string> (), failed = new List<string> ();
		ads.OnPurchaseSucceedCallBack += bought.Add;
		ads.OnPurchaseFailCallBack += failed.Add;
		ads.PurchaseProduct ("remove_ads");
		Assert.Empty (bought);
		Assert.Single (failed);
		// Once payments succeed, the same product ID reaches the success callback instead of the
		// fail callback.
		OpenIAB.PayForTests (true);
		ads.PurchaseProduct ("remove_ads");
		Assert.Equal (new[] { "remove_ads" }, bought);
		ads.ConsumeProduct ("remove_ads");
		Assert.Contains ("consumePurchaseSucceededEvent", Output.ToString ());
		Output.GetStringBuilder ().Clear ();
		// After the first consume, a query followed by another consume prints no consume-success
		// event.
		ads.QueryInventory ("remove_ads");
		ads.ConsumeProduct ("remove_ads");
		Assert.DoesNotContain ("consumePurchaseSucceededEvent", Output.ToString ());
	}

	static int Popups () { return Object.FindObjectsOfType<PopUp> ().Length; }

	[Fact]
	public void RateUsShowsOnItsCallsAndRemoveAdsOnlyOnce ()
	{
		AdsManager ads = AdsManager.Instance;
		List<int> shown = new List<int> ();
		// Popups are never closed here, so the count rises by one on each call that shows one.
		for (int call = 1; call <= 14; call++)
		{
			int before = Popups ();
			ads.ShowRateUsPopUp ();
			if (Popups () > before)
				shown.Add (call);
		}
		Assert.Equal (new[] { 1, 3, 7, 10, 13 }, shown);
		// The five rate-us popups are still open, and two remove-ads calls add just one more,
		// giving six.
		ads.ShowRemoveAdsPopUp ();
		ads.ShowRemoveAdsPopUp ();
		Assert.Equal (6, Popups ());
		OpenIAB.PayForTests (true);
		// Index 5 is taken to be the remove-ads popup, the newest of the six; with payment on, its
		// Yes stores RemoveAds.
		Object.FindObjectsOfType<PopUp> () [5].Yes ();
		Assert.Equal ("true", PlayerPrefs.GetString ("RemoveAds"));
	}

	[Fact]
	public void ARatedGameIsNotAskedAgain ()
	{
		AdsManager ads = AdsManager.Instance;
		ads.ShowRateUsPopUp ();
		// Accepting stores RateUsClicked and opens the store page; afterwards none of the thirteen
		// later calls, including those on the showing call numbers, raises a popup.
		Find<PopUp> ().Yes ();
		Assert.Equal ("true", PlayerPrefs.GetString ("RateUsClicked"));
		Assert.Contains ("OpenURL: https://play.google.com/store/apps/details?id=", Output.ToString ());
		for (int call = 2; call <= 14; call++)
			ads.ShowRateUsPopUp ();
		Assert.Equal (0, Popups ());
	}

	[Fact]
	public void ShowPopUpPicksItsFormByTheTextsGiven ()
	{
		AdsManager ads = AdsManager.Instance;
		(bool, string, string) Show (string negative, string instruction)
		{
			// Shows a popup, records which parts it shows, then closes it with No and checks that
			// No removes it.
			ads.ShowPopUp ("Info", "Heading", "ok", negative, instruction);
			PopUp popup = Find<PopUp> ();
			(bool, string, string) form = (popup.NegativeButton.activeSelf, popup.NegativeText.text, popup.Instruction.text);
			popup.No ();
			Assert.Null (Find<PopUp> ());
			return form;
		}
		// An empty negative text hides the negative button, and an empty instruction leaves the
		// instruction blank.
		Assert.Equal ((false, "", "read"), Show ("", "read"));
		Assert.Equal ((true, "no", ""), Show ("no", ""));
		Assert.Equal ((true, "no", "read"), Show ("no", "read"));
	}

	[Fact]
	public void EventsReachAnalytics ()
	{
		AdsManager.Instance.SetEvent ("Started");
		// The parameter dictionary is printed after the event name as key=value.
		AdsManager.Instance.SetEventWithParam ("Level", new Dictionary<string, object> { { "number", 3 } });
		Assert.Contains ("Analytics event: Started", Output.ToString ());
		Assert.Contains ("Analytics event: Level number=3", Output.ToString ());
	}
}
