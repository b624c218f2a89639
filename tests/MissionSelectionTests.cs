/*
 * Checks the mission list, UIManager, in the Main scene. It covers what the list shows for the
 * stored progress, how browsing moves between levels and series, and what Play, Equip and
 * RemoveAds store or open. Progress lives in PlayerPrefs keys such as GlasgowPrimary_Level and
 * GlasgowPrimary_LevelComp. Tests therefore set those keys and reload Main so that the view reads
 * them on start.
 */
using System;
using OnePF;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MissionSelectionTests : GameTest
{
	[Fact]
	public void TheViewShowsTheCurrentLevel ()
	{
		// A daily mission was done 30.5 s short of two hours ago: 22 h 0 m 30.5 s of the day are left.
		PlayerPrefs.SetString ("DailyMissionTime", DateTime.Now.AddHours (-2).AddSeconds (30.5).ToBinary ().ToString ());
		SceneManager.LoadScene ("Main");
		Wait (0.1f);
		UIManager view = Find<UIManager> ();
		// The first primary mission lasts 90 s, shown as 00:01:30.
		Assert.Equal (("Glasgow", "Primary", "1/20", "00:01:30"), (view.SEASON.text, view.SERIES.text, view.LEVEL.text, view.LEVEL_TIME.text));
		// 150 cash and 6 gold in the data, with the 25% bonus.
		Assert.Equal (("187", "7", "25", "Carbine", "Carbine"), (view.CASH.text, view.GOLD.text, view.XP.text, view.GUN.text, view.GUN_IMG.sprite.name));
		// The first effect is the selected one, with a yellow selector and a spinning rounder; the
		// second stays white.
		Assert.Equal ((Color.yellow, Color.white), (view.AllEffects [0].Selector.GetComponent<Image> ().color, view.AllEffects [1].Selector.GetComponent<Image> ().color));
		Assert.True (view.AllEffects [0].Rounder.GetComponent<TweenRotation> ().enabled);
		Assert.Equal ("22h:00m:30s", view.DAILY_TIME.text);
		Wait (0.3f);
		// The objective is typed out over time: 0.3 s in, only 1 to 20 characters show, and the
		// full text shows a second later.
		Assert.InRange (view.OBJECTIVE.text.Length, 1, 20);
		Wait (1);
		Assert.Equal ("Eliminate 2 soldiers at the station", view.OBJECTIVE.text);
	}

	[Fact]
	public void BrowsingWrapsWithinTheUnlockedLevelsAndSwitchesSeries ()
	{
		UIManager view = Find<UIManager> ();
		// With LevelComp 4, browsing from level 1 goes to 2, then 3, then wraps back to 1. Going
		// back from 1 wraps to 3 and stores it as the current level.
		PlayerPrefs.SetInt ("GlasgowPrimary_LevelComp", 4);
		view.nextLevel ();
		view.nextLevel ();
		Assert.Equal ("3/20", view.LEVEL.text);
		view.nextLevel ();
		Assert.Equal ("1/20", view.LEVEL.text);
		view.prevLevel ();
		Assert.Equal ("3/20", view.LEVEL.text);
		Assert.Equal (3, PlayerPrefs.GetInt ("GlasgowPrimary_Level"));
		// Drawing Daily shows its five levels and stores the series as GPSeries; the secondary
		// button stays off at this primary progress.
		view.Draw ("Daily");
		Assert.Equal (("Daily", "1/5", "Daily"), (view.SERIES.text, view.LEVEL.text, PlayerPrefs.GetString ("GPSeries")));
		Assert.False (view.SecondaryMissionBtn.interactable);
		GameObject unlocked = Find<GameController> ().UnlockMission;
		// The first call shows the unlock notice; once it is hidden again, a second call leaves it
		// hidden.
		view.UnlockedMission ();
		Assert.True (unlocked.activeSelf);
		unlocked.SetActive (false);
		view.UnlockedMission ();
		Assert.False (unlocked.activeSelf);
	}

	[Fact]
	public void TheSecondarySeriesOpensAfterPrimaryLevelSix ()
	{
		// With LevelComp 7, the view opens on 6/20, the secondary button is active and no unlock
		// notice appears.
		PlayerPrefs.SetInt ("GlasgowPrimary_LevelComp", 7);
		SceneManager.LoadScene ("Main");
		Wait (0.1f);
		UIManager view = Find<UIManager> ();
		Assert.True (view.SecondaryMissionBtn.interactable);
		Assert.Equal ("6/20", view.LEVEL.text);
		view.UnlockedMission ();
		Assert.False (Find<GameController> ().UnlockMission.activeSelf);
	}

	[Fact]
	public void PlayStoresTheMissionAndLoadsIt ()
	{
		Find<UIManager> ().PlayGame ();
		// Play writes the chosen mission's time, target, soldier count and rewards to PlayerPrefs,
		// and the mission scene then loads.
		Assert.Equal ((90f, "Soldiers", 2, 187, 7, 25), (PlayerPrefs.GetFloat ("GPTime"), PlayerPrefs.GetString ("GPTarget"), PlayerPrefs.GetInt ("GPSoldiers"),
			PlayerPrefs.GetInt ("CashReward"), PlayerPrefs.GetInt ("GoldReward"), PlayerPrefs.GetInt ("XpReward")));
		Wait (0.1f);
		Assert.Equal ("GamePlayDesert 1", Application.loadedLevelName);
	}

	[Fact]
	public void ALockedLevelGivesThePopupInsteadOfTheMission ()
	{
		UIManager view = Find<UIManager> ();
		// Level 5 is beyond fresh progress, so it shows Locked and Play raises a popup instead,
		// storing no GPTime and staying in Main.
		view.DrawUI ("Glasgow", "Primary", 5);
		Assert.Equal ("Locked", view.LEVEL_STATUS.text);
		view.PlayGame ();
		Wait (0.1f);
		Assert.Equal ("Main", Application.loadedLevelName);
		Assert.False (PlayerPrefs.HasKey ("GPTime"));
		IM_GenericPopUp popup = Find<IM_GenericPopUp> ();
		Assert.Equal ("Locked", popup.Title.text);
		popup.ButtonPressed ();
		Assert.Null (Find<IM_GenericPopUp> ());
	}

	[Fact]
	public void EquipOpensTheGunStoreOnTheRecommendedGun ()
	{
		Find<UIManager> ().EquipAction ();
		Assert.True (Open ("GunStore"));
		GunStore store = Find<GunStore> ();
		// Equip opens the store on the gun the mission recommends, here the Carbine.
		Assert.Equal (("Carbine", "Assault"), (store.GunName.text, store.GunType.text));
	}

	[Fact]
	public void RemoveAdsIsSetOnlyWhenTheStorePays ()
	{
		UIManager view = Find<UIManager> ();
		// Without payment the key is never set and reads back as empty; a paid purchase stores
		// "true" and logs an analytics event.
		view.RemeveAds ();
		Assert.Equal ("", PlayerPrefs.GetString ("RemoveAds"));
		OpenIAB.PayForTests (true);
		view.RemeveAds ();
		Assert.Equal ("true", PlayerPrefs.GetString ("RemoveAds"));
		Assert.Contains ("Analytics event: remove_ads_Purchased", Output.ToString ());
	}
}
