// Stands in for the Unity engine: Object (fake null, Destroy, Instantiate), Component, Behaviour, GameObject,
// ScriptableObject, and messages found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class Object
	{
		static int s_NextId;
		/// <summary>
		/// Ids count up from 1 in creation order, for every object alike; Unity's instance IDs
		/// follow their own rules (objects made at runtime get negative ones), so the values do not
		/// match Unity's.
		/// </summary>
		internal readonly int m_Id = ++s_NextId;
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public int GetInstanceID() { return m_Id; }

		internal static bool IsNull(Object o) { return o is null || o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_Destroyed; }

		public override int GetHashCode() { return m_Id; }

		/// <summary>
		/// The short type name is used, giving "Name (GameObject)"; Unity writes the full type
		/// name, as "Name (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Deferred to the end of the frame, as in Unity.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj) && !EngineHost.s_ToDestroy.Contains(obj))
				EngineHost.s_ToDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
			if (IsNull(go))
				return;
			if (go.m_Transform.m_Parent is not null)
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else if (go.m_Place == GameObject.Place.Scene)
				go.m_Place = GameObject.Place.Kept;
		}

		public static Object Instantiate(Object original) { return Clone(original, null, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, position, rotation); }

		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, null, null); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, null); }

		/// <summary>Components of scene objects that are active in the hierarchy, in creation order.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			// Only components are searched, here and in FindObjectsOfType, so asking for
			// GameObject always finds nothing; Unity's FindObjectOfType and FindObjectsOfType also
			// return active GameObjects.
			foreach (Component c in EngineHost.s_Components)
				if (c is T t && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
					return t;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (Component c in EngineHost.s_Components)
				if (c is T t && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
					found.Add(t);
			return found.ToArray();
		}

		// Instantiate: a fresh object per original (field initializers run), then the serialized fields copied,
		// with references into the copied hierarchy pointed at the copies; Awake/OnEnable once it is built.
		static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (source is null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CopyShell(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && pair.Key is not Transform)
					CopyFields(pair.Key, pair.Value, map, 0);
			root.name = source.name + "(Clone)";
			if (position.HasValue)
			{
				root.m_Transform.position = position.Value;
				root.m_Transform.rotation = rotation.Value;
			}
			root.m_Place = GameObject.Place.Scene;
			if (parent is not null)
				root.m_Transform.SetParent(parent, false);
			else
				root.Refresh();
			return map[original];
		}

		static GameObject CopyShell(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, GameObject.Place.Asset);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			Transform st = source.m_Transform, t = go.m_Transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			map[source] = go;
			map[st] = t;
			foreach (Component c in source.m_Components)
				if (c is not Transform)
					map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in st.m_Children)
			{
				GameObject copy = CopyShell(child.m_GameObject, map);
				copy.m_Transform.m_Parent = t;
				t.m_Children.Add(copy.m_Transform);
			}
			return go;
		}

		// Serialized fields: public or [SerializeField], not [NonSerialized], declared below Object.
		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			for (Type type = source.GetType(); type != typeof(Object) && type != typeof(object); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
						continue;
					if (CloneValue(f.GetValue(source), f.FieldType, map, depth, out object value))
						f.SetValue(target, value);
				}
		}

		static bool CloneValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = value;
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (value != null && map.TryGetValue((Object)value, out Object copy))
					result = copy;
				return true;
			}
			// Any struct is copied as it stands, including one without [Serializable], whose
			// fields Unity's serializer would leave out of the copy.
			if (type.IsValueType || type == typeof(string))
				return true;
			if (depth > 10 || typeof(Delegate).IsAssignableFrom(type))
				return false;
			Type element = type.IsArray ? type.GetElementType()
				: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element != null)
			{
				// A null list or array stays null in the copy; Unity's serializer gives an empty
				// one instead.
				if (value == null)
					return true;
				var items = (IList)value;
				IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++)
				{
					CloneValue(items[i], element, map, depth + 1, out object item);
					if (type.IsArray)
						list[i] = item;
					else
						list.Add(item);
				}
				result = list;
				return true;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false) || type.IsAbstract || type.Namespace != null && type.Namespace.StartsWith("System"))
				return false;
			// A null [Serializable] object stays null in the copy; Unity's serializer never keeps
			// null there and makes a new instance with default fields.
			if (value == null)
				return true;
			// The copy takes the value's own runtime type; Unity's serializer (without
			// SerializeReference) builds the field's declared type, so a derived instance comes
			// back as the base type.
			Type actual = value.GetType();
			result = actual.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(actual, true) : RuntimeHelpers.GetUninitializedObject(actual);
			CopyFields(value, result, map, depth + 1);
			return true;
		}
	}

	public partial class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject?.m_Transform; } }

		public override string name
		{
			get { return m_GameObject is null ? base.name : m_GameObject.name; }
			set { if (m_GameObject is null) base.name = value; else m_GameObject.name = value; }
		}

		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

		/// <summary>The object became active in a scene (true) or stopped being so (false).</summary>
		internal virtual void SetLive(bool live) { }
	}

	public partial class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (m_GameObject is not null && m_GameObject.m_Live)
					EnabledChanged();
			}
		}

		internal virtual void EnabledChanged() { }
	}

	public partial class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var so = (T)Activator.CreateInstance(typeof(T), true);
			Messages.Send(so, "Awake", null);
			Messages.Send(so, "OnEnable", null);
			return so;
		}
	}

	public sealed partial class GameObject : Object
	{
		/// <summary>Where the object (as a root) lives: the active scene, kept across loads, or an asset.</summary>
		internal enum Place { Scene, Kept, Asset }

		internal Place m_Place;
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Live;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object", Place.Scene) { }

		public GameObject(string name) : this(name, Place.Scene) { }

		public GameObject(string name, params Type[] components) : this(name, Place.Scene)
		{
			foreach (Type type in components)
				AddComponent(type);
		}

		internal GameObject(string name, Place place)
		{
			this.name = name;
			m_Place = place;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineHost.s_Objects.Add(this);
			EngineHost.s_Components.Add(m_Transform);
			m_Live = place != Place.Asset;
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return m_Transform; } }

		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag not defined in the tag
		/// manager is set, and its CompareTag logs an error for one.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }

		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		internal bool HierarchyActive
		{
			get { return m_ActiveSelf && (m_Transform.m_Parent is null || m_Transform.m_Parent.m_GameObject.HierarchyActive); }
		}

		/// <summary>False for assets (prefabs), as for prefab assets in Unity.</summary>
		public bool activeInHierarchy
		{
			get { return !m_Destroyed && m_Transform.root.m_GameObject.m_Place != Place.Asset && HierarchyActive; }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			Refresh();
		}

		/// <summary>Sends Awake/OnEnable or OnDisable where the active state changed, down the hierarchy.</summary>
		internal void Refresh()
		{
			bool live = activeInHierarchy;
			if (live != m_Live)
			{
				m_Live = live;
				foreach (Component c in m_Components.ToArray())
					if (m_Live == live && !c.m_Destroyed)
						c.SetLive(live);
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.m_GameObject.Refresh();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type) == null)
					AddComponent(r.m_Type);
			return Attach((Component)Activator.CreateInstance(componentType, true));
		}

		internal Component Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			EngineHost.s_Components.Add(c);
			if (c is MonoBehaviour mb)
				EngineHost.s_Behaviours.Add(mb);
			if (m_Live)
				c.SetLive(true);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T t)
					return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component c in m_Components)
				if (c is T t)
					found.Add(t);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		/// <summary>This object and its descendants, depth first.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.HierarchyActive)
				return;
			foreach (Component c in go.m_Components)
				if (c is T t)
					found.Add(t);
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.m_GameObject, includeInactive, found);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t is not null; t = t.m_Parent)
			{
				T c = t.m_GameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls the method on every MonoBehaviour of this object (disabled ones too); not on inactive objects.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in m_Components.ToArray())
					if (c is MonoBehaviour && !c.m_Destroyed)
						received |= Messages.Send(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>An active scene object by name, or by a path such as "Root/Child".</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/', 2);
			foreach (GameObject go in EngineHost.s_Objects)
				if (go.name == path[0] && go.m_Transform.m_Parent is null && go.activeInHierarchy)
				{
					Transform t = path.Length > 1 ? go.m_Transform.Find(path[1]) : go.m_Transform;
					if (t is not null && t.m_GameObject.activeInHierarchy)
						return t.m_GameObject;
				}
			if (path.Length == 1)
				foreach (GameObject go in EngineHost.s_Objects)
					if (go.name == name && go.activeInHierarchy)
						return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			// An unknown tag simply finds nothing; Unity throws a UnityException for a tag that is
			// not defined.
			foreach (GameObject go in EngineHost.s_Objects)
				if (go.m_Tag == tag && go.activeInHierarchy)
					found.Add(go);
			return found.ToArray();
		}
	}

	/// <summary>Message methods by name: any access modifier, declared on the type or a base type, 0 or 1 parameter.</summary>
	internal sealed class Messages
	{
		static readonly Dictionary<(Type, string), Messages> s_Cache = new Dictionary<(Type, string), Messages>();

		readonly MethodInfo m_Method;
		readonly bool m_HasArg;

		Messages(MethodInfo method)
		{
			m_Method = method;
			m_HasArg = method.GetParameters().Length == 1;
		}

		internal static Messages Find(Type type, string name)
		{
			if (s_Cache.TryGetValue((type, name), out Messages found))
				return found;
			MethodInfo method = null;
			for (Type t = type; t != null && method == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && (method == null || m.GetParameters().Length == 0))
						method = m;
			return s_Cache[(type, name)] = method == null ? null : new Messages(method);
		}

		/// <summary>Calls the message if the target has it; a returned IEnumerator runs as a coroutine. False when none.</summary>
		internal static bool Send(object target, string name, object arg)
		{
			Messages m = Find(target.GetType(), name);
			if (m == null)
				return false;
			if (m.Call(target, arg) is IEnumerator routine && target is MonoBehaviour mb)
				mb.StartCoroutine(routine);
			return true;
		}

		/// <summary>Exceptions thrown by game code are logged and recorded, and the engine goes on.</summary>
		internal object Call(object target, object arg)
		{
			try
			{
				return m_Method.Invoke(target, m_HasArg ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				EngineHost.Report(e.InnerException);
			}
			catch (ArgumentException e)
			{
				EngineHost.Report(e);
			}
			return null;
		}
	}
}
