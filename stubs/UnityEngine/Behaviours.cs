// Stand-in for the Unity engine (UnityEngine): behaviours, messages, coroutines, time and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
				{
					return;
				}
				enabledValue = value;
				if (this is MonoBehaviour mb && awakeDone && !host.isAsset && host.activeInHierarchy)
				{
					Messages.Send(mb, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool startDone;

		// Runs the routine at once up to its first yield; the loop resumes it.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (gone || host.isAsset || !host.activeInHierarchy)
			{
				EngineLoop.Log.Add("Error: Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, routine = routine };
			EngineLoop.coroutines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, false);
			if (m is null)
			{
				EngineLoop.Log.Add("Error: Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineLoop.coroutines)
			{
				if (ReferenceEquals(c.owner, this))
				{
					c.done = true;
				}
			}
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal Coroutine waitFor;
		internal double resumeAt;
		internal int steppedFrame = -1;

		internal bool Ready
		{
			get
			{
				if (done || steppedFrame == EngineLoop.frameCount)
				{
					return false;
				}
				return waitFor != null ? waitFor.done : resumeAt <= EngineLoop.time + 1e-5;
			}
		}

		internal void Step()
		{
			steppedFrame = EngineLoop.frameCount;
			waitFor = null;
			resumeAt = 0;
			try
			{
				if (!routine.MoveNext())
				{
					done = true;
					return;
				}
			}
			catch (Exception e)
			{
				EngineLoop.LogException(e);
				done = true;
				return;
			}
			object yielded = routine.Current;
			// Every value other than WaitForSeconds, Coroutine or IEnumerator, null included,
			// resumes in the next frame's pass after Update. In Unity, instructions such as
			// WaitForFixedUpdate or WaitForEndOfFrame resume at their own points in the frame.
			if (yielded is WaitForSeconds w)
			{
				resumeAt = EngineLoop.time + w.seconds;
			}
			else if (yielded is Coroutine c)
			{
				waitFor = c;
			}
			else if (yielded is IEnumerator nested)
			{
				waitFor = owner.StartCoroutine(nested);
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// What one OnGUI call drew: Kind is "Button", "Label", "Box" or "TextArea".
	public sealed class GuiElement
	{
		public string Kind;
		public Rect Rect;
		public string Text;
	}

	// Unity's messages, found by name on the script's class or its bases (private ones too); the most derived one is called.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArgument)
		{
			if (cache.TryGetValue((type, name, withArgument), out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo[] named = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
				if (named.Length > 0)
				{
					found = named.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0))
						?? named.FirstOrDefault(m => m.GetParameters().Length == 0);
					break;
				}
			}
			cache[(type, name, withArgument)] = found;
			return found;
		}

		// Calls the message when the script has it; a returned IEnumerator runs as a coroutine; exceptions are logged as Unity does.
		internal static void Send(MonoBehaviour target, string name, object argument = null)
		{
			MethodInfo m = Find(target.GetType(), name, argument != null);
			if (m is null)
			{
				return;
			}
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && !ps[0].ParameterType.IsInstanceOfType(argument))
			{
				return;
			}
			try
			{
				object result = m.Invoke(target, ps.Length == 0 ? null : new[] { argument });
				if (result is IEnumerator routine)
				{
					target.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				EngineLoop.LogException(e.InnerException ?? e);
			}
		}
	}

	// The frame loop that the host and the tests drive (Unity's own player loop here).
	public static class EngineLoop
	{
		public const float FrameTime = 0.02f;

		internal static List<GameObject> sceneObjects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Object> assets = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static bool buildingAsset;
		// While a scene is built, its objects wait to be woken until all of them are there, as in Unity.
		internal static List<Component> sceneWakes;
		static bool inFrame;
		static bool loading;

		internal static double time;
		internal static double realtime;
		internal static double levelLoadTime;
		static double fixedElapsed;
		internal static float deltaTime = FrameTime;
		internal static float timeScale = 1f;
		internal static float fixedDeltaTime = 0.02f;
		internal static bool inFixedUpdate;
		internal static int frameCount;

		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<int, string> sceneNames = new Dictionary<int, string>();
		static Dictionary<string, int> sceneIndexes = new Dictionary<string, int>();
		internal static string loadedLevelName = "";
		internal static int loadedLevel = -1;
		static bool levelPending;
		static string pendingName;
		static int pendingIndex;

		static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static Vector2? pendingClick;
		internal static Vector2? click;
		internal static bool mouseDown;
		internal static Vector3 mousePosition;
		static List<Touch> pendingTouches = new List<Touch>();
		internal static Touch[] touches = new Touch[0];

		internal static List<GuiElement> drawing = new List<GuiElement>();
		static List<GuiElement> drawn = drawing;

		internal static System.Random random = new System.Random();
		internal static int targetFrameRate = -1;
		static bool quitRequested;

		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool QuitRequested { get { return quitRequested; } }
		public static List<string> OpenedUrls { get; } = new List<string>();
		public static List<string> Screenshots { get; } = new List<string>();
		public static List<string> Log { get; } = new List<string>();

		// What the last OnGUI pass drew.
		public static IList<GuiElement> Drawn { get { return drawn; } }

		// Everything back to the start: no objects, no assets, no scenes, time 0, PlayerPrefs read again, and Random, as on
		// each start of Unity, on a new sequence.
		public static void Reset()
		{
			foreach (GameObject g in sceneObjects.ToArray())
			{
				MarkDestroyed(g);
			}
			foreach (Object o in assets)
			{
				if (o is GameObject g)
				{
					foreach (GameObject part in g.Subtree())
					{
						MarkDestroyed(part);
					}
				}
				o.gone = true;
			}
			sceneObjects.Clear();
			behaviours.Clear();
			assets.Clear();
			coroutines.Clear();
			destroys.Clear();
			Physics.contacts.Clear();
			scenes.Clear();
			sceneNames.Clear();
			sceneIndexes.Clear();
			loadedLevelName = "";
			loadedLevel = -1;
			levelPending = false;
			pendingKeys.Clear();
			keys.Clear();
			pendingClick = null;
			click = null;
			mouseDown = false;
			mousePosition = Vector3.zero;
			pendingTouches.Clear();
			touches = new Touch[0];
			drawing = new List<GuiElement>();
			drawn = drawing;
			time = 0;
			realtime = 0;
			levelLoadTime = 0;
			fixedElapsed = 0;
			deltaTime = FrameTime;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			inFixedUpdate = false;
			frameCount = 0;
			Platform = RuntimePlatform.Android;
			InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			quitRequested = false;
			OpenedUrls.Clear();
			Screenshots.Clear();
			Log.Clear();
			random = new System.Random();
			targetFrameRate = -1;
			buildingAsset = false;
			inFrame = false;
			loading = false;
			PlayerPrefs.Load();
			Resources.ClearCache();
		}

		static void MarkDestroyed(GameObject g)
		{
			g.gone = true;
			foreach (Component c in g.components)
			{
				c.gone = true;
			}
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void RegisterScene(string name, int buildIndex, Action build)
		{
			scenes[name] = build;
			sceneNames[buildIndex] = name;
			sceneIndexes[name] = buildIndex;
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Frame();
			}
		}

		public static void RunSeconds(float seconds)
		{
			RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));
		}

		// Input is queued for the next frame, and holds for that frame only.
		public static void PressKey(KeyCode key)
		{
			pendingKeys.Add(key);
		}

		// A mouse click at a GUI point (origin top left): GUI.Button there returns true in the next OnGUI pass.
		public static void Click(Vector2 guiPoint)
		{
			pendingClick = guiPoint;
		}

		// One finger at a screen point (origin bottom left) in the next frame; several calls make several fingers.
		public static void Touch(Vector2 screenPoint, TouchPhase phase)
		{
			pendingTouches.Add(new Touch { pos = screenPoint, ph = phase });
		}

		// Clicks the middle of the button with this text that the last OnGUI pass drew.
		public static bool ClickButton(string text)
		{
			foreach (GuiElement e in drawn)
			{
				if (e.Kind == "Button" && e.Text == text)
				{
					Click(new Vector2(e.Rect.x + e.Rect.width / 2f, e.Rect.y + e.Rect.height / 2f));
					return true;
				}
			}
			return false;
		}

		// Takes the object and its children out of the scene: an asset for Instantiate.
		public static GameObject MakePrefab(GameObject go)
		{
			go.tr.SetParentKeepLocal(null);
			foreach (GameObject g in go.Subtree())
			{
				g.isAsset = true;
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>())
				{
					mb.StopAllCoroutines();
				}
			}
			sceneObjects.RemoveAll(g => g.isAsset);
			behaviours.RemoveAll(b => b.host.isAsset);
			assets.Add(go);
			return go;
		}

		internal static void LogException(Exception e)
		{
			Log.Add("Exception: " + e);
		}

		static void Frame()
		{
			inFrame = true;
			try
			{
				FrameSteps();
			}
			finally
			{
				keys.Clear();
				click = null;
				mouseDown = false;
				touches = new Touch[0];
				inFrame = false;
			}
		}

		static void FrameSteps()
		{
			frameCount++;
			// Each frame counts as exactly FrameTime of game time, so deltaTime is always 0.02 ×
			// timeScale (0.01 at timeScale 0.5, for example). Unity instead takes it from the real
			// length of each frame.
			deltaTime = FrameTime * timeScale;
			time += deltaTime;
			// realtimeSinceStartup grows by a fixed 0.02 per frame and ignores timeScale. Unity
			// follows the wall clock, so here it does not change between frames no matter how long
			// the host waits.
			realtime += FrameTime;

			HashSet<KeyCode> k = keys;
			keys = pendingKeys;
			pendingKeys = k;
			pendingKeys.Clear();
			click = pendingClick;
			pendingClick = null;
			mouseDown = click.HasValue;
			if (click.HasValue)
			{
				mousePosition = new Vector3(click.Value.x, Screen.height - click.Value.y, 0f);
			}
			touches = pendingTouches.ToArray();
			pendingTouches.Clear();

			RunStarts();
			UIButton.DeliverTouches(touches);
			fixedElapsed += deltaTime;
			while (fixedDeltaTime > 0f && fixedElapsed >= fixedDeltaTime - 1e-6)
			{
				fixedElapsed -= fixedDeltaTime;
				inFixedUpdate = true;
				Broadcast("FixedUpdate");
				inFixedUpdate = false;
				Physics.Fall(fixedDeltaTime);
			}
			Broadcast("Update");
			RunCoroutines();
			Broadcast("LateUpdate");
			Physics.CheckContacts();
			drawing = new List<GuiElement>();
			// OnGUI runs once per frame here, with no event types. Unity calls OnGUI several times
			// per frame, once for each layout, repaint and input event.
			Broadcast("OnGUI");
			drawn = drawing;
			RunDestroys();
			if (levelPending)
			{
				LoadPendingLevel();
			}
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.gone && b.awakeDone && b.enabledValue && !b.host.isAsset && b.host.activeInHierarchy;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour b in behaviours.ToArray())
				{
					if (!b.startDone && Runs(b))
					{
						b.startDone = true;
						any = true;
						Messages.Send(b, "Start");
					}
				}
				if (!any)
				{
					break;
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.startDone && Runs(b))
				{
					Messages.Send(b, message);
				}
			}
		}

		static void RunCoroutines()
		{
			bool progressed = true;
			while (progressed)
			{
				progressed = false;
				foreach (Coroutine c in coroutines.ToArray())
				{
					if (!c.done && (c.owner.gone || !c.owner.host.activeInHierarchy))
					{
						c.done = true;
					}
					if (c.Ready)
					{
						c.Step();
						progressed = true;
					}
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj is not null && !obj.gone)
			{
				destroys.Add(new KeyValuePair<Object, double>(obj, time + t));
			}
		}

		static void RunDestroys()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<KeyValuePair<Object, double>> due = destroys.Where(d => d.Value <= time + 1e-5).ToList();
				if (due.Count == 0)
				{
					break;
				}
				destroys.RemoveAll(d => d.Value <= time + 1e-5);
				foreach (KeyValuePair<Object, double> d in due)
				{
					DestroyNow(d.Key);
				}
				RemoveGone();
			}
		}

		static void RemoveGone()
		{
			sceneObjects.RemoveAll(g => g.gone);
			behaviours.RemoveAll(b => b.gone);
		}

		// OnDisable and OnDestroy, then the object (and all below it) is gone and compares equal to null; the caller runs RemoveGone after the batch.
		internal static void DestroyNow(Object o)
		{
			if (o.gone)
			{
				return;
			}
			if (o is GameObject g)
			{
				List<GameObject> all = g.Subtree();
				if (!g.isAsset)
				{
					foreach (GameObject part in all)
					{
						if (part.activeInHierarchy)
						{
							foreach (Component c in part.components.ToArray())
							{
								c.Sleep();
							}
						}
					}
					foreach (GameObject part in all)
					{
						foreach (MonoBehaviour mb in part.components.OfType<MonoBehaviour>().ToArray())
						{
							if (mb.awakeDone)
							{
								Messages.Send(mb, "OnDestroy");
							}
						}
					}
				}
				g.tr.SetParentKeepLocal(null);
				foreach (GameObject part in all)
				{
					MarkDestroyed(part);
				}
			}
			else if (o is Component c)
			{
				if (c is Transform)
				{
					Log.Add("Error: Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				if (!c.host.isAsset)
				{
					if (c.host.activeInHierarchy)
					{
						c.Sleep();
					}
					if (c is MonoBehaviour mb && mb.awakeDone)
					{
						Messages.Send(mb, "OnDestroy");
					}
				}
				c.host.components.Remove(c);
				c.gone = true;
			}
			else
			{
				o.gone = true;
			}
		}

		internal static void LoadLevel(string name, int index)
		{
			pendingName = name;
			pendingIndex = index;
			levelPending = true;
			if (!inFrame && !loading)
			{
				LoadPendingLevel();
			}
		}

		internal static int SceneIndex(string name)
		{
			return sceneIndexes.TryGetValue(name, out int index) ? index : -1;
		}

		internal static string SceneName(int index)
		{
			return sceneNames.TryGetValue(index, out string name) ? name : "";
		}

		// The old scene's objects are gone (with OnDisable/OnDestroy); the new one is built by what was registered.
		static void LoadPendingLevel()
		{
			loading = true;
			try
			{
				for (int count = 0; levelPending && count < 100; count++)
				{
					levelPending = false;
					foreach (GameObject g in sceneObjects.ToArray())
					{
						if (!g.gone && g.tr.parentT is null)
						{
							DestroyNow(g);
						}
					}
					RemoveGone();
					destroys.RemoveAll(d => d.Key.gone);
					coroutines.RemoveAll(c => c.owner.gone);
					Physics.contacts.Clear();
					loadedLevelName = pendingName;
					loadedLevel = pendingIndex;
					levelLoadTime = time;
					if (scenes.TryGetValue(pendingName, out Action build))
					{
						sceneWakes = new List<Component>();
						build();
						List<Component> wakes = sceneWakes;
						sceneWakes = null;
						foreach (Component c in wakes)
						{
							if (!c.host.isAsset && c.host.activeInHierarchy)
							{
								c.Wake();
							}
						}
					}
				}
			}
			finally
			{
				loading = false;
				sceneWakes = null;
			}
		}

		internal static void Quit()
		{
			quitRequested = true;
		}
	}

	public sealed class Time
	{
		public static float deltaTime
		{
			get { return EngineLoop.inFixedUpdate ? EngineLoop.fixedDeltaTime : EngineLoop.deltaTime; }
		}

		public static float time
		{
			get { return (float)EngineLoop.time; }
		}

		// Not scaled by timeScale.
		public static float realtimeSinceStartup
		{
			get { return (float)EngineLoop.realtime; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)(EngineLoop.time - EngineLoop.levelLoadTime); }
		}

		public static float fixedDeltaTime
		{
			get { return EngineLoop.fixedDeltaTime; }
			set { EngineLoop.fixedDeltaTime = value; }
		}

		public static float timeScale
		{
			get { return EngineLoop.timeScale; }
			set { EngineLoop.timeScale = value; }
		}
	}
}
