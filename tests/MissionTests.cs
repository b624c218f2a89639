/*
 * Plays missions in the GamePlayDesert 1 scene through GamePlayController. It checks the clock,
 * the HUD, the end screens, and what a win writes back to PlayerPrefs. Most tests begin with
 * StartMission, which goes through the mission list and the gun choice; the countdown does not run
 * until GunSelected. The end sequences run on the engine clock, so each Wait is sized to land
 * before or after a given step, such as the game-over text or the return to Main.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MissionTests : GameTest
{
	/// <summary>
	/// The message shown on both game-over paths, time-up and death.
	/// </summary>
	const string Failed = "You have failed to complete the mission \n be sharp next time";

	[Fact]
	public void AMissionReadsTheStoredMissionAndWaitsForTheGunChoice ()
	{
		Find<UIManager> ().PlayGame ();
		Wait (0.1f);
		GamePlayController game = Find<GamePlayController> ();
		// The values come from what PlayGame stored: 90 s, 2 soldiers and level index 0.
		Assert.Equal ((90f, 2, 0), (game.time, game.total_target, game.level));
		Wait (2);
		// Until a gun is chosen, the clock stays at 90 s.
		Assert.Equal (90f, game.time);
		Find<GunSelectionScript> ().GunSelected ();
		Wait (1);
		Assert.InRange (game.time, 88.9f, 89.1f);
	}

	[Fact]
	public void AMissionWithNoStoredTimeIsTheFirstLevelOfNinetySeconds ()
	{
		// Loading the scene directly with no GPTime stored gives 90 s and level 0, even though the
		// primary level is set to 5.
		PlayerPrefs.SetInt ("GlasgowPrimary_Level", 5);
		SceneManager.LoadScene ("GamePlayDesert 1");
		Wait (0.1f);
		GamePlayController game = Find<GamePlayController> ();
		Assert.Equal ((90f, 0), (game.time, game.level));
	}

	[Fact]
	public void TimeUpEndsTheMissionWithGameOver ()
	{
		StartMission ();
		Wait (2.5f);
		// After 2.5 s, 87.5 s are left, which shows as 00:1:27.
		Assert.Equal ("00:1:27", Shown ("GameTimerTxt"));
		// Another 90.5 s runs past the end of the clock, so the game-over text and GameStatus
		// appear, and Main loads within 3 more seconds.
		Wait (90.5f);
		Assert.Equal (("Game Over", Failed), (Shown ("LevelStatusText"), Shown ("LevelStatusMsg")));
		Assert.Equal ("GameOver", PlayerPrefs.GetString ("GameStatus"));
		Wait (3);
		Assert.Equal ("Main", Application.loadedLevelName);
	}

	[Fact]
	public void DeathEndsTheMissionWithGameOver ()
	{
		StartMission ().PlayerDead ();
		// After a death, the game-over screen is up by 4 s and Main by 6 s.
		Wait (4);
		Assert.Equal (("Game Over", Failed), (Shown ("LevelStatusText"), Shown ("LevelStatusMsg")));
		Wait (2);
		Assert.Equal ("Main", Application.loadedLevelName);
	}

	[Fact]
	public void ASecondMissionOfTheRunCountsDownToo ()
	{
		StartMission ().PlayerDead ();
		Wait (6);
		// A mission started after returning from a lost one also counts down below 90 s.
		GamePlayController game = StartMission ();
		Wait (1);
		Assert.True (game.time < 90);
	}

	[Fact]
	public void TheHudShowsProgressHitsScoreAndGrenades ()
	{
		PlayerPrefs.SetInt ("Grenades", 2);
		GamePlayController game = StartMission ();
		Assert.Equal ("2 Grenade", game.GrenateText.text);
		Assert.True (game.GrenateButton.activeSelf);
		game.addBonus (5);
		Assert.Equal (5, PlayerPrefs.GetInt ("LevelBonus"));
		game.UpdatePressText (3);
		game.getHitPoint ("Head");
		// Bonuses of 10 and 15 make a score of 25, both shown and stored as PlayerGameScore.
		game.addScoreBonus (10, 5);
		game.addScoreBonus (15, 5);
		Assert.Equal (("3 Enemies left", "Head Shot", "25", 25, 10), (game.progressTxt.text, game.hitText.text, game.scoreTxt.text, PlayerPrefs.GetInt ("PlayerGameScore"), PlayerPrefs.GetInt ("LevelBonus")));
		// The shown score becomes 40, not 65, so getHitScore sets the text rather than adding to
		// it.
		game.getHitScore (40);
		Assert.Equal ("40", game.scoreTxt.text);
		PlayerPrefs.SetInt ("Grenades", 0);
		// With zero grenades stored, refreshing the text hides the grenade button.
		game.UpdateGrenateText ();
		Assert.False (game.GrenateButton.activeSelf);
	}

	[Fact]
	public void AWonMissionAdvancesTheSeriesAndPaysItsRewardsOnce ()
	{
		StartMission ().LevelCompleted ();
		Assert.Equal ("true", PlayerPrefs.GetString ("Level_Completed"));
		// After a win, the Rate Us popup appears between 2.2 s and 2.4 s, the Mission Complete
		// screen by 5.4 s, and Main by 10.4 s.
		Wait (2.2f);
		Assert.Null (Find<PopUp> ());
		Wait (0.2f);
		Assert.Equal ("Rate Us", Find<PopUp> ().Heading.text);
		Wait (3);
		Assert.Equal ("Mission Complete", Shown ("LevelStatusText"));
		Assert.StartsWith ("well done soldier...", Shown ("LevelStatusMsg"));
		Wait (5);
		Assert.Equal ("Main", Application.loadedLevelName);
		// The win raises GlasgowPrimary_LevelComp to 3 and pays the 187 cash, 7 gold and 25 XP
		// that PlayGame stored.
		Assert.Equal (3, PlayerPrefs.GetInt ("GlasgowPrimary_LevelComp"));
		Assert.Equal (("187", "7", "25"), (Shown ("CashText"), Shown ("GoldText"), Shown ("XPText")));
		// Reloading Main shows the same cash, so the reward is not paid a second time.
		SceneManager.LoadScene ("Main");
		Wait (0.1f);
		Assert.Equal ("187", Shown ("CashText"));
	}

	/// <summary>Wins the mission at that level of the series and returns its LevelComp after.</summary>
	static int Win (string series, int level, int levelComp)
	{
		// Sets the series, the current level and the progress, then loads the mission scene
		// directly so that it reads them.
		PlayerPrefs.SetString ("GPSeries", series);
		PlayerPrefs.SetInt ("Glasgow" + series + "_Level", level);
		PlayerPrefs.SetInt ("Glasgow" + series + "_LevelComp", levelComp);
		SceneManager.LoadScene ("GamePlayDesert 1");
		Wait (0.1f);
		Find<GamePlayController> ().LevelCompleted ();
		// Nine seconds cover the end sequence and the return to Main, after which the new
		// LevelComp is read.
		Wait (9);
		return PlayerPrefs.GetInt ("Glasgow" + series + "_LevelComp");
	}

	[Fact]
	public void EachSeriesAdvancesByItsOwnRule ()
	{
		// Winning primary level 2 with LevelComp 3 gives 4, but winning the earlier level 1 leaves
		// 3 and sets Level2_Completed instead.
		Assert.Equal (4, Win ("Primary", 2, 3));
		Assert.Equal (3, Win ("Primary", 1, 3));
		Assert.Equal ("true", PlayerPrefs.GetString ("Level2_Completed"));
		// Secondary stays at 21 after its last level, 20.
		Assert.Equal (21, Win ("Secondary", 20, 21));
		PlayerPrefs.SetString ("DailyMissionTime", "0");
		// Daily advances from 4 to 5 and restamps DailyMissionTime; after level 5 it restarts at
		// 2.
		Assert.Equal (5, Win ("Daily", 3, 4));
		Assert.NotEqual ("0", PlayerPrefs.GetString ("DailyMissionTime"));
		Assert.Equal (2, Win ("Daily", 5, 6));
		// Support advances from 5 to 6 and restarts at 2 after level 10; the two support wins
		// leave Contracts at 2.
		Assert.Equal (6, Win ("Support", 4, 5));
		Assert.Equal (2, Win ("Support", 10, 11));
		Assert.Equal (2, PlayerPrefs.GetInt ("Contracts"));
	}

	[Fact]
	public void PauseStopsTheTimerUntilResumeAndItsButtonsLeave ()
	{
		GamePlayController game = StartMission ();
		Wait (1);
		// Pause sets Time.timeScale to 0 and the clock stops; Resume removes the PauseMenu and the
		// clock runs again.
		game.Hud ("pause");
		float time = game.time;
		Wait (2);
		Assert.Equal ((time, 0f), (game.time, Time.timeScale));
		Find<PauseMenu> ().Resume ();
		Assert.Null (Find<PauseMenu> ());
		Wait (1);
		Assert.True (game.time < time);
		game.Hud ("pause");
		// Replay reloads the mission as a new controller with a full 90 s; MainMenu returns to
		// Main, where the objective text is filled again.
		Find<PauseMenu> ().Replay ();
		Wait (0.1f);
		GamePlayController replay = Find<GamePlayController> ();
		Assert.NotSame (game, replay);
		Assert.Equal (90f, replay.time);
		replay.Hud ("pause");
		Find<PauseMenu> ().MainMenu ();
		Wait (1);
		Assert.Equal ("Main", Application.loadedLevelName);
		Assert.NotEqual ("", Find<UIManager> ().OBJECTIVE.text);
	}
}
