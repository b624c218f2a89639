// The start: does Unity's part for the game's scripts. It builds and loads the scenes, then reads
// typed lines until input ends:
//   <Component> <method> [argument]   clicks that public method on the active component of that type
//   wait <seconds>                    runs frames for that much game time
//   show                              prints the loaded scene, then each active Text as "name: text"
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main ()
	{
		Scenes.Start ();
		string line;
		while ((line = Console.ReadLine ()) != null)
		{
			string[] words = line.Split (' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			if (words [0] == "show")
			{
				Console.WriteLine ("scene: " + Application.loadedLevelName);
				foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text> ())
					Console.WriteLine (text.gameObject.name + ": " + text.text);
			}
			else if (words [0] == "wait" && words.Length > 1 && float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
				Engine.Wait (seconds);
			else
				Click (words);
		}
	}

	static void Click (string[] words)
	{
		Type type = typeof (UIManager).Assembly.GetType (words [0]);
		Component target = type == null ? null : UnityEngine.Object.FindObjectOfType (type) as Component;
		MethodInfo method = target == null || words.Length < 2 ? null
			: type.GetMethods ().FirstOrDefault (m => m.Name == words [1] && m.GetParameters ().Length == words.Length - 2);
		if (method == null)
		{
			Console.WriteLine ("No active " + words [0] + " with a method " + (words.Length > 1 ? words [1] : "") + " that takes " + (words.Length - 2) + " argument(s)");
			return;
		}
		try
		{
			method.Invoke (target, words.Length > 2 ? new[] { Convert.ChangeType (words [2], method.GetParameters () [0].ParameterType, CultureInfo.InvariantCulture) } : null);
		}
		catch (Exception e)
		{
			Console.WriteLine (e.InnerException ?? e);
		}
		Engine.EndFrame ();
	}
}
