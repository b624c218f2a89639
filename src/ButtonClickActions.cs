/*
 * Handles menu button clicks and the sound and music switches for a Unity scene, storing each
 * on/off choice in PlayerPrefs as the string "True" or "False". Awake fills in any missing
 * preference with "True", finds a UIManager if none is assigned, and then applies the stored state
 * to MusicSource and both toggles. Each click handler plays a click sound when sounds are on, then
 * hands off to UIManager or to a GameController that Start finds. Actions that use GameController
 * therefore need Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

public class ButtonClickActions : MonoBehaviour {

	public GameController GC;


    public Toggle Sounds;
    public Toggle Musics;
    public AudioSource MusicSource;
    public AudioClip ClickSound;
    public UIManager ref_UIManager;


    public GameObject MoreGames;
    public GameObject CanvasObj;

    // Use this for initialization
    void Awake() {
       
        // Defaults are written before musicSetting and soundSetting read them, so a first launch
        // starts with both music and sounds on.
        if (!PlayerPrefs.HasKey("Sounds"))
        {
            PlayerPrefs.SetString("Sounds", "True");
        }


        if (!PlayerPrefs.HasKey("Musics"))
        {
            PlayerPrefs.SetString("Musics", "True");
        }

        
        // Only UIManager is looked up here; MusicSource, Musics and Sounds are used right after
        // without a lookup, so they must already be assigned.
        if(ref_UIManager==null)
        {
            ref_UIManager = FindObjectOfType<UIManager>();
        }




        musicSetting();
        soundSetting();
    }

    void Start() {
        GC = FindObjectOfType<GameController>();
    }



    public void MoreGamesPressed()
    {
        MoreGames.SetActive(true);
    }

	public void Test(){
		
	}


	public void PlayButtonPressed (){
        // The first press, or any press while Level_Completed is still "NotSet", starts the game
        // directly and stores "NotSet". Once any other value is stored, the button opens mission
        // selection instead, without the click sound.
        if (!PlayerPrefs.HasKey("Level_Completed") || PlayerPrefs.GetString("Level_Completed").Equals("NotSet"))
        {
            this.click();
            ref_UIManager.PlayGame();
            PlayerPrefs.SetString("Level_Completed", "NotSet");
        }
        else
        {
            actionOfButton("MissionSelection");
        }

    }

    public void PlaGame()
    {
        this.click();
        ref_UIManager.PlayGame();
    }




    void Update () {


	}

    /// <summary>
    /// The match is exact: setSound stores bool.ToString output ("True"/"False"), so ClickSound
    /// plays through this object's AudioSource only for a stored "True".
    /// </summary>
    public void click()
    {
        if (PlayerPrefs.GetString("Sounds").Equals("True"))
        {

            GetComponent<AudioSource>().PlayOneShot(ClickSound);
        }
    }


    void musicSetting()
    {
        if (PlayerPrefs.GetString("Musics").Equals("True"))
        {

            MusicSource.Play();
            Musics.isOn = true;
        }
        else
        {
            MusicSource.Stop();
            Musics.isOn = false;
        }
    }

    /// <summary>
    /// This only mirrors the saved value onto the toggle; sound effects are checked on each click
    /// in click.
    /// </summary>
    void soundSetting()
    {
       if (PlayerPrefs.GetString("Sounds").Equals("True"))
        {
            Sounds.isOn = true;
        }
        else
        {
            Sounds.isOn = false;
        }
    }




    /// <summary>
    /// Unlike setMusic, nothing is applied at once; the next click reads the new value.
    /// </summary>
    public void setSound(bool s)
    {
        PlayerPrefs.SetString("Sounds", s.ToString());
        print("Sound is " + s.ToString());
    }

    public void setMusic(bool m)
    {

        PlayerPrefs.SetString("Musics", m.ToString());
        musicSetting();
        print("Music is " + m.ToString());

    }


	/// <summary>
	/// Maps a button's string key to GameController menus, tasks or rewards; an unknown key does
	/// nothing. Most cases play the click sound first, but MissionSelection, cash, gold, xp and
	/// energy do not.
	/// </summary>
	public void actionOfButton (string btn_type){

		switch (btn_type) {
        case "StorePage":
        {
            this.click();
            GC.OpenMenu("StorePage");
            break;
        }
        case "SkinPage":
        {
            this.click();
            GC.OpenMenu("SkinPage");
            break;
        }

        case "MissionSelection":
        {
            GC.OpenMenu("MissionSelection");
            break;
        }

        case "play_to_levels":
        {
            this.click();
            GC.OpenMenu("SeasonSelection");
            break;
        }

        case "game_tasks":
        {
            this.click();
            GC.OpenMenu("Tasks");
            GC.OpenTask("DailyTasks");

            break;
        }

        case "achievements":
        {
            this.click();
            GC.OpenTask("GameAch");

            break;
        }

        case "leaderboard":
        {
            this.click();

            Application.LoadLevel(3);

            break;
        }

        case "daily_tasks":
        {
            this.click();
            GC.OpenTask("DailyTasks");

            break;
        }

        case "back_to_main":
        {
            this.click();
            GC.OpenMenu("MainMenu");
            break;
        }

        case "GunStore":
        {
            this.click();
            GC.OpenMenu("GunStore");
            break;
        }

        case "settings":
        {

            GC.OpenMenu("Settings");

                    // The ads manager is told only when its singleton instance exists; the click
                    // sound plays afterwards either way.
                    if (AdsManager.Instance)
                    {
                        AdsManager.Instance.OnSettings();
                        AdsManager.Instance.SetEvent("Settings");
 
                    }

                    this.click();

            break;
        }
        case "cash":
        {
            GC.UpdateCash(50);
            break;
        }
        case "gold":
        {
            GC.UpdateGold(100);
            break;
        }
        case "xp":
        {
            GC.UpdateXP(10);
            break;
        }
        case "energy":
        {
                    break;
        }

        case "back":
        {
            this.click();
            GC.Back();


                    if (AdsManager.Instance)
                    {
                        AdsManager.Instance.SetEvent("Exit");
                    }

            break;
        }

        case "PopUpBeforeVideo":
        {
            this.click();

            
            // Copies GC.popup, names it, fills in its text and action key, and parents it under
            // the GameController object with worldPositionStays false, so it keeps its local
            // layout.
            GameObject popup_obj = Instantiate(GC.popup);
            popup_obj.name = "WatchVideo";
            popup_obj.GetComponent<IM_GenericPopUp>().setPopUp("Watch Video!", "Watch Video and get reward of 100 Cash", "Watch Now", "RewardedVideo");
            popup_obj.gameObject.transform.SetParent(GC.gameObject.transform, false);

                   
            break;
        }

        case "rateus":
        {
            this.click();
                    // Builds the store page address from this app's own identifier.
                    Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
            break;

        }
		}
	}
}
