// Each test starts from a reset engine, the game's and the stand-ins' static state as it was before any test ran,
// and an empty save folder; test classes do not run in parallel (the game keeps its state in static classes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Taken once, when the class is first used, so it holds the statics as they were before any
	/// test's constructor ran.
	/// </summary>
	static readonly Dictionary<FieldInfo, object> initialStatics = Snapshot();

	protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(dataFolder);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataFolder);
		// Cleared so that only a test's own SntpResponder sets a time server.
		Environment.SetEnvironmentVariable("NTP_SERVER", null);
		EngineLoop.Reset();
		// A fixed seed, so random choices repeat from run to run.
		UnityEngine.Random.seed = 12345;
		foreach (KeyValuePair<FieldInfo, object> field in initialStatics)
		{
			Restore(field.Key, field.Value);
		}
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Directory.Delete(dataFolder, true);
	}

	// The game started as the program starts it (MenuMain's start sets it up), for tests that begin later in the game;
	// the scene is left empty for the test's own objects.
	protected static void StartGame()
	{
		Program.RegisterScenes();
		Application.LoadLevel("MenuMain");
		EngineLoop.RunFrames(1);
		Application.LoadLevel("");
	}

	// A new object with the component (the one it has, for Transform), tagged and placed under the parent.
	protected static T Make<T>(string name, string tag = "Untagged", Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = parent;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// A new object shown with the material named after it.
	protected static MeshRenderer Rendered(string name, Transform parent = null)
	{
		MeshRenderer renderer = Make<MeshRenderer>(name, "Untagged", parent);
		renderer.material = (Material)Resources.Load(name);
		return renderer;
	}

	// The part's object and its children taken out of the scene as a prefab for Instantiate.
	protected static Transform Prefab(Component part)
	{
		return EngineLoop.MakePrefab(part.gameObject).transform;
	}

	// No script may have thrown: the engine, like Unity, logs a script's exception and goes on.
	protected static void AssertNoScriptErrors()
	{
		Assert.DoesNotContain(EngineLoop.Log, line => line.StartsWith("Exception"));
	}

	static Dictionary<FieldInfo, object> Snapshot()
	{
		Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();
		foreach (Assembly assembly in new Assembly[] { typeof(MainMenu).Assembly, typeof(UIButton).Assembly })
		{
			// Open generic types are skipped because their fields can't be read without type
			// arguments.
			foreach (Type type in assembly.GetTypes().Where(t => t.Namespace != "UnityEngine" && !t.Name.StartsWith("<") && !t.ContainsGenericParameters))
			{
				// Runs the static initializers first, so the snapshot holds their values rather
				// than the type's defaults.
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Constants can't be set, so they are not kept.
					if (!field.IsLiteral)
					{
						statics[field] = Copy(field.GetValue(null));
					}
				}
			}
		}
		return statics;
	}

	static void Restore(FieldInfo field, object initial)
	{
		if (!field.IsInitOnly)
		{
			field.SetValue(null, Copy(initial));
			return;
		}
		// A readonly field keeps its own instance, which other code may hold, so its contents are
		// put back in place. Array.Copy relies on the array's length being unchanged. Other
		// readonly values are left as they are.
		object current = field.GetValue(null);
		if (current is Array array)
		{
			Array.Copy((Array)initial, array, array.Length);
		}
		else if (current is IDictionary dictionary)
		{
			dictionary.Clear();
			foreach (DictionaryEntry entry in (IDictionary)initial)
			{
				dictionary.Add(entry.Key, entry.Value);
			}
		}
		else if (current is IList list)
		{
			list.Clear();
			foreach (object item in (IList)initial)
			{
				list.Add(item);
			}
		}
	}

	// Collections are copied so that what a test changes in them never reaches the snapshot.
	static object Copy(object value)
	{
		// A clone copies only the collection, not its elements. Strings are immutable and are kept
		// as they are.
		if (value is ICloneable cloneable && !(value is string))
		{
			return cloneable.Clone();
		}
		Type type = value == null ? null : value.GetType();
		if (type == null || !type.IsGenericType || !(value is IEnumerable))
		{
			return value;
		}
		if (type.GetGenericTypeDefinition() == typeof(Stack<>))
		{
			// A stack copied from a stack comes out upside down; twice restores the order.
			value = Activator.CreateInstance(type, value);
		}
		// Other generic collections are rebuilt through the constructor that takes a collection of
		// their kind, e.g. a List<int> through List<int>(IEnumerable<int>).
		return Activator.CreateInstance(type, value);
	}
}
