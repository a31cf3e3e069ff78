// Stand-in for the Unity engine: objects, components, transforms, messages and Instantiate, run headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static Object Instantiate(Object original) => Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Clone(original);
			Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
			t.position = position;
			t.localEulerAngles = rotation.eulerAngles;
			return o;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

		static Object Clone(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Texture2D texture) return texture.Copy();
			GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = source.CopyHierarchy(map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, pair.Value, map);
			// Only the position is turned into world space; the angle and scale stay the source's
			// local ones, where Unity's clone keeps the original's world rotation.
			copy.transform.localPosition = source.transform.position;
			copy.Activate();
			return original is GameObject ? copy : map[original];
		}

		internal static bool IsSerializable(Type t) =>
			t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| (t.IsArray && IsSerializable(t.GetElementType()))
			|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]))
			|| (t.IsClass && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false));

		// Unity's serializer leaves no serialized string, array, list or [Serializable] object null.
		internal static void FillSerialized(object o)
		{
			foreach (var f in SerializedFields(o.GetType()))
			{
				if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsValueType) continue;
				Type t = f.FieldType;
				object v = t == typeof(string) ? string.Empty : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t);
				if (!t.IsArray && t != typeof(string) && !t.IsGenericType) FillSerialized(v);
				f.SetValue(o, v);
			}
		}

		static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			for (; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.Name.Contains("<") && IsSerializable(f.FieldType))
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (var f in SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) nl.Add(CopyValue(e, map));
					return nl;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || !t.IsDefined(typeof(SerializableAttribute), false)) return v;
			object n = Activator.CreateInstance(t);
			CopyFields(v, n, map);
			return n;
		}

		public static void Destroy(Object obj, float t = 0) { if (obj) Player.Destroy(obj, Time.time + t); }
		public static void DestroyImmediate(Object obj) { if (obj) Player.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target is GameObject go ? go : ((Component)target).gameObject;
			// A child's whole root is kept here, where Unity logs a warning and keeps nothing
			// unless the object is a root.
			g.transform.root.gameObject.keep = true;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Player.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray();
			var arr = (Object[])Array.CreateInstance(type, found.Length);
			Array.Copy(found, arr, found.Length);
			return arr;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep, prefab, awoken;
		bool active = true;
		/// <summary>
		/// Any string is taken as a tag here, where Unity throws for a tag not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name = "New Game Object") : this(name, false) { }
		GameObject(string name, bool prefab)
		{
			this.name = name;
			this.prefab = prefab;
			components.Add(new Transform { gameObject = this });
			if (!prefab) { Player.objects.Add(this); awoken = true; }
		}
		// The player's part builds prefabs with this: an object outside the running scene that gets no calls.
		public static GameObject Prefab(string name, GameObject parent = null)
		{
			var g = new GameObject(name, true);
			if (parent) g.transform.parent = parent.transform;
			return g;
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool inScene => !transform.root.gameObject.prefab && !destroyed;

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Activate();
		}

		internal void Activate()
		{
			if (!inScene || !activeInHierarchy) return;
			foreach (var g in transform.Hierarchy().ToList())
				if (g.activeInHierarchy)
					foreach (var c in g.components.ToList())
						if (c is MonoBehaviour mb) mb.Wake();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			FillSerialized(c);
			components.Add(c);
			if (inScene && activeInHierarchy && c is MonoBehaviour mb) mb.Wake();
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T[] GetComponentsInChildren<T>() => transform.Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();

		/// <summary>
		/// Only whole names match here; Unity also takes a path with '/' and walks down the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Player.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (var c in components.ToList())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = Player.FindMethod(c.GetType(), methodName);
				if (m == null) continue;
				found = true;
				var ps = m.GetParameters();
				m.Invoke(c, ps.Length == 0 ? null : new[] { value ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) });
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		internal GameObject CopyHierarchy(Dictionary<Object, Object> map, GameObject parent = null)
		{
			var g = new GameObject(name, true) { tag = tag, layer = layer, active = active };
			map[this] = g;
			map[transform] = g.transform;
			Transform t = transform, n = g.transform;
			n.localPosition = t.localPosition; n.localEulerAngles = t.localEulerAngles; n.localScale = t.localScale;
			if (parent) { n.parentT = parent.transform; parent.transform.children.Add(n); }
			foreach (var c in components)
				if (!(c is Transform) && !c.destroyed)
				{
					var nc = (Component)Activator.CreateInstance(c.GetType());
					nc.gameObject = g;
					if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
					g.components.Add(nc);
					map[c] = nc;
				}
			foreach (var child in t.children.ToList())
				child.gameObject.CopyHierarchy(map, g);
			if (parent == null)
			{
				foreach (var x in g.transform.Hierarchy()) { x.prefab = false; Player.objects.Add(x); x.awoken = true; }
			}
			return g;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get => go; internal set { go = value; } }
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public Component[] GetComponentsInChildren(Type type) => go.GetComponentsInChildren<Component>().Where(type.IsInstanceOfType).ToArray();
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;
		public static void print(object message) => Debug.Log(message);

		internal void Wake()
		{
			if (awake || destroyed) return;
			awake = true;
			// Only Awake is sent; this stub never sends OnEnable or OnDisable, which Unity sends
			// when a script or its object turns on or off.
			Player.Call(this, "Awake");
		}
	}

	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = Vector3.one;

		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return gameObject;
			foreach (var c in children.ToList())
				foreach (var g in c.Hierarchy()) yield return g;
		}

		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Transform parent
		{
			get => parentT;
			set
			{
				Vector3 pos = position, scale = lossyScale;
				float angle = worldAngle;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				position = pos;
				localEulerAngles.z = angle - (value == null ? 0 : value.worldAngle);
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				if (value != null && gameObject.inScene) gameObject.Activate();
			}
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		float worldAngle => localEulerAngles.z + (parentT == null ? 0 : parentT.worldAngle);
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

		static Vector3 RotateZ(Vector3 v, float deg)
		{
			double r = deg * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
			return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			// Transforms here are 2D: only the z angle rotates points, and the x and y angles,
			// which Unity uses in a full 3D rotation, have no effect.
			Vector3 q = localPosition + RotateZ(Vector3.Scale(p, localScale), localEulerAngles.z);
			return parentT == null ? q : parentT.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 p = (parentT == null ? w : parentT.InverseTransformPoint(w)) - localPosition;
			p = RotateZ(p, -localEulerAngles.z);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}

		public void Translate(Vector3 v, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? v : RotateZ(v, worldAngle);
		}

		public void Rotate(Vector3 euler, Space relativeTo = Space.Self) { localEulerAngles += euler; }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		// The player's part hands in what the game's Resources folder would hold.
		public static void Add(string path, Object asset) { loaded[path] = asset; }
		public static Object Load(string path) => loaded.TryGetValue(path, out var o) && o ? o : null;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}
}

namespace UnityEngine.Events { internal class UnityEventsNamespace { } }
namespace UnityEngine.EventSystems { internal class EventSystemsNamespace { } }
namespace UnityEngine.UI { internal class UINamespace { } }
