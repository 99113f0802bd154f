// Stand-in for the Unity engine (UnityEngine): Resources.Load of text assets, plain prefab files and blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets by path from a Resources folder beside the program: a .txt file becomes a
	/// TextAsset, a .prefab file is parsed by PrefabFile into a GameObject tree, and a path with
	/// neither gives a blank object of the asked type, or null when a GameObject or component was
	/// asked. The prefab root goes into the cache through the callback before PrefabFile fills in
	/// member references, so a prefab that names itself with res: gets that same root. Each loaded
	/// object is cached by path and kind and added to EngineLoop.assets, so later loads return the
	/// same instance until ClearCache.
	/// </summary>
	public class TextAsset : Object
	{
		internal string content = "";

		public string text
		{
			get { return content; }
		}
	}

	// Files under <output>/Resources: <path>.txt is a TextAsset, <path>.prefab a prefab (the same asset on each load);
	// anything else is a blank placeholder of the asked type (a Material when none is asked), named after the last path part.
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ClearCache()
		{
			cache.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance == typeof(Object) ? null : systemTypeInstance;
			// Files come from disk beside the program, whereas Unity loads Resources assets packed
			// into the build.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if ((type == null || type == typeof(TextAsset)) && File.Exists(file + ".txt"))
			{
				return Cached(path + ".txt", () => new TextAsset { objectName = last, content = File.ReadAllText(file + ".txt") });
			}
			if (type == null || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (File.Exists(file + ".prefab"))
				{
					if (!cache.TryGetValue(path + ".prefab", out Object prefab))
					{
						prefab = PrefabFile.Parse(file + ".prefab", root => cache[path + ".prefab"] = root);
					}
					return type == null || type == typeof(GameObject) ? prefab : ((GameObject)prefab).GetComponent(type);
				}
				if (type != null)
				{
					return null;
				}
			}
			// Unity's Resources.Load returns null when nothing is found; this stub makes and
			// caches a blank object instead.
			Type blank = type ?? typeof(Material);
			if (!typeof(Object).IsAssignableFrom(blank) || blank.IsAbstract)
			{
				return null;
			}
			return Cached(path + "|" + blank.FullName, () =>
			{
				Object o = (Object)Activator.CreateInstance(blank, true);
				o.objectName = last;
				return o;
			});
		}

		static Object Cached(string key, Func<Object> make)
		{
			if (!cache.TryGetValue(key, out Object o))
			{
				o = make();
				cache[key] = o;
				EngineLoop.assets.Add(o);
			}
			return o;
		}
	}

	// The plain prefab format: one object a line, children indented two spaces under their parent:
	//     <name>[ #<tag>]: <Component>[(<member>=<value>, ...)], ...
	internal static class PrefabFile
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		struct Setting
		{
			internal Component component;
			internal string member;
			internal string value;
			internal GameObject self;
			internal int line;
		}

		internal static GameObject Parse(string file, Action<GameObject> built)
		{
			string[] lines = File.ReadAllLines(file);
			List<KeyValuePair<int, GameObject>> open = new List<KeyValuePair<int, GameObject>>();
			List<Setting> settings = new List<Setting>();
			GameObject root = null;
			bool wasBuilding = EngineLoop.buildingAsset;
			EngineLoop.buildingAsset = true;
			try
			{
				for (int n = 0; n < lines.Length; n++)
				{
					string trimmed = lines[n].Trim();
					if (trimmed.Length == 0 || trimmed.StartsWith("#"))
					{
						continue;
					}
					int indent = lines[n].Length - lines[n].TrimStart(' ').Length;
					int colon = trimmed.IndexOf(':');
					GameObject g = new GameObject();
					ReadHeader(colon < 0 ? trimmed : trimmed.Substring(0, colon), g);
					while (open.Count > 0 && open[open.Count - 1].Key >= indent)
					{
						open.RemoveAt(open.Count - 1);
					}
					if (open.Count > 0)
					{
						g.tr.SetParentKeepLocal(open[open.Count - 1].Value.tr);
					}
					else if (root is null)
					{
						root = g;
					}
					else
					{
						throw Error(file, n, "a second root object");
					}
					open.Add(new KeyValuePair<int, GameObject>(indent, g));
					foreach (string part in Split(colon < 0 ? "" : trimmed.Substring(colon + 1), ','))
					{
						string spec = part.Trim();
						if (spec.Length == 0)
						{
							continue;
						}
						int paren = spec.IndexOf('(');
						string typeName = (paren < 0 ? spec : spec.Substring(0, paren)).Trim();
						Type type = FindType(typeName) ?? throw Error(file, n, "no component type " + typeName);
						Component c = g.AddComponent(type);
						if (paren < 0)
						{
							continue;
						}
						if (!spec.EndsWith(")"))
						{
							throw Error(file, n, "no ) after the members of " + typeName);
						}
						foreach (string assignment in Split(spec.Substring(paren + 1, spec.Length - paren - 2), ','))
						{
							string a = assignment.Trim();
							int eq = a.IndexOf('=');
							if (a.Length == 0)
							{
								continue;
							}
							if (eq < 0)
							{
								throw Error(file, n, "no = in " + a);
							}
							settings.Add(new Setting { component = c, member = a.Substring(0, eq).Trim(), value = a.Substring(eq + 1).Trim(), self = g, line = n });
						}
					}
				}
			}
			finally
			{
				EngineLoop.buildingAsset = wasBuilding;
			}
			if (root is null)
			{
				throw Error(file, 0, "no object");
			}
			EngineLoop.assets.Add(root);
			built(root);
			foreach (Setting s in settings)
			{
				Assign(s, root, file);
			}
			return root;
		}

		static Exception Error(string file, int line, string message)
		{
			return new InvalidDataException(file + ":" + (line + 1) + ": " + message);
		}

		static void ReadHeader(string header, GameObject g)
		{
			int tag = header.IndexOf(" #");
			if (tag >= 0)
			{
				g.tag = header.Substring(tag + 2).Trim();
				header = header.Substring(0, tag);
			}
			g.objectName = header.Trim();
		}

		// Splits at the separator where it is outside (parentheses).
		static List<string> Split(string text, char separator)
		{
			List<string> parts = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				if (ch == '(')
				{
					depth++;
				}
				else if (ch == ')')
				{
					depth--;
				}
				else if (depth == 0 && ch == separator)
				{
					parts.Add(text.Substring(start, i - start));
					start = i + 1;
				}
			}
			parts.Add(text.Substring(start));
			return parts;
		}

		static void Assign(Setting s, GameObject root, string file)
		{
			for (Type t = s.component.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(s.member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(s.component, Value(s.value, f.FieldType, s, root, file));
					return;
				}
				PropertyInfo p = t.GetProperty(s.member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (p != null && p.GetSetMethod() != null)
				{
					p.SetValue(s.component, Value(s.value, p.PropertyType, s, root, file));
					return;
				}
			}
			throw Error(file, s.line, "no settable member " + s.member + " on " + s.component.GetType().Name);
		}

		static object Value(string text, Type type, Setting s, GameObject root, string file)
		{
			if (type.IsArray)
			{
				List<string> parts = text.Length == 0 ? new List<string>() : Split(text, '|');
				Array array = Array.CreateInstance(type.GetElementType(), parts.Count);
				for (int i = 0; i < parts.Count; i++)
				{
					array.SetValue(Value(parts[i].Trim(), type.GetElementType(), s, root, file), i);
				}
				return array;
			}
			if (type == typeof(string))
			{
				return text;
			}
			if (type == typeof(Vector3))
			{
				float[] n = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
				return new Vector3(n[0], n[1], n[2]);
			}
			if (typeof(Object).IsAssignableFrom(type) || type.IsInterface)
			{
				return Reference(text, type, s, root, file);
			}
			throw Error(file, s.line, "cannot write a " + type.Name + " value");
		}

		// ".", "/" or "/A/B" (with ":TypeName" for a component of that type), or "res:Path/Name" from Resources.
		static object Reference(string text, Type type, Setting s, GameObject root, string file)
		{
			bool wantsObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface;
			if (text.StartsWith("res:"))
			{
				if (!wantsObject)
				{
					return Resources.Load(text.Substring(4), type);
				}
				GameObject asset = (GameObject)Resources.Load(text.Substring(4), typeof(GameObject)) ?? throw Error(file, s.line, "no prefab " + text);
				return type == typeof(GameObject) ? asset : asset.GetComponent(type);
			}
			string path = text;
			Type wanted = type;
			int colon = text.IndexOf(':');
			if (colon >= 0)
			{
				path = text.Substring(0, colon);
				wanted = FindType(text.Substring(colon + 1)) ?? throw Error(file, s.line, "no component type " + text.Substring(colon + 1));
			}
			Transform target = path == "." ? s.self.tr : path == "/" ? root.tr : path.StartsWith("/") ? root.tr.Find(path.Substring(1)) : null;
			if (target is null)
			{
				throw Error(file, s.line, "no object at " + path);
			}
			if (wanted == typeof(GameObject))
			{
				return target.host;
			}
			return target.host.GetComponent(wanted) ?? throw Error(file, s.line, "no " + wanted.Name + " on " + target.name);
		}

		// A component type by its simple name, in any loaded assembly.
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type found))
			{
				return found;
			}
			found = Search(name);
			if (found != null)
			{
				types[name] = found;
			}
			return found;
		}

		static Type Search(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try
				{
					all = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					all = e.Types.Where(t => t != null).ToArray();
				}
				foreach (Type t in all)
				{
					if (t.Name == name && typeof(Component).IsAssignableFrom(t))
					{
						return t;
					}
				}
			}
			return null;
		}
	}
}
