// Stand-in for the engine, which is not to be had: the object model (objects, components, behaviours,
// destruction, copying) that the game's scripts run on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId = 1;

		string m_name = string.Empty;
		readonly int m_id = s_nextId++;
		internal bool m_destroyed;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID()
		{
			return m_id;
		}

		internal bool alive
		{
			get { return !m_destroyed; }
		}

		/// <summary>
		/// A destroyed object compares equal to null, as the game's checks expect.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
			bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.m_destroyed;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (ReferenceEquals(other, null) || o != null)
				return this == o;
			return false;
		}

		public override int GetHashCode()
		{
			return m_id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj)
				Runtime.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, which destroys any live object it is
		/// given. Unity refuses to destroy an asset unless this flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (obj)
				Runtime.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null && obj is Component)
				go = ((Component)obj).gameObject;
			if (go != null)
				go.transform.root.gameObject.m_keepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			return Runtime.Copy(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Runtime.Copy(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		/// <summary>
		/// Every live scene object of the given type.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			// This stub looks only at components, so FindObjectsOfType(typeof(GameObject)) gives
			// an empty array, while Unity returns the game objects. It also returns components on
			// inactive objects, which Unity leaves out.
			foreach (GameObject go in Runtime.sceneObjects)
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && c.alive)
						found.Add(c);
			return found.ToArray();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute
	{
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>
		/// What the engine does for its own component when it is added to an object.
		/// </summary>
		internal virtual void OnAdded()
		{
		}

		public override string name
		{
			get { return m_gameObject != null ? m_gameObject.name : base.name; }
			set
			{
				if (m_gameObject != null)
					m_gameObject.name = value;
				else
					base.name = value;
			}
		}

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			// Setting enabled sends no OnEnable or OnDisable in this stub, unlike Unity, which
			// sends OnEnable when a behaviour is switched on and OnDisable when it is switched
			// off.
			set { m_enabled = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		Transform m_transform;
		bool m_active = true;
		internal bool m_keepOnLoad;
		internal bool m_asset;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_asset = Runtime.buildingAsset;
			m_transform = (Transform)AddComponent(typeof(Transform));
			Runtime.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// A new object's tag is null in this stub, where Unity gives "Untagged". Any string is
		/// accepted here, while Unity throws when a tag is not defined.
		/// </summary>
		public string tag { get; set; }

		/// <summary>
		/// This object's own switch: an inactive object gets no updates and draws nothing; its children
		/// keep their own switches.
		/// </summary>
		public bool active
		{
			get { return m_active; }
			set { m_active = value; }
		}

		public void SetActiveRecursively(bool state)
		{
			m_active = state;
			foreach (Transform child in m_transform)
				child.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			components.Add(c);
			c.OnAdded();
			Runtime.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && c.alive)
					return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T && c.alive)
					list.Add((T)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!includeInactive && !m_active)
				return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in m_transform)
				child.gameObject.Collect(list, includeInactive);
		}

		public static GameObject Find(string name)
		{
			// This stub matches the whole name only and checks just the object's own switch. Unity
			// also accepts a path with '/' and skips objects whose parent is inactive.
			foreach (GameObject go in Runtime.sceneObjects)
				if (go.m_active && go.name == name)
					return go;
			return null;
		}
	}

	/// <summary>
	/// The stand-in's own bookkeeping: live objects, messages sent by reflection, destruction and copying.
	/// </summary>
	internal static class Runtime
	{
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<Object> s_pendingDestroy = new List<Object>();
		static readonly List<Component> s_pendingAwake = new List<Component>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal static int buildDepth;
		internal static bool buildingAsset;

		internal static void Register(GameObject go)
		{
			if (!go.m_asset)
				sceneObjects.Add(go);
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.m_asset)
				return;
			if (buildDepth > 0)
				s_pendingAwake.Add(c);
			else
				Send(c, "Awake");
		}

		/// <summary>
		/// Runs what a level or prefab builder makes with Awake held back until it is all built, as a
		/// scene file is loaded in one piece.
		/// </summary>
		internal static void Build(Action builder)
		{
			buildDepth++;
			try
			{
				builder();
			}
			finally
			{
				buildDepth--;
			}
			if (buildDepth == 0)
			{
				while (s_pendingAwake.Count > 0)
				{
					Component[] batch = s_pendingAwake.ToArray();
					s_pendingAwake.Clear();
					foreach (Component c in batch)
						if (c.alive)
							Send(c, "Awake");
				}
			}
		}

		internal static MethodInfo Find(Type type, string method)
		{
			string key = type.FullName + "::" + method;
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(Runtime).Assembly; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name == method && !m.IsGenericMethod)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			s_methods[key] = found;
			return found;
		}

		internal static bool Handles(Component c, string method)
		{
			return c is MonoBehaviour && Find(c.GetType(), method) != null;
		}

		/// <summary>
		/// Calls an engine message on a behaviour; what it throws is logged and the frame goes on, as
		/// in the engine.
		/// </summary>
		internal static void Send(Component c, string method, params object[] args)
		{
			if (!(c is MonoBehaviour))
				return;
			MethodInfo m = Find(c.GetType(), method);
			if (m == null)
				return;
			ParameterInfo[] ps = m.GetParameters();
			object[] callArgs = ps.Length == 0 ? null : args;
			if (ps.Length != (args == null ? 0 : args.Length))
				callArgs = ps.Length == 0 ? null : new object[ps.Length];
			try
			{
				m.Invoke(c, callArgs);
			}
			catch (TargetInvocationException e)
			{
				EngineHost.ReportException(e.InnerException ?? e);
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!s_pendingDestroy.Exists(o => ReferenceEquals(o, obj)))
				s_pendingDestroy.Add(obj);
		}

		internal static void FlushDestroyed()
		{
			while (s_pendingDestroy.Count > 0)
			{
				Object[] batch = s_pendingDestroy.ToArray();
				s_pendingDestroy.Clear();
				foreach (Object o in batch)
					if (o)
						DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Component c in go.components.ToArray())
					if (c.alive && !(c is Transform))
						DestroyComponent(c);
				foreach (Transform child in new List<Transform>(go.transform.children))
					DestroyNow(child.gameObject);
				go.transform.DetachForDestroy();
				sceneObjects.Remove(go);
				go.transform.m_destroyed = true;
				go.m_destroyed = true;
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
					DestroyNow(comp.gameObject);
				else
					DestroyComponent(comp);
				return;
			}
			obj.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (!c.gameObject.m_asset)
				Send(c, "OnDestroy");
			c.gameObject.components.Remove(c);
			Physics.Forget(c as Collider);
			c.m_destroyed = true;
		}

		/// <summary>
		/// Copies an object with its children and components. The engine's own components copy all their
		/// state; the game's scripts copy the fields that the engine would keep in a scene (public ones
		/// and those marked SerializeField), and references inside the copied tree point at the copies.
		/// </summary>
		internal static Object Copy(Object original)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component)
				source = ((Component)original).gameObject;
			if (source == null)
				return CopyAsset(original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.instance);
			List<Component> made = new List<Component>();
			bool wasBuildingAsset = buildingAsset;
			buildingAsset = false;
			GameObject copy;
			try
			{
				copy = CopyTree(source, null, map, made);
			}
			finally
			{
				buildingAsset = wasBuildingAsset;
			}
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			copy.name = source.name + "(Clone)";
			foreach (Component c in made)
				Added(c);
			return original is GameObject ? (Object)copy : map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject copy = new GameObject(source.name);
			copy.active = source.active;
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || !c.alive)
					continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_gameObject = copy;
				copy.components.Add(nc);
				map[c] = nc;
				made.Add(nc);
			}
			copy.transform.m_parent = parent;
			if (parent != null)
				parent.children.Add(copy.transform);
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, copy.transform, map, made);
			return copy;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Runtime).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.Name == "m_gameObject" || f.Name == "m_parent" || f.Name == "children" || f.Name == "m_started")
						continue;
					if (!engineType && !Serialized(f))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
				return false;
			return !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.FieldType.IsPointer;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || (type.IsValueType && type.Assembly == typeof(Runtime).Assembly))
				return value;
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(CopyValue(source.GetValue(i), map, engineType), i);
				return copy;
			}
			if (value is IList && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, map, engineType));
				return copy;
			}
			if (engineType || type.IsValueType)
				return value;
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(type);
				CopyFields(value, copy, type, map);
				return copy;
			}
			return value;
		}

		static Object CopyAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>(ReferenceComparer.instance));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		/// <summary>
		/// Ends the scene: everything, kept objects too, as when the host starts anew.
		/// </summary>
		internal static void Clear(bool keepMarked)
		{
			foreach (GameObject go in sceneObjects.ToArray())
				if (go && go.transform.parent == null && !(keepMarked && go.m_keepOnLoad))
					DestroyNow(go);
			if (!keepMarked)
			{
				s_pendingDestroy.Clear();
				s_pendingAwake.Clear();
				buildDepth = 0;
				buildingAsset = false;
			}
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			internal static readonly ReferenceComparer instance = new ReferenceComparer();

			public bool Equals(Object a, Object b)
			{
				return ReferenceEquals(a, b);
			}

			public int GetHashCode(Object o)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
			}
		}
	}
}
