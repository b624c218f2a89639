/*
 * Runs one mission scene: Awake reads the mission's level, target count and time limit from
 * PlayerPrefs, and Update counts the timer down once the gun selection event has called GameStart.
 * Score and bonus build up through addScoreBonus and addBonus and are stored in PlayerPrefs. The
 * mission ends through PlayerDead or the timer dropping below one second, which both run
 * OnGameOver, or through LevelCompleted, which runs OnGameUp. Each coroutine shows an animated
 * status pop-up with a typed message and then loads the "Main" scene through showLoadingBar.
 * Pausing sets isPause, and Update does nothing while it is true.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

using UnityEngine.AI;



public class GamePlayController : MonoBehaviour
{
    /// <summary>
    /// Zero-based: Awake takes the stored level number minus one, so a stored 3 gives 2. It is
    /// forced to 0 when no positive time is stored, and OnGameUp picks its message from it.
    /// </summary>
    public int level;
    public bool LoadThisLevel;
    public int size;
    public AudioClip click;
    public GameObject pauseMenu;
    public NavMeshAgent agent;
    public int chiefs;
    public int rangers;
    public int commandors;
    public int soldiers;
    /// <summary>
    /// Remaining seconds, read from "GPTime" in Awake and lowered by Update each frame while the
    /// game runs.
    /// </summary>
    public float time;
    public AudioSource Musics;
    public GameObject PopObj;
    public GameObject ObjectivePanel;
    /// <summary>
    /// Stays false until GameStart runs from the gun selection event, and is cleared again on
    /// death, time-up and completion.
    /// </summary>
    private bool isGameStarted = false;
    public Text GameTimerTxt;
    public int total_target;

    private string msgMissionComplete = "well done soldier...\n this is not the end. It is not even the beginning of the end.\n Go Go Go...";
    private string msgMissionComplete2 = "Well done Soldier...\n let's move on to the next mission!";

    private string msgMissionFailed = "You have failed to complete the mission \n be sharp next time";

    private bool isLoading;
    public GameObject LoadingObj;
    public GameObject ControllerObj;
    public Text hitText;

    public Text targetText;
    public Text scoreTxt;
    /// <summary>
    /// This is static, so its value is shared by all instances; Awake clears it for each mission.
    /// Update stops the timer while it is true.
    /// </summary>
    public static bool isOver = false;
    public Image blacky;
    /// <summary>
    /// Holds "replay" or "main". The paused branch of showLoadingBar reads it, so
    /// pauseButtonsAction sets it before calling there.
    /// </summary>
    private string action;
    private int targetKilled = 0;
    private bool isTimeUp = false;

    public Text progressTxt;
    private int targetKilledShotgun = 0;

    public Text GrenateText;
    public GameObject GrenateButton;

    public GameObject MissionStatusPopUp;
    public Text LevelStatusText;
    public Text LevelStatusMsg;
    /// <summary>
    /// These two sources are added in Awake. The typewriter one plays only typing clicks, so its
    /// isPlaying check reflects typing alone.
    /// </summary>
    AudioSource LevelAudio;
    AudioSource LevelStatusTypeWrite;
    public AudioClip[] LevelStatusAudios;
    public AudioClip LevelSound;
    public AudioClip typeWriteAudio;

    public GunSelectionScript ref_GunSelectionScript;
	public Canvas canvasmain;
    /// <summary>
    /// Running totals that start at 0 each scene and change only in addScoreBonus.
    /// </summary>
    int myScore;
    int myBonus;


    /// <summary>
    /// Start invokes this 5 seconds after the scene begins and every 3 seconds after that. The
    /// Instance check skips the call when no AdsManager exists.
    /// </summary>
    private void HideBanner()
    {
        if (AdsManager.Instance)
            AdsManager.Instance.HideBanner();
    }

    public void UpdatePressText(int value)
    {
        // For example, 3 shows "3 Enemies left".
        progressTxt.text = value + " Enemies left";
    }
    public void PlayerDead()
    {
        // Clearing the flag stops Update from counting, so the time-up check cannot start a second
        // OnGameOver.
        isGameStarted = false;
        StartCoroutine(OnGameOver());
    }
  
    private void Start(){
        // Start runs after Awake and hands this scene's canvas to the AdsManager.
        FindObjectOfType<AdsManager>().canvas = canvasmain;
        InvokeRepeating("HideBanner", 5f, 3f);
        PlayerPrefs.SetString("FirstSessionCompleted", "true");
    }

	private void Awake()
    {
        LevelAudio = gameObject.AddComponent<AudioSource>();
        LevelStatusTypeWrite = gameObject.AddComponent<AudioSource>();
        
        // Music plays only when the stored "Musics" value is exactly "True"; any other value stops
        // it.
        if (PlayerPrefs.GetString("Musics").Equals("True"))
        {
            Musics.Play();
        }
        else
            Musics.Stop();

        // Awake runs before OnEnable, so this lookup is done before OnEnable subscribes to the
        // event.
        if (ref_GunSelectionScript == null)
            ref_GunSelectionScript = FindObjectOfType<GunSelectionScript>();
        blacky.CrossFadeAlpha(0f, 0.01f, true);
        isPause = false;
        // The hit text starts invisible and appears only when getHitPoint fades it in.
        hitText.CrossFadeAlpha(0f, 1f, true);
        level = PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level")-1;
       
        total_target = PlayerPrefs.GetInt("GP" + PlayerPrefs.GetString("GPTarget"));
        // Resets the stored bonus so each mission's bonus starts at zero.
        PlayerPrefs.SetInt("LevelBonus", 0);
        if (AdsManager.Instance)
            AdsManager.Instance.HideBanner();
        // Hud sets the time scale to 0 when pausing, and that global setting carries across scene
        // loads.
        Time.timeScale = 1f;
        isOver = false;
        time = PlayerPrefs.GetFloat("GPTime");
        // Example: a stored time of 0 gives level 0 and a 90 second limit.
        if (time <= 0)
        {
            level = 0;
            time = 90; 
        }
        UpdateGrenateText();
    }
   
    void OnEnable()
    {
        // GameStart is the only place isGameStarted becomes true. OnDisable removes this handler
        // again.
        ref_GunSelectionScript.GunSelectionClicked += GameStart;
    }

    void OnDisable()
    {
        ref_GunSelectionScript.GunSelectionClicked -= GameStart;
    }

    void GameStart()
    {
        isGameStarted = true;
    }

    public void UpdateGrenateText()
    {
        // The button shows only while the count is above zero; a count of 2 reads "2 Grenade".
        if (GunStoreController.Instance.GetGrenadeCount() > 0)
        {
            GrenateButton.SetActive(true);
            GrenateText.text = GunStoreController.Instance.GetGrenadeCount() + " Grenade";
        }
        else
            GrenateButton.SetActive(false);
    }

    private void Update()
    {
        // This check comes first, so neither the timer nor the time-up check runs while paused.
        if (isPause)
            return;
        if (isGameStarted && !isOver)
        {
            time -= Time.deltaTime;

            // Example: time = 125.4 gives m = 2, h = 0 and s = 5, shown as "00:2:05". The minutes
            // are not wrapped at 60.
            var m = Mathf.FloorToInt(time / 60f);
            var h = Mathf.FloorToInt(m / 60f);
            var s = Mathf.FloorToInt(time - (m * 60));

            GameTimerTxt.text = string.Format("{00:00}:{01:0}:{02:00}", h, m, s);
            // The threshold is one second, so the mission ends once the display would read
            // 00:0:00.
            if (time < 1)
            {
                time = 0;
                isGameStarted = false;
                StartCoroutine(OnGameOver());
            }
        }
    }

    public void addBonus(int value)
    {
        // addScoreBonus later overwrites this key with myBonus, and that total does not include
        // amounts added here.
        PlayerPrefs.SetInt("LevelBonus", PlayerPrefs.GetInt("LevelBonus") + value);
    }

    public void getHitPoint(string name)
    {
        hitText.text = name + " Shot";
        // Fades the hit text in, and FadeOutHitText fades it out two seconds later. Rapid hits each
        // start their own fade-out.
        hitText.CrossFadeAlpha(1f, 0.2f, true);
        StartCoroutine(FadeOutHitText());
    }

    IEnumerator FadeOutHitText()
    {
        yield return new WaitForSeconds(2f);
        hitText.CrossFadeAlpha(0f, 0.2f, true);
    }

    public void getHitScore(int score)
    {
        // Only the display changes; myScore stays the same, and the next addScoreBonus replaces
        // the text.
        scoreTxt.text = score.ToString();
    }

   

    public void addScoreBonus(int score, int bonus)
    {
        myScore += score;
        myBonus += bonus;
        scoreTxt.text = myScore.ToString();
        // The running score and bonus are stored for reading after the scene changes.
        PlayerPrefs.SetInt("PlayerGameScore", myScore);
        PlayerPrefs.SetInt("LevelBonus", myBonus);
    }

    public IEnumerator OnGameOver()
    {
        // The stored GameStatus is the outcome left behind when the "Main" scene loads.
        PlayerPrefs.SetString("GameStatus", "GameOver");
        isOver = true;
        Musics.Stop();
        Musics.volume = 1;
        // Index 1 is played for failure and index 0 in OnGameUp, so the array needs at least two
        // clips.
        Musics.PlayOneShot(LevelStatusAudios[1]);
        LevelStatusText.gameObject.SetActive(false);
        LevelStatusMsg.gameObject.SetActive(false);
        // The sequence runs as follows: a 1 second wait, the pop-up slides to the centre, another
        // 1 second, the title shrinks from double size, the message is typed, a 2 second wait,
        // then the scene loads.
        yield return new WaitForSeconds(1f);
        LevelAudio.PlayOneShot(LevelSound);
        MissionStatusPopUp.SetActive(true);
        LeanTween.move(MissionStatusPopUp.GetComponent<RectTransform>() , Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutBack);
        yield return new WaitForSeconds(1f);
        LevelAudio.PlayOneShot(LevelSound);
        LevelStatusText.transform.localScale = Vector3.one*2;
        LevelStatusText.gameObject.SetActive(true);
        LevelStatusText.text = "Game Over";
        LeanTween.scale(LevelStatusText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        LevelStatusMsg.gameObject.SetActive(true);
        // Letters are added 0.02 seconds apart to whatever the message text already holds. A click
        // plays only when the previous one has finished.
        foreach (char letter in msgMissionFailed.ToCharArray())
        {
            LevelStatusMsg.text += letter;
            if (!LevelStatusTypeWrite.isPlaying)
                LevelStatusTypeWrite.PlayOneShot(typeWriteAudio);
            yield return new WaitForSeconds(0.02f);
        }
        yield return new WaitForSeconds(2f);
        showLoadingBar("gameover");
    }

  
    public void LevelCompleted()
    {
        // The first completion sets "Level_Completed" to "true", and any later one sets
        // "Level2_Completed".
        if (!PlayerPrefs.HasKey("Level_Completed") || PlayerPrefs.GetString("Level_Completed").Equals("NotSet"))
        {
            PlayerPrefs.SetString("Level_Completed", "true");
        }
        else if (PlayerPrefs.GetString("Level_Completed").Equals("true"))
        {
            PlayerPrefs.SetString("Level2_Completed", "true");
        }
        // The rate-us pop-up appears 2.3 seconds later through Delay, while OnGameUp runs at the
        // same time.
        Invoke("Delay", 2.3f);
        print("its here");
        StartCoroutine(OnGameUp());
    }

    void Delay()
    {
        AdsManager.Instance.ShowRateUsPopUp();
    }
    private IEnumerator OnGameUp()
    {
        isOver = true;
        PlayerPrefs.SetString("GameStatus", "GameUp");
        isGameStarted = false;
        LevelStatusText.gameObject.SetActive(false);
        LevelStatusMsg.gameObject.SetActive(false);
        Musics.Stop();
        Musics.volume = 1;
        Musics.PlayOneShot(LevelStatusAudios[0]);
        yield return new WaitForSeconds(1f);
        LevelAudio.PlayOneShot(LevelSound);
        MissionStatusPopUp.SetActive(true);
        LeanTween.move(MissionStatusPopUp.GetComponent<RectTransform>(), Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutBack);
        yield return new  WaitForSeconds(1f);
        LevelAudio.PlayOneShot(LevelSound);
        LevelStatusText.transform.localScale = Vector3.one * 2;
        LevelStatusText.gameObject.SetActive(true);
        LevelStatusText.text = "Mission Complete";
        LeanTween.scale(LevelStatusText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);

        LevelStatusMsg.gameObject.SetActive(true);
        string msg = string.Empty;
        // Level 0 gets the longer opening message, and every other level gets the short one.
        if (level == 0)
            msg = msgMissionComplete;
        else
            msg = msgMissionComplete2;
            foreach (char letter in msg.ToCharArray())
        {
            LevelStatusMsg.text += letter;
            if (!LevelStatusTypeWrite.isPlaying)
                LevelStatusTypeWrite.PlayOneShot(typeWriteAudio);
            yield return new WaitForSeconds(0.02f);
        }
        yield return new WaitForSeconds(2f);
        // The progress counter "_LevelComp" rises by one only when it is exactly one ahead of
        // "_Level". For example, _Level 3 with _LevelComp 4 becomes 5, while a _LevelComp of 6
        // stays as it is. The caps are 5 for Daily, 10 for Support and 20 for Primary and
        // Secondary. At or above its cap, Daily and Support reset the counter to 2, and Primary
        // and Secondary leave it unchanged.
        if (PlayerPrefs.GetString("GPSeries") == "Daily")
        {
            // Stores when this Daily mission was finished, as a DateTime binary value, together
            // with a full day of 86400 seconds remaining.
            PlayerPrefs.SetString("DailyMissionTime", DateTime.Now.ToBinary().ToString());
            PlayerPrefs.SetFloat("DailyMissionRemainingTime", 86400);
            if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") < 5)
            {
                if ((PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") - PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level")) == 1)
                    PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") + 1);
            }
            else
                PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", 2);
        }
        else if (PlayerPrefs.GetString("GPSeries") == "Support")
        {
            GameConstants.setGameContracts();
            if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") < 10)
            {
                if ((PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") - PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level")) == 1)
                    PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") + 1);
            }
            else
                PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", 2);
        }
        else if (PlayerPrefs.GetString("GPSeries") == "Primary" || PlayerPrefs.GetString("GPSeries") == "Secondary")
        {
            if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") < 20)
            {
                if ((PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") - PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level")) == 1)
                    PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") + 1);
            }
        }

        yield return new WaitForSeconds(2f);

            showLoadingBar("gameup");
    }

   
    public void showLoadingBar(string gameStatus)
    {
        // The paused branch creates a loading object under CanvasObj and tells IM_Loading which
        // scene to load. The current scene is used for replay and "Main" for the main menu.
        if (gameStatus.Equals("paused"))
        {
            GameObject o = Instantiate(LoadingObj);
            o.name = "Loading...";
            if (action.Equals("replay"))
            {
                // Each exit adds this scene's play time to the accumulated "Timer" value.
                PlayerPrefs.SetFloat("Timer", PlayerPrefs.GetFloat("Timer") + Time.timeSinceLevelLoad);
                o.GetComponent<IM_Loading>().levelName(Application.loadedLevelName);
            }
            else if (action.Equals("main"))
            {
                PlayerPrefs.SetFloat("Timer", PlayerPrefs.GetFloat("Timer") + Time.timeSinceLevelLoad);
                o.GetComponent<IM_Loading>().levelName("Main");
                PlayerPrefs.SetString("GameStatus", "NONE");
            }
            o.gameObject.transform.SetParent(CanvasObj.transform, false);
        }
        else if (gameStatus.Equals("gameover") || gameStatus.Equals("gameup"))
        {
            if (AdsManager.Instance)
                AdsManager.Instance.OnGameComplete();
            action = gameStatus;
            PlayerPrefs.SetFloat("Timer", PlayerPrefs.GetFloat("Timer") + Time.timeSinceLevelLoad);
            SceneManager.LoadScene("Main");
        }
    }

    public void pauseButtonsAction(string type)
    {

        if (PlayerPrefs.GetString("Sounds").Equals("True"))
            GetComponent<AudioSource>().PlayOneShot(click);

        // Types other than "replay" and "main" only play the click.
        if (type.Equals("replay"))
        {
            action = type;
            showLoadingBar("paused");

        }
        else if (type.Equals("main"))
        {
            action = type;
            showLoadingBar("paused");
        }
    }



    /// <summary>
    /// Hud sets this to true, and only setPauseStatus clears it during the scene. setPauseStatus
    /// does not restore the time scale that Hud set to 0.
    /// </summary>
    public bool isPause;
    public GameObject CanvasObj;
    public void setPauseStatus(bool status)
    {
        isPause = status;
    }

    public bool getPauseStatus()
    {
        return isPause;
    }


    public void Hud(string name)
    {
        // Only "pause" is handled. The menu is parented to CanvasObj and game time is frozen
        // through the time scale.
        if (name.Equals("pause"))
        {
            if (PlayerPrefs.GetString("Sounds").Equals("True"))
                GetComponent<AudioSource>().PlayOneShot(click);
            isPause = true;
            GameObject o = Instantiate(pauseMenu);
            Time.timeScale = 0f;
            o.transform.SetParent(CanvasObj.transform, false);
            o.name = "PauseMenu";
        }
    }

}
