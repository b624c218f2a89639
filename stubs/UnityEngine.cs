// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.Analytics and
// UnityEngine.AI): only the members that the game's scripts call. Engine is the stand-in's own part:
// the start registers the scenes it builds there and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }
		public static bool operator == (Object a, Object b) { return a ? ReferenceEquals (a, b) : !b; }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return ReferenceEquals (this, o); }
		public override int GetHashCode () { return base.GetHashCode (); }
		internal Object Copy () { return (Object)MemberwiseClone (); }

		/// <summary>
		/// The copy keeps each object's scale and active flag but starts at local position zero,
		/// unlike Unity, which copies the whole transform.
		/// </summary>
		public static T Instantiate<T> (T original) where T : Object { return Engine.Instantiate (original); }
		/// <summary>
		/// Position and rotation are ignored here; Unity places the copy there.
		/// </summary>
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Instantiate (original); }
		/// <summary>
		/// Destroys at once and takes only a GameObject: passing a component throws an invalid
		/// cast, where Unity removes just that component, and Unity destroys later in the frame.
		/// </summary>
		public static void Destroy (Object o) { Engine.Destroy ((GameObject)o); }
		public static void DontDestroyOnLoad (Object o) { ((o as Component)?.gameObject ?? (GameObject)o).transform.root.gameObject.kept = true; }
		public static T FindObjectOfType<T> () where T : Object { return FindObjectsOfType<T> ().FirstOrDefault (); }
		public static Object FindObjectOfType (Type type) { return Engine.Find (type).FirstOrDefault (); }
		public static T[] FindObjectsOfType<T> () where T : Object { return Engine.Find (typeof (T)).Cast<T> ().ToArray (); }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool active = true, kept, live = true;

		public GameObject (string name = "GameObject")
		{
			this.name = name;
			// Every object gets a RectTransform here, where Unity gives a plain Transform to
			// objects outside UI.
			Attach (new RectTransform ());
			Engine.objects.Add (this);
		}

		public Transform transform { get { return (Transform)components [0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && live && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive (bool value) { active = value; Engine.Refresh (Engine.Tree (this).SelectMany (g => g.components)); }
		public T AddComponent<T> () where T : Component, new() { return (T)AddComponent (typeof (T)); }
		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }

		public Component AddComponent (Type type)
		{
			Component c = Attach ((Component)Activator.CreateInstance (type));
			Engine.Refresh (new[] { c });
			return c;
		}

		internal Component Attach (Component c)
		{
			c.gameObject = this;
			components.Add (c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, on;

		/// <summary>
		/// Only a yielded WaitForSeconds delays the routine here; any other value, a nested
		/// IEnumerator included, resumes it on the next frame, where Unity runs the nested one to
		/// its end. Nothing is returned, where Unity returns a Coroutine.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) { Engine.Start (new Engine.Routine { owner = this, it = routine }); }
		public void StopAllCoroutines () { Engine.routines.RemoveAll (r => r.owner == (object)this && r.it != null); }
		public void Invoke (string method, float time) { InvokeRepeating (method, time, 0); }
		public void InvokeRepeating (string method, float time, float repeatRate) { Engine.routines.Add (new Engine.Routine { owner = this, method = method, at = Engine.time + time, repeat = repeatRate, frame = Engine.frame }); }
		public static void print (object message) { Debug.Log (message); }
	}

	public class Transform : Component
	{
		public Transform parent;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localScale = Vector3.one, localPosition;
		public Transform root { get { return parent == null ? this : parent.root; } }

		/// <summary>
		/// worldPositionStays is ignored: local position and scale never change, where Unity
		/// adjusts them when it is true.
		/// </summary>
		public void SetParent (Transform p, bool worldPositionStays)
		{
			parent?.children.Remove (this);
			parent = p;
			p?.children.Add (this);
		}
	}

	public class RectTransform : Transform { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Runs the scenes, frames, coroutines and Invoke calls as the Unity player does.
	/// </summary>
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator it;
			public string method;
			public double at;
			public float repeat;
			public int frame;
		}

		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Routine> routines = new List<Routine> ();
		static List<Action> later = new List<Action> ();
		static List<(string name, Action build)> scenes = new List<(string, Action)> ();
		internal static double time;
		internal static int frame;
		internal static string pending, loaded;
		static bool building;

		/// <summary>Adds a scene to the build, in build index order.</summary>
		public static void Register (string scene, Action build) { scenes.Add ((scene, build)); }

		/// <summary>Takes an object built in a scene out of it, as a prefab asset that Instantiate copies.</summary>
		public static void Prefab (GameObject go)
		{
			foreach (GameObject g in Tree (go))
			{
				g.live = false;
				objects.Remove (g);
			}
		}

		/// <summary>Runs an action on a later frame, as an SDK reports back.</summary>
		public static void Later (Action action) { later.Add (action); }

		/// <summary>Runs frames of 0.02 s for that much time.</summary>
		public static void Wait (float seconds)
		{
			for (int i = 0; i < Math.Round (seconds / 0.02); i++)
				Frame (0.02f);
		}

		public static void Frame (float dt)
		{
			frame++;
			Time.deltaTime = dt * Time.timeScale;
			Time.timeSinceLevelLoad += Time.deltaTime;
			time += Time.deltaTime;
			List<Action> due = later;
			later = new List<Action> ();
			due.ForEach (a => a ());
			StartAll ();
			foreach (MonoBehaviour b in Alive ())
				if (IsAlive (b))
					Call (b, "Update");
			foreach (Routine r in routines.ToArray ())
				if (r.at <= time && r.frame < frame && routines.Contains (r) && (r.it == null || IsAlive (r.owner)))
					Step (r);
			EndFrame ();
		}

		/// <summary>Ends the frame: a scene asked for by SceneManager.LoadScene takes its place now.</summary>
		public static void EndFrame ()
		{
			string scene = pending;
			pending = null;
			Action build = scenes.Find (s => s.name == scene).build;
			if (build == null)
			{
				if (scene != null)
					Debug.Log ("Scene '" + scene + "' couldn't be loaded: it is not part of this build");
				return;
			}
			foreach (GameObject go in objects.ToList ())
				if (!go.transform.root.gameObject.kept)
					Destroy (go);
			loaded = scene;
			Time.timeSinceLevelLoad = 0;
			int first = objects.Count;
			building = true;
			build ();
			building = false;
			Refresh (objects.Skip (first).SelectMany (g => g.components).ToList ());
			StartAll ();
		}

		/// <summary>Ends the run: every object goes, kept ones too, and time starts over.</summary>
		public static void Reset ()
		{
			objects.ToList ().ForEach (Destroy);
			routines.Clear ();
			later.Clear ();
			scenes.Clear ();
			pending = null;
			time = 0;
			Time.timeScale = 1;
		}

		internal static void LoadLevel (int index)
		{
			if (index < scenes.Count)
				pending = scenes [index].name;
			else
				Debug.Log ("Scene with build index " + index + " couldn't be loaded: it is not part of this build");
		}

		internal static IEnumerable<GameObject> Tree (GameObject go)
		{
			return new[] { go }.Concat (go.transform.children.ToList ().SelectMany (c => Tree (c.gameObject)));
		}

		internal static IEnumerable<Component> Find (Type type)
		{
			return objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components).Where (type.IsInstanceOfType);
		}

		static List<MonoBehaviour> Alive () { return Find (typeof (MonoBehaviour)).Cast<MonoBehaviour> ().Where (IsAlive).ToList (); }

		static bool IsAlive (MonoBehaviour b) { return b.gameObject.activeInHierarchy && b.enabled && !b.destroyed; }

		static void StartAll ()
		{
			foreach (MonoBehaviour b in Alive ())
				if (!b.started && IsAlive (b))
				{
					b.started = true;
					Call (b, "Start");
				}
		}

		/// <summary>Awake and OnEnable for what has come alive, OnDisable for what has gone.</summary>
		internal static void Refresh (IEnumerable<Component> parts)
		{
			if (building)
				return;
			foreach (MonoBehaviour b in parts.OfType<MonoBehaviour> ().Where (b => b.gameObject.live).ToList ())
			{
				if (IsAlive (b) && !b.on)
				{
					if (!b.awoken)
					{
						b.awoken = true;
						Call (b, "Awake");
					}
					if (b.destroyed)
						continue;
					b.on = true;
					Call (b, "OnEnable");
				}
				else if (!IsAlive (b) && b.on)
				{
					b.on = false;
					Call (b, "OnDisable");
					routines.RemoveAll (r => r.owner == (object)b && r.it != null);
				}
			}
		}

		internal static void Destroy (GameObject go)
		{
			if (go.destroyed)
				return;
			go.active = false;
			Refresh (Tree (go).SelectMany (g => g.components));
			foreach (GameObject g in Tree (go))
			{
				g.destroyed = true;
				g.components.ForEach (c => c.destroyed = true);
				objects.Remove (g);
			}
			routines.RemoveAll (r => r.owner.destroyed);
			go.transform.SetParent (null, false);
		}

		internal static T Instantiate<T> (T original) where T : Object
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject src = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = Copy (src, null, map);
			copy.name = src.name + "(Clone)";
			// References inside the copy point at the copy, as in Unity.
			foreach (Component c in map.Values.OfType<Component> ().Where (c => !(c is Transform)))
				for (Type t = c.GetType (); t != typeof (Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue (c) is Object v && map.TryGetValue (v, out Object n))
							f.SetValue (c, n);
			Refresh (map.Values.OfType<Component> ());
			return (T)map [original];
		}

		static GameObject Copy (GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject (src.name) { active = src.active };
			go.transform.localScale = src.transform.localScale;
			map [src] = go;
			map [src.transform] = go.transform;
			foreach (Component c in src.components.Skip (1))
			{
				Component n = (Component)c.Copy ();
				if (n is MonoBehaviour b)
					b.awoken = b.started = b.on = false;
				map [c] = go.Attach (n);
			}
			go.transform.SetParent (parent, false);
			foreach (Transform child in src.transform.children)
				Copy (child.gameObject, go.transform, map);
			return go;
		}

		internal static void Start (Routine r)
		{
			routines.Add (r);
			Step (r);
		}

		static void Step (Routine r)
		{
			r.frame = frame;
			if (r.method != null)
			{
				if (r.repeat > 0)
					r.at += r.repeat;
				else
					routines.Remove (r);
				Call (r.owner, r.method);
				return;
			}
			bool more = false;
			try
			{
				more = r.it.MoveNext ();
			}
			catch (Exception e)
			{
				Debug.Log (e);
			}
			if (more)
				r.at = time + ((r.it.Current as WaitForSeconds)?.seconds ?? 0);
			else
				routines.Remove (r);
		}

		// As in Unity, an exception in a script is logged and the frame goes on.
		static void Call (MonoBehaviour b, string method)
		{
			MethodInfo m = b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try
			{
				m?.Invoke (b, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log (e.InnerException);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime, timeSinceLevelLoad, timeScale = 1f;
	}

	/// <summary>
	/// Kept for the run, and in the file that the setting PLAYERPREFS_FILE names, when it names one.
	/// </summary>
	public static class PlayerPrefs
	{
		static string file = Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE");
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> All
		{
			get
			{
				if (prefs == null)
					prefs = file == null || !File.Exists (file) ? new Dictionary<string, object> () : File.ReadAllLines (file).Select (l => l.Split ('\t', 3))
						.ToDictionary (p => p [0], p => Convert.ChangeType (p [2], Type.GetType ("System." + p [1]), CultureInfo.InvariantCulture));
				return prefs;
			}
		}

		static void Set (string key, object value)
		{
			All [key] = value;
			if (file != null)
				File.WriteAllLines (file, prefs.Select (p => p.Key + "\t" + p.Value.GetType ().Name + "\t" + Convert.ToString (p.Value, CultureInfo.InvariantCulture)));
		}

		static T Get<T> (string key, T defaultValue) { return All.TryGetValue (key, out object v) && v is T t ? t : defaultValue; }

		public static string GetString (string key, string defaultValue = "") { return Get (key, defaultValue); }
		public static int GetInt (string key, int defaultValue = 0) { return Get (key, defaultValue); }
		public static float GetFloat (string key, float defaultValue = 0) { return Get (key, defaultValue); }
		public static void SetString (string key, string value) { Set (key, value); }
		public static void SetInt (string key, int value) { Set (key, value); }
		public static void SetFloat (string key, float value) { Set (key, value); }
		public static bool HasKey (string key) { return All.ContainsKey (key); }

		public static void DeleteAll ()
		{
			All.Clear ();
			if (file != null)
				File.Delete (file);
		}
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class Application
	{
		/// <summary>
		/// A fixed value here; Unity takes it from the player settings.
		/// </summary>
		public static string identifier = "com.example.shooter";
		public static string loadedLevelName { get { return Engine.loaded; } }
		/// <summary>
		/// Only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL (string url) { Debug.Log ("OpenURL: " + url); }
		public static void LoadLevel (int index) { Engine.LoadLevel (index); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Reads the files under Resources/ that the game ships beside its assembly.</summary>
	public static class Resources
	{
		/// <summary>
		/// Any T other than TextAsset gives null here, and every matching file is read as text;
		/// Unity loads the asset as its own type.
		/// </summary>
		public static T Load<T> (string path) where T : Object
		{
			string file = Directory.GetFiles (Path.Combine (AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault ();
			return file == null ? null : new TextAsset { name = path, text = File.ReadAllText (file) } as T;
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 operator * (Vector3 v, float f) { return new Vector3 (v.x * f, v.y * f, v.z * f); }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion (); } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color (1, 0, 0, 1); } }
		public static Color yellow { get { return new Color (1, 1, 0, 1); } }
		public static Color white { get { return new Color (1, 1, 1, 1); } }
	}

	public static class Mathf
	{
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
	}

	public static class Random
	{
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) { return random.Next (min, max); }
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying;
		/// <summary>The clip that PlayOneShot played last.</summary>
		public AudioClip lastOneShot;
		/// <summary>
		/// Play only sets the flag and no sound plays, so isPlaying stays true until Stop, where
		/// Unity clears it when the clip ends.
		/// </summary>
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip) { lastOneShot = clip; }
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header) { }
	}

	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute (float height) { }
	}

	public class HideInInspectorAttribute : Attribute { }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		/// <summary>
		/// Does nothing; Unity fades the graphic's alpha over the duration.
		/// </summary>
		public void CrossFadeAlpha (float alpha, float duration, bool ignoreTimeScale) { }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}

	public class Toggle : Behaviour
	{
		public bool isOn;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene (string sceneName) { Engine.pending = sceneName; }
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>
		/// Both overloads only log; Unity sends the event to its analytics service.
		/// </summary>
		public static void CustomEvent (string customEventName) { Debug.Log ("Analytics event: " + customEventName); }

		public static void CustomEvent (string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log ("Analytics event: " + customEventName + " " + string.Join (", ", eventData.Select (p => p.Key + "=" + p.Value)));
		}
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour { }
}
