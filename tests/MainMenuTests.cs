/*
 * Drives the main menu through ButtonClickActions the way a click would, either by calling
 * actionOfButton with a button name or by calling its press methods. It then checks the panels
 * that open, the PlayerPrefs, the audio state, and the texts that Shown finds by object name. Open
 * looks a panel up by name among the GameController's menus and tasks and reports whether it is
 * active in the hierarchy.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
	[Fact]
	public void SoundAndMusicStartOnAndFollowTheirSettings ()
	{
		ButtonClickActions menu = Find<ButtonClickActions> ();
		// Fresh PlayerPrefs start both settings as the string "True", with the music already
		// playing.
		Assert.Equal (("True", "True"), (PlayerPrefs.GetString ("Sounds"), PlayerPrefs.GetString ("Musics")));
		Assert.True (menu.Sounds.isOn && menu.Musics.isOn && menu.MusicSource.isPlaying);
		menu.setMusic (false);
		Assert.False (menu.Musics.isOn || menu.MusicSource.isPlaying);
		AudioSource clicks = menu.GetComponent<AudioSource> ();
		menu.setSound (false);
		menu.actionOfButton ("StorePage");
		// lastOneShot stays null while sound is off, so this click plays nothing; once sound is
		// back on, the same click plays ClickSound.
		Assert.Null (clicks.lastOneShot);
		menu.setSound (true);
		menu.actionOfButton ("StorePage");
		Assert.Same (menu.ClickSound, clicks.lastOneShot);
	}

	[Fact]
	public void PlayGoesIntoAMissionUntilOneIsWonThenToTheMissionList ()
	{
		// With no mission won yet, Play loads the first desert mission directly.
		Find<ButtonClickActions> ().PlayButtonPressed ();
		Wait (0.1f);
		Assert.Equal ("GamePlayDesert 1", Application.loadedLevelName);
		Find<GamePlayController> ().LevelCompleted ();
		// Ten seconds cover the end-of-mission sequence, after which Main is loaded again and Play
		// opens the mission list instead.
		Wait (10);
		Assert.Equal ("Main", Application.loadedLevelName);
		Find<ButtonClickActions> ().PlayButtonPressed ();
		Assert.True (Open ("MissionSelection"));
		Assert.False (Open ("MainMenu"));
	}

	[Fact]
	public void MenuButtonsOpenTheirPanels ()
	{
		ButtonClickActions menu = Find<ButtonClickActions> ();
		// Each button opens the panel paired with it; play_to_levels is the one whose panel has a
		// different name.
		foreach ((string button, string panel) in new[] { ("StorePage", "StorePage"), ("SkinPage", "SkinPage"), ("MissionSelection", "MissionSelection"),
			("play_to_levels", "SeasonSelection"), ("GunStore", "GunStore"), ("back_to_main", "MainMenu") })
		{
			menu.actionOfButton (button);
			Assert.True (Open (panel), button);
		}
		// The Tasks sub-panels replace each other, and settings replaces Tasks as a whole.
		menu.actionOfButton ("game_tasks");
		Assert.True (Open ("Tasks") && Open ("DailyTasks") && !Open ("MainMenu"));
		menu.actionOfButton ("achievements");
		Assert.True (Open ("GameAch") && !Open ("DailyTasks"));
		menu.actionOfButton ("daily_tasks");
		Assert.True (Open ("DailyTasks") && !Open ("GameAch"));
		menu.actionOfButton ("settings");
		Assert.True (Open ("Settings") && !Open ("Tasks"));
		Assert.Contains ("Analytics event: Settings", Output.ToString ());
		menu.actionOfButton ("back");
		Assert.True (Open ("Tasks") && !Open ("Settings"));
		Assert.Contains ("Analytics event: Exit", Output.ToString ());
		menu.MoreGamesPressed ();
		Assert.True (menu.MoreGames.activeSelf);
	}

	[Fact]
	public void FreeGrantsAddToTheShownTotals ()
	{
		ButtonClickActions menu = Find<ButtonClickActions> ();
		menu.actionOfButton ("cash");
		menu.actionOfButton ("cash");
		menu.actionOfButton ("gold");
		menu.actionOfButton ("xp");
		// Starting from zero, two cash grants make 100, one gold grant 100 and one xp grant 10, so
		// each grant adds 50, 100 and 10.
		Assert.Equal (("100", "100", "10"), (Shown ("CashText"), Shown ("GoldText"), Shown ("XPText")));
	}

	[Fact]
	public void AWatchedVideoPays100CashWhenItFinishes ()
	{
		Find<ButtonClickActions> ().actionOfButton ("PopUpBeforeVideo");
		IM_GenericPopUp popup = Find<IM_GenericPopUp> ();
		Assert.Equal (("Watch Video!", "Watch Now"), (popup.Title.text, popup.ButtonText.text));
		popup.ButtonPressed ();
		Assert.Null (Find<IM_GenericPopUp> ());
		// Cash is unchanged right after the button press; the 100 arrive once the video finishes a
		// moment later.
		Assert.Equal ("0", Shown ("CashText"));
		Wait (0.1f);
		Assert.Equal ("100", Shown ("CashText"));
	}

	[Fact]
	public void RateUsOpensTheStorePageAndLeaderboardAsksForSceneThree ()
	{
		ButtonClickActions menu = Find<ButtonClickActions> ();
		menu.actionOfButton ("rateus");
		Assert.Contains ("OpenURL: https://play.google.com/store/apps/details?id=" + Application.identifier, Output.ToString ());
		// Leaderboard logs a request for build index 3, but the loaded scene is still Main
		// afterwards.
		menu.actionOfButton ("leaderboard");
		Wait (0.1f);
		Assert.Contains ("build index 3", Output.ToString ());
		Assert.Equal ("Main", Application.loadedLevelName);
	}
}
