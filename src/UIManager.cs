/*
 * Drives a level-selection screen from PlayerPrefs and from level data held by a GameDataReader.
 * Start fills in default progress keys, computes the daily-mission countdown, then selects the
 * highest unlocked level of the saved season and series. nextLevel, prevLevel and Draw each change
 * that selection and end in DrawUI. DrawUI finds the level by season name, series name and level
 * number, fills the labels, and copies the level's rewards, enemy counts, target and gun into
 * fields. PlayGame and EquipAction later read those fields, so they rely on DrawUI having run for
 * the level on screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	public GameDataReader GameData;
	/// <summary>
	/// Level number on display. The navigation methods keep it between 1 and the season-series
	/// _LevelComp value minus one.
	/// </summary>
	private int level = 1;

	[Space(10)]
	[Header("\t LEVEL SELECTION")]
	public Text SEASON;
	public Text SERIES;
	public Text LEVEL;
	public Text OBJECTIVE;
	public Text LEVEL_TIME;
	public Text GOLD;
	public Text CASH;
	public Text XP;
	public Text GUN;
	public Text LEVEL_STATUS;
	public Text DAILY_TIME;
	public Text CONTRACTS;
	public Image STATUS_BAR;

	[Space(20)]
	public Image GUN_IMG;

	[Space(20)]
	public Sprite[] GunSprites;
	public Sprite Locked;
	public Sprite Unlocked;

	/// <summary>
	/// Enemy counts for the displayed level, copied in by DrawUI and written to PlayerPrefs by
	/// PlayGame.
	/// </summary>
	public int Chiefs, Commandors, Rangers, Soldiers;
	public float GameTime;
	public string CurrentSeries;
	public string GunTypeNeed;
	public string maintarget;
	public string recommendedGun;
	public string CurrentSeason;

	[Space(20)]
	public GameObject EquipButton;

	public AudioClip click;
	public GameController GC;
	public GunStore GS;
	public GameObject LoadingObj, PrimaryUIObj, DailyUIObj, SupportUIObj;
	UIEffects Effects;

	/// <summary>
	/// Text typed so far by TypeMessage, rebuilt from empty for each message.
	/// </summary>
	private string message=string.Empty;

	[System.Serializable]
	public class  MissionsEffects
	{
		public string name;
		public GameObject Selector;
		public GameObject Rounder;
	}

	/// <summary>
	/// DrawUI matches these by name against the displayed series name, highlights the one that
	/// matches and resets the rest.
	/// </summary>
	public MissionsEffects[] AllEffects;
	public Button SecondaryMissionBtn;
	bool missionunlock;
	/// <summary>
	/// DrawUI sets cash, gold and xp (cash and gold after the 25% bonus), and PlayGame saves them
	/// as rewards. total_levels holds the level count of the displayed series.
	/// </summary>
	int cash, gold, xp, total_levels;
	public System.DateTime CurrentTime;
	public System.DateTime PreviousTime;
	DateTime OldDate;
	DateTime currentDate;
	System.TimeSpan Difference;
	public float dailyMissionRemainingTime;
	public float timer;

	void Start ()
	{
		if (PlayerPrefs.HasKey ("Mission2") == false)
		{
			PlayerPrefs.SetInt ("Mission2", 0);
		}

		if (PlayerPrefs.GetString ("remove_ads") == "Removed")
		{
			PlayerPrefs.SetString ("RemoveAds", "true");
		}
		GC = FindObjectOfType<GameController> ();
		GS = FindObjectOfType<GunStore> ();
		Effects = FindObjectOfType<UIEffects> ();

		// _LevelComp holds one more than the highest unlocked level, so the default of 2 unlocks
		// only level 1. DrawUI treats any level at or above this value as locked.
		if (PlayerPrefs.HasKey ("GlasgowPrimary_LevelComp") == false)
		{
			PlayerPrefs.SetInt ("GlasgowPrimary_LevelComp", 2);
		}

		if (PlayerPrefs.HasKey ("GlasgowPrimary_Level") == false)
		{
			PlayerPrefs.SetInt ("GlasgowPrimary_Level", 1);
		}

		if (PlayerPrefs.HasKey ("GPSeries") == false)
		{
			PlayerPrefs.SetString ("GPSeries", "Primary");
		}

		if (PlayerPrefs.HasKey ("GPSeason") == false)
		{
			PlayerPrefs.SetString ("GPSeason", "Glasgow");
		}

		if (PlayerPrefs.HasKey ("DailyMissionTime") == false)
		{
			PlayerPrefs.SetString ("DailyMissionTime", DateTime.Now.ToBinary ().ToString ());
		}

		if (PlayerPrefs.HasKey ("DailyMissionRemainingTime") == false)
		{
			PlayerPrefs.SetFloat ("DailyMissionRemainingTime", 24 * 3600);
		}


		// The secondary series button stays disabled until the Glasgow primary _LevelComp is at
		// least 7, meaning levels 1 to 6 are unlocked.
		if (PlayerPrefs.GetInt ("GlasgowPrimary_LevelComp") > 6)
		{
			PlayerPrefs.SetInt ("Mission2", 1);
		}
		else
		{
			SecondaryMissionBtn.interactable = false;
		}
		dailyMissionSetting ();
		// Starts on the highest unlocked level, so a _LevelComp of 5 selects level 4. GameData is
		// fetched before DrawUI because DrawUI reads it.
		level = PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp") - 1;
		PlayerPrefs.SetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_Level", level);
		GameData = FindObjectOfType<GameDataReader> ();
		DrawUI (PlayerPrefs.GetString ("GPSeason"), PlayerPrefs.GetString ("GPSeries"), level);
	}

	public void UnlockedMission ()
	{
		// The early return means the unlock notice is shown only once, because Mission2 stays 1
		// after this.
		if (PlayerPrefs.GetInt ("Mission2") == 1)
		{
			return;
		}
		PlayerPrefs.SetInt ("Mission2", 1);
		GC.UnlockMission.SetActive (true);
	}

	public void nextLevel ()
	{
		level += 1;
		// Wraps past the highest unlocked level back to 1, so browsing stays within unlocked
		// levels. With _LevelComp 4, level 3 steps to 4, which matches, and becomes 1.
		if (level == PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp"))
		{
			level = 1;
		}
		PlayerPrefs.SetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_Level", level);
		DrawUI (PlayerPrefs.GetString ("GPSeason"), PlayerPrefs.GetString ("GPSeries"), level);
	}

	public void RemeveAds ()
	{
		if (AdsManager.Instance)
		{
			// The handler is added just before the purchase and removes itself on the first
			// success callback.
			AdsManager.Instance.OnPurchaseSucceedCallBack += AdsManager_Instance_OnPurchaseSucceedCallBack;
			AdsManager.Instance.PurchaseProduct ("remove_ads");
		}
	}

	void AdsManager_Instance_OnPurchaseSucceedCallBack (string sku)
	{
		if (sku == "remove_ads")
		{
			PlayerPrefs.SetString ("RemoveAds", "true");
			AdsManager.Instance.SetEvent (sku + "_Purchased");
		}
		// This unsubscribes whatever sku arrived, so a success for another product also ends this
		// listener.
		AdsManager.Instance.OnPurchaseSucceedCallBack -= AdsManager_Instance_OnPurchaseSucceedCallBack;
	}

	public void prevLevel ()
	{
		level -= 1;
		// Going below level 1 wraps to the highest unlocked level, so with _LevelComp 4, stepping
		// back from 1 lands on 3.
		if (level < 1)
		{
			level = PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp") - 1;
		}
		PlayerPrefs.SetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_Level", level);
		DrawUI (PlayerPrefs.GetString ("GPSeason"), PlayerPrefs.GetString ("GPSeries"), level);
	}

	public void Draw (string series)
	{
		PlayerPrefs.SetString ("GPSeries", series);
		// A series opened for the first time in this season gets _LevelComp 2, so its level 1 is
		// unlocked and selected.
		if (PlayerPrefs.HasKey (PlayerPrefs.GetString ("GPSeason") + series + "_LevelComp") == false)
		{
			PlayerPrefs.SetInt (PlayerPrefs.GetString ("GPSeason") + series + "_LevelComp", 2);
		}
		level = PlayerPrefs.GetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_LevelComp") - 1;
		PlayerPrefs.SetInt (PlayerPrefs.GetString ("GPSeason") + PlayerPrefs.GetString ("GPSeries") + "_Level", level);

		print ("Season : " + PlayerPrefs.GetString ("GPSeason"));
		print ("Series : " + series);
		print ("Level : " + level);
		DrawUI (PlayerPrefs.GetString ("GPSeason"), series, level);
	}

	public void PlayGame ()
	{
		if (PlayerPrefs.GetString ("Sounds").Equals ("True"))
		{
			GetComponent<AudioSource> ().PlayOneShot (click);
		}

		// The lock check reads the label text that DrawUI sets, not the stored progress.
		if (LEVEL_STATUS.text.Equals ("Locked"))
		{
			GC = FindObjectOfType<GameController> ();
			GameObject Pop = Instantiate (GC.popup);
			Pop.GetComponent<IM_GenericPopUp> ().setPopUp ("Locked", "Can't go way!", "OK", "ok");
			Pop.gameObject.transform.SetParent (GC.gameObject.transform, false);
		}
		else
		{
			// Passes the displayed level's settings on through PlayerPrefs keys before the loading
			// screen is created.
			PlayerPrefs.SetInt ("GPChiefs", Chiefs);
			PlayerPrefs.SetInt ("GPCommandors", Commandors);
			PlayerPrefs.SetInt ("GPRangers", Rangers);
			PlayerPrefs.SetInt ("GPSoldiers", Soldiers);
			PlayerPrefs.SetString ("GPTarget", maintarget);
			PlayerPrefs.SetFloat ("GPTime", GameTime);
			PlayerPrefs.SetInt ("CashReward", cash);
			PlayerPrefs.SetInt ("GoldReward", gold);
			PlayerPrefs.SetInt ("XpReward", xp);

			if (AdsManager.Instance)
			{
				AdsManager.Instance.OnReplayButton ();
				AdsManager.Instance.HideBanner ();
			}
            GameObject startLoadingScreen = Instantiate(LoadingObj);

			// Both series pass the same scene name. Any other series name skips the levelName
			// call.
			if (PlayerPrefs.GetString ("GPSeries") == "Primary")
			{
				startLoadingScreen.GetComponent<IM_Loading>().levelName("GamePlayDesert 1");
			}
			else if (PlayerPrefs.GetString ("GPSeries") == "Secondary")
			{
				startLoadingScreen.GetComponent<IM_Loading>().levelName("GamePlayDesert 1");
			}
			// Passing false to SetParent keeps the instance's local layout rather than its world
			// position.
			startLoadingScreen.gameObject.transform.SetParent (GC.gameObject.transform, false);
			// Adds the seconds spent on this screen to a running total kept under Timer.
			PlayerPrefs.SetFloat ("Timer", PlayerPrefs.GetFloat ("Timer") + Time.timeSinceLevelLoad);

		}
	}

	public void EquipAction ()
	{
		GC.OpenMenu ("GunStore");
		// Uses the gun type and recommended gun stored by the last DrawUI call.
		GS.getDataForGun (GunTypeNeed, recommendedGun);
	}

	void dailyMissionSetting ()
	{
		currentDate = System.DateTime.Now;
		// DailyMissionTime holds a DateTime saved with ToBinary as a string and is read back the
		// same way. Start creates it when it is missing.
		DateTime oldDate = DateTime.FromBinary (Convert.ToInt64 (PlayerPrefs.GetString ("DailyMissionTime")));
		Difference = currentDate.Subtract (oldDate);
		// Remaining time is the stored countdown minus the seconds since the stored time. For
		// example, a stored 86400 with 3600 seconds elapsed gives 82800, shown as 23h:00m:00s.
		dailyMissionRemainingTime = PlayerPrefs.GetFloat ("DailyMissionRemainingTime") - Convert.ToSingle (Difference.TotalSeconds);
		// Once the countdown passes zero, the label shows zero and the stored countdown is reset
		// to a full 24 hours.
		if (dailyMissionRemainingTime < 0)
		{
			dailyMissionRemainingTime = 0;
			PlayerPrefs.SetFloat ("DailyMissionRemainingTime", 24 * 3600);
		}
		TimeSpan _time = TimeSpan.FromSeconds (dailyMissionRemainingTime);
		DAILY_TIME.text = string.Format ("{0:D2}h:{1:D2}m:{2:D2}s", _time.Hours, _time.Minutes, _time.Seconds);
	}

	void OnApplicationQuit ()
	{
	}

	void OnApplicationPause (bool pause)
	{
	}

	void Update ()
	{
	}

	IEnumerator TypeMessage(string msg)
	{

        // Waits 0.2 seconds, clears the label, then adds one character every 0.01 seconds.
        yield return new WaitForSeconds(0.2f);
        message = string.Empty;
		OBJECTIVE.text = string.Empty;
		foreach(char x in msg.ToCharArray())
		{
			message = message + x;
			OBJECTIVE.text = message;    
			yield return new WaitForSeconds(0.01f); 
        }

	}

	public void DrawUI (string seasonName, string seriesName, int levelNumber)
	{
		// Searches by season name, then series name, then level number. If any of them has no
		// match, no field or label changes.
		for (int s = 0; s < GameData.AllSeason.Count; s++)
		{
			if (GameData.AllSeason [s].Name.Equals (seasonName))
			{
				for (int se = 0; se < GameData.AllSeason [s].listOfSeries.Count; se++)
				{
					if (GameData.AllSeason [s].listOfSeries [se].Name.Equals (seriesName))
					{

						for (int lcn = 0; lcn < GameData.AllSeason [s].listOfSeries [se].listOfLevels.Count; lcn++)
						{
							if (GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].levelNo == levelNumber)
							{

								// Shows the level's position within the series, so level 3 of 10
								// reads 3/10.
								LEVEL.text = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].levelNo.ToString () + "/" + GameData.AllSeason [s].listOfSeries [se].listOfLevels.Count.ToString ();

                                // Stopping running coroutines first keeps an earlier objective
                                // from still typing into the same label when the level changes
                                // quickly.
                                StopAllCoroutines();
                                StartCoroutine (TypeMessage(GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].Objective.ToString()));
								total_levels = GameData.AllSeason [s].listOfSeries [se].listOfLevels.Count;
								if (seriesName == "Primary")
								{
									PrimaryUIObj.SetActive (true);
								}
								// minutes holds whole minutes (shown modulo 60), hours is minutes/60 and seconds
								// holds the leftover seconds. Example: LevelTime 150 gives minutes 2, hours 0,
								// seconds 30, shown as "00:02:30".
								int minutes = Mathf.FloorToInt (GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].LevelTime / 60);
								int hours = Mathf.FloorToInt (minutes / 60f);
								int seconds = Mathf.FloorToInt (GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].LevelTime - (minutes * 60));
								LEVEL_TIME.text = string.Format ("{00:00}:{01:00}:{02:00}", hours, minutes % 60, seconds);
								GameTime = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].LevelTime;
								cash = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].CashReward;
								gold = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].GoldReward;

								// Adds a 25% bonus rounded down, so a CashReward of 150 becomes
								// 150 + 37 = 187.
								cash = cash + Mathf.FloorToInt (cash * 0.25f);
								gold = gold + Mathf.FloorToInt (gold * 0.25f);

								GOLD.text = gold.ToString ();
								CASH.text = cash.ToString ();                                

								XP.text = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].Xp.ToString ();
								xp = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].Xp;
								GUN.text = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].Gun;
								recommendedGun = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].Gun;

								// If no sprite's name equals the level's gun, the image keeps its
								// previous sprite and recommendedGun keeps the level's gun string.
								for (int i = 0; i < GunSprites.Length; i++)
								{
									if (GunSprites [i].name == GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].Gun)
									{
										GUN_IMG.sprite = GunSprites [i];
										recommendedGun =GunSprites [i].name;
									}
								}

                                //                              ADD/REMOVE MISSION EFFECTS
								for (int i = 0; i < AllEffects.Length; i++)
								{
									if (AllEffects [i].name == GameData.AllSeason [s].listOfSeries [se].Name)
									{
										AllEffects [i].Rounder.GetComponent<TweenRotation> ().enabled = true;
										AllEffects [i].Selector.GetComponent<TweenRotation> ().enabled = true;
										AllEffects [i].Selector.GetComponent<Image> ().color = Color.yellow;
										AllEffects [i].Rounder.GetComponent<Image> ().color = Color.red;
									}
									else
									{
										AllEffects [i].Rounder.GetComponent<TweenRotation> ().enabled = false;
										AllEffects [i].Selector.GetComponent<TweenRotation> ().enabled = false;
										AllEffects [i].Selector.GetComponent<Image> ().color = Color.white;
										AllEffects [i].Rounder.GetComponent<Image> ().color = Color.white;
									}
								}

								Commandors = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].Commandors;
								Soldiers = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].Soldiers;
								Chiefs = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].Chiefs;
								Rangers = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].Rangers;

								maintarget = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].MainTarget;
								GunTypeNeed = GameData.AllSeason [s].listOfSeries [se].listOfLevels [lcn].GunType;

								SEASON.text = seasonName;
								SERIES.text = seriesName;
								CurrentSeason = seasonName;
								CurrentSeries = seriesName;
								// Marks levels at or above _LevelComp as locked, which PlayGame
								// checks before loading.
								if (levelNumber >= PlayerPrefs.GetInt (seasonName + seriesName + "_LevelComp"))
								{
									LEVEL_STATUS.text = "Locked";
									LEVEL_STATUS.color = Color.red;
								}
							}
						}
					}
				}
			}
		}
	}

}
