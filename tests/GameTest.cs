// Each test starts the program as the start does, from fresh PlayerPrefs, and acts as a player would,
// by the calls that a click makes. The engine stand-in is static, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public abstract class GameTest
{
	protected readonly StringWriter Output = new StringWriter ();

	protected GameTest ()
	{
		Engine.Reset ();
		PlayerPrefs.DeleteAll ();
		OnePF.OpenIAB.PayForTests (false);
		// A new run: the AdsManager of the last test is gone with its process.
		typeof (AdsManager).GetField ("ObjCreated", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, false);
		Console.SetOut (Output);
		Scenes.Start ();
	}

	protected static T Find<T> () where T : Object { return Object.FindObjectOfType<T> (); }

	protected static void Wait (float seconds) { Engine.Wait (seconds); }

	protected static string Shown (string name) { return Object.FindObjectsOfType<Text> ().FirstOrDefault (t => t.gameObject.name == name)?.text; }

	protected static bool Open (string panel)
	{
		GameController gc = Find<GameController> ();
		return gc.Menus.Concat (gc.Tasks).First (m => m.name == panel).activeInHierarchy;
	}

	/// <summary>Plays the level that the mission list shows and chooses the gun.</summary>
	protected static GamePlayController StartMission ()
	{
		Find<UIManager> ().PlayGame ();
		Wait (0.1f);
		Find<GunSelectionScript> ().GunSelected ();
		return Find<GamePlayController> ();
	}
}
