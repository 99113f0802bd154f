// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal int instanceId;
		internal bool gone;
		internal string objectName = "";

		public Object()
		{
			instanceId = ++lastId;
		}

		public string name
		{
			get { return this is Component c && c.host is not null ? c.host.objectName : objectName; }
			set
			{
				if (this is Component c && c.host is not null)
				{
					c.host.objectName = value;
				}
				else
				{
					objectName = value;
				}
			}
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The thing you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.host;
			if (source is null)
			{
				// Objects other than a Material are copied shallowly here, so reference fields are
				// shared with the original, whereas Unity copies their serialized data.
				Object copy = original is Material m ? new Material(m) : (Object)original.MemberwiseClone();
				copy.instanceId = ++lastId;
				copy.objectName = original.objectName + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = Cloner.Clone(source);
			GameObject root = (GameObject)map[source];
			root.tr.localPos = place ? position : source.tr.position;
			root.tr.localRot = place ? rotation : source.tr.rotation;
			Cloner.EnterScene(root);
			return map[original];
		}

		public static void Destroy(Object obj)
		{
			EngineLoop.QueueDestroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			EngineLoop.QueueDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			EngineLoop.QueueDestroy(obj, 0f);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in EngineLoop.sceneObjects)
			{
				if (g.gone || !g.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(g))
				{
					found.Add(g);
				}
				foreach (Component c in g.components)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = x is null || x.gone;
			bool yNull = y is null || y.gone;
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object o)
		{
			if (o is null)
			{
				return gone;
			}
			return o is Object other && this == other;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	public class Component : Object
	{
		internal GameObject host;
		internal bool awakeDone;

		public Transform transform
		{
			get { return host.tr; }
		}

		public GameObject gameObject
		{
			get { return host; }
		}

		public string tag
		{
			get { return host.tag; }
			set { host.tag = value; }
		}

		public T GetComponent<T>() where T : Component
		{
			return host.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return host.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return host.GetComponent(type);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return host.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return host.GetComponentsInChildren<T>();
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public ParticleEmitter particleEmitter
		{
			get { return GetComponent<ParticleEmitter>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		public GUITexture guiTexture
		{
			get { return GetComponent<GUITexture>(); }
		}

		public GUIText guiText
		{
			get { return GetComponent<GUIText>(); }
		}

		// The object became active (or the component was added to an active one): Awake once, then OnEnable.
		internal void Wake()
		{
			if (gone)
			{
				return;
			}
			if (EngineLoop.sceneWakes != null)
			{
				if (!EngineLoop.sceneWakes.Contains(this))
				{
					EngineLoop.sceneWakes.Add(this);
				}
				return;
			}
			MonoBehaviour mb = this as MonoBehaviour;
			if (!awakeDone)
			{
				awakeDone = true;
				if (mb is not null)
				{
					Messages.Send(mb, "Awake");
				}
			}
			if (mb is not null && mb.enabled && !gone)
			{
				Messages.Send(mb, "OnEnable");
			}
		}

		// The object became inactive: OnDisable, and its coroutines end.
		internal void Sleep()
		{
			if (this is MonoBehaviour mb && awakeDone)
			{
				if (mb.enabled)
				{
					Messages.Send(mb, "OnDisable");
				}
				mb.StopAllCoroutines();
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal Transform tr;
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool isAsset;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			objectName = name;
			isAsset = EngineLoop.buildingAsset;
			tr = new Transform();
			tr.host = this;
			tr.awakeDone = true;
			components.Add(tr);
			if (!isAsset)
			{
				EngineLoop.sceneObjects.Add(this);
			}
		}

		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag is set that is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31; Physics shifts 1 by this
		/// value to test layer masks.
		/// </summary>
		public int layer { get; set; }

		public Transform transform
		{
			get { return tr; }
		}

		internal bool activeInHierarchy
		{
			get { return activeSelf && (tr.parentT is null || tr.parentT.host.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value, false); }
		}

		public void SetActiveRecursively(bool state)
		{
			SetActive(state, true);
		}

		void SetActive(bool state, bool recursive)
		{
			List<GameObject> all = Subtree();
			bool[] before = Transform.ActiveStates(all);
			foreach (GameObject g in recursive ? all : new List<GameObject> { this })
			{
				g.activeSelf = state;
			}
			Transform.SendActivation(all, before);
		}

		// This object and all below it, parents before children.
		internal List<GameObject> Subtree()
		{
			List<GameObject> all = new List<GameObject>();
			AddSubtree(all);
			return all;
		}

		void AddSubtree(List<GameObject> all)
		{
			all.Add(this);
			foreach (Transform child in tr.children)
			{
				child.host.AddSubtree(all);
			}
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		internal Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.GetType().Name == type)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject g in Subtree())
			{
				if (g.activeInHierarchy)
				{
					found.AddRange(g.components.OfType<T>());
				}
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			if (type == typeof(Transform))
			{
				return tr;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (!isAsset && activeInHierarchy)
			{
				c.Wake();
			}
			return c;
		}

		internal void Attach(Component c)
		{
			c.host = this;
			components.Add(c);
			if (!isAsset && c is MonoBehaviour mb)
			{
				EngineLoop.behaviours.Add(mb);
			}
		}

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				bool fromRoot = name.StartsWith("/");
				string path = name.TrimStart('/');
				int cut = path.IndexOf('/');
				string first = cut < 0 ? path : path.Substring(0, cut);
				foreach (GameObject g in EngineLoop.sceneObjects.ToArray())
				{
					if (g.gone || g.objectName != first || (fromRoot && g.tr.parentT is not null))
					{
						continue;
					}
					Transform t = cut < 0 ? g.tr : g.tr.Find(path.Substring(cut + 1));
					if (t is not null && t.host.activeInHierarchy)
					{
						return t.host;
					}
				}
				return null;
			}
			return EngineLoop.sceneObjects.FirstOrDefault(g => !g.gone && g.objectName == name && g.activeInHierarchy);
		}

		/// <summary>
		/// A tag that no active object carries gives null here, as it does in
		/// FindGameObjectsWithTag with an empty array; Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			return EngineLoop.sceneObjects.FirstOrDefault(g => !g.gone && g.tag == tag && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.sceneObjects.Where(g => !g.gone && g.tag == tag && g.activeInHierarchy).ToArray();
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public GUIText guiText
		{
			get { return GetComponent<GUIText>(); }
		}
	}

	// Instantiate's copy of a hierarchy: new components, serialized fields copied, references inside remapped.
	internal static class Cloner
	{
		static readonly object Skip = new object();

		internal static Dictionary<Object, Object> Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			bool wasBuilding = EngineLoop.buildingAsset;
			EngineLoop.buildingAsset = true;
			try
			{
				Copy(source, null, map, sources);
			}
			finally
			{
				EngineLoop.buildingAsset = wasBuilding;
			}
			foreach (Component c in sources)
			{
				CopyFields(c, map[c], map);
			}
			map[source].objectName = source.objectName + "(Clone)";
			return map;
		}

		static void Copy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject g = new GameObject(source.objectName);
			g.tag = source.tag;
			g.layer = source.layer;
			g.activeSelf = source.activeSelf;
			g.tr.localPos = source.tr.localPos;
			g.tr.localRot = source.tr.localRot;
			g.tr.localScl = source.tr.localScl;
			if (parent is not null)
			{
				g.tr.SetParentKeepLocal(parent);
			}
			map[source] = g;
			map[source.tr] = g.tr;
			foreach (Component c in source.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
				sources.Add(c);
			}
			foreach (Transform child in source.tr.children)
			{
				Copy(child.host, g.tr, map, sources);
			}
		}

		// A built hierarchy (clone) joins the scene: Awake and OnEnable where active.
		internal static void EnterScene(GameObject root)
		{
			List<GameObject> all = root.Subtree();
			foreach (GameObject g in all)
			{
				g.isAsset = false;
				EngineLoop.sceneObjects.Add(g);
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>())
				{
					EngineLoop.behaviours.Add(mb);
				}
			}
			foreach (GameObject g in all)
			{
				if (g.activeInHierarchy)
				{
					foreach (Component c in g.components.ToArray())
					{
						c.Wake();
					}
				}
			}
		}

		static void CopyFields(Component source, Object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				CopyDeclared(t, source, target, map, 0);
			}
			if (source is Behaviour b)
			{
				((Behaviour)target).enabledValue = b.enabledValue;
			}
		}

		static void CopyDeclared(Type t, object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!Serialized(f))
				{
					continue;
				}
				object v = CopyValue(f.GetValue(source), map, depth);
				if (!ReferenceEquals(v, Skip))
				{
					f.SetValue(target, v);
				}
			}
		}

		/// <summary>
		/// Only public fields of user types count here. Unity's serializer also copies private
		/// fields marked SerializeField, so in a clone made by this stub those fields keep the
		/// value the new instance was built with.
		/// </summary>
		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			if (f.DeclaringType.Namespace == "UnityEngine" && f.DeclaringType.Assembly == typeof(Object).Assembly)
			{
				return true;
			}
			return f.IsPublic;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is null)
			{
				return null;
			}
			if (v is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string)
			{
				return v;
			}
			if (depth > 7)
			{
				return Skip;
			}
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CopyValue(a.GetValue(i), map, depth + 1);
					if (ReferenceEquals(e, Skip))
					{
						return Skip;
					}
					copy.SetValue(e, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					object e = CopyValue(item, map, depth + 1);
					if (ReferenceEquals(e, Skip))
					{
						return Skip;
					}
					copy.Add(e);
				}
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t))
			{
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true)
					: RuntimeHelpers.GetUninitializedObject(t);
				for (Type d = t; d != null && d != typeof(object); d = d.BaseType)
				{
					CopyDeclared(d, v, copy, map, depth + 1);
				}
				return copy;
			}
			return Skip;
		}
	}
}
