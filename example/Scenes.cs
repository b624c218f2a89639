// The two scenes that the game's code loads, "Main" and "GamePlayDesert 1", laid out and wired as the
// Unity editor would: the real classes on their objects, their panels, texts, audio and prefabs.
// Blank sprites named after the guns of the game data stand in for the gun art.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside Engine.EndFrame while Refresh is held off, so objects made here get
/// Awake, OnEnable and Start only once the whole scene, wiring included, is in place.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Index i of UIManager.GunSprites holds the sprite named Guns[i].
	/// </summary>
	static readonly string[] Guns = { "Rifle", "Carbine", "Shotgun", "Sniper", "SMG" };

	/// <summary>Registers the scenes in build order and loads "Main".</summary>
	public static void Start ()
	{
		// Registration order is the build index, Main 0 and GamePlayDesert 1 next, as
		// Application.LoadLevel counts them.
		Engine.Register ("Main", MainScene);
		Engine.Register ("GamePlayDesert 1", GamePlayScene);
		// LoadScene only queues the name; EndFrame builds Main and runs its Awake and Start.
		SceneManager.LoadScene ("Main");
		Engine.EndFrame ();
	}

	static void MainScene ()
	{
		Canvas canvas = Add<Canvas> ("Canvas", null);
		Transform ui = canvas.transform;
		GameController gc = Add<GameController> ("GameController", ui);
		// Only MainMenu starts active; object names are the strings GameController.OpenMenu
		// compares, and the indices used below are 1 MissionSelection, 5 GunStore, 6 Settings and
		// 7 Tasks.
		gc.Menus = new[] { "MainMenu", "MissionSelection", "SeasonSelection", "StorePage", "SkinPage", "GunStore", "Settings", "Tasks" }
			.Select (menu => Obj (menu, gc.transform, menu == "MainMenu")).ToArray ();
		gc.Tasks = new[] { Obj ("DailyTasks", gc.Menus [7].transform), Obj ("GameAch", gc.Menus [7].transform, false) };
		// Set before Wire, which fills only empty fields.
		gc.popup = Prefab<IM_GenericPopUp> ("GenericPopUp").gameObject;
		gc.UnlockMission = Obj ("UnlockMission", gc.transform, false);
		// Adds the CashText, GoldText and XPText that GameController.Start writes to; the two
		// arrays are left as set.
		Wire (gc, gc.transform);

		ButtonClickActions menus = Add<ButtonClickActions> ("ButtonClickActions", ui);
		menus.gameObject.AddComponent<AudioSource> ();
		menus.MoreGames = Obj ("MoreGames", ui, false);
		menus.CanvasObj = canvas.gameObject;
		Wire (menus, gc.Menus [6].transform);

		UIManager missions = Add<UIManager> ("UIManager", ui);
		missions.gameObject.AddComponent<AudioSource> ();
		Transform panel = gc.Menus [1].transform;
		missions.LoadingObj = Prefab<IM_Loading> ("Loading").gameObject;
		missions.GunSprites = Guns.Select (gun => new Sprite { name = gun }).ToArray ();
		// Four series, each with a Selector and a Rounder object in the mission panel, such as
		// PrimarySelector and PrimaryRounder.
		missions.AllEffects = new[] { "Primary", "Secondary", "Daily", "Support" }
			.Select (series => new UIManager.MissionsEffects { name = series, Selector = Effect (series + "Selector", panel), Rounder = Effect (series + "Rounder", panel) }).ToArray ();
		Wire (missions, panel);

		Add<GameDataReader> ("GameDataReader", null);
		Wire (Add<GunStore> ("GunStore", ui), gc.Menus [5].transform);
		Add<UIEffects> ("UIEffects", ui);
		AdsManager ads = Add<AdsManager> ("AdsManager", null);
		ads.skus = new[] { "remove_ads" };
		ads.popUp = Prefab<PopUp> ("PopUp");
	}

	static void GamePlayScene ()
	{
		Canvas canvas = Add<Canvas> ("Canvas", null);
		Transform ui = canvas.transform;
		Add<GunSelectionScript> ("GunSelection", ui);
		Add<GunStoreController> ("GunStoreController", null);
		GamePlayController game = Add<GamePlayController> ("GamePlayController", ui);
		game.canvasmain = canvas;
		game.CanvasObj = canvas.gameObject;
		game.pauseMenu = Prefab<PauseMenu> ("PauseMenu").gameObject;
		game.LoadingObj = Prefab<IM_Loading> ("Loading").gameObject;
		// Inactive, so the two texts under it are inactive in hierarchy as well: FindObjectsOfType
		// and the show command skip them until it is activated.
		game.MissionStatusPopUp = Obj ("MissionStatusPopUp", ui, false);
		game.LevelStatusText = Add<Text> ("LevelStatusText", game.MissionStatusPopUp.transform);
		game.LevelStatusMsg = Add<Text> ("LevelStatusMsg", game.MissionStatusPopUp.transform);
		game.LevelStatusAudios = new[] { new AudioClip (), new AudioClip () };
		Wire (game, ui);
	}

	static GameObject Obj (string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject (name);
		go.transform.SetParent (parent, false);
		go.SetActive (active);
		return go;
	}

	static T Add<T> (string name, Transform parent) where T : Component, new()
	{
		return Obj (name, parent).AddComponent<T> ();
	}

	static GameObject Effect (string name, Transform parent)
	{
		GameObject go = Obj (name, parent);
		go.AddComponent<TweenRotation> ();
		go.AddComponent<Image> ();
		return go;
	}

	/// <summary>
	/// Wire runs first so the wired children belong to the tree that Engine.Prefab takes out of the
	/// scene; the prefab itself gets no Awake or Start and is never found, only its copies are.
	/// </summary>
	static T Prefab<T> (string name) where T : Component, new()
	{
		T prefab = Add<T> (name, null);
		Wire (prefab, prefab.transform);
		Engine.Prefab (prefab.gameObject);
		return prefab;
	}

	/// <summary>
	/// Fills each public GameObject, AudioClip and engine component field that is still empty with a
	/// new one of the field's name, under the parent.
	/// </summary>
	static void Wire (Component c, Transform parent)
	{
		// Arrays and MonoBehaviour-typed fields stay empty; a null Text field named Title, for
		// example, gets a new child object Title carrying a Text.
		foreach (FieldInfo f in c.GetType ().GetFields ().Where (f => f.GetValue (c) == null))
		{
			if (f.FieldType == typeof (GameObject))
				f.SetValue (c, Obj (f.Name, parent));
			else if (f.FieldType == typeof (AudioClip))
				f.SetValue (c, new AudioClip { name = f.Name });
			else if (typeof (Component).IsAssignableFrom (f.FieldType) && !typeof (MonoBehaviour).IsAssignableFrom (f.FieldType))
				f.SetValue (c, Obj (f.Name, parent).AddComponent (f.FieldType));
		}
	}
}
