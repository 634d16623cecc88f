// Stand-in for the Unity 4 engine (UnityEngine): objects, components, the frame loop, coroutines, messages,
// Instantiate/Destroy, tags, time, PlayerPrefs, input, scene loading and the plain components the scripts
// touch (audio, animation, renderer, camera, GUI elements). Nothing is drawn or played; Engine drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The player loop and scene registry that Unity's player would run; the host and tests drive it.</summary>
	public static class Engine
	{
		public const float Step = 1f / 60f;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Repeat> repeats = new List<Repeat>();
		static readonly List<Object> toDestroy = new List<Object>();
		static List<Action> later = new List<Action>();
		static string pendingLevel;
		internal static bool building;

		public static readonly List<Touch> Touches = new List<Touch>();
		public static readonly List<string> Errors = new List<string>();
		public static TextWriter Out = Console.Out;
		public static string SceneName { get; private set; }
		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		public static IEnumerable<T> Components<T>() where T : class
		{
			return objects.SelectMany(o => o.components).OfType<T>().ToArray();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void Seed(int seed) { Random.rng = new System.Random(seed); }

		public static string PrefsPath
		{
			get { return PlayerPrefs.path; }
			set { PlayerPrefs.Load(value); }
		}

		public static void Error(string message)
		{
			Errors.Add(message);
			Console.Error.WriteLine("error: " + message);
		}

		public static void Later(Action a) { later.Add(a); }

		/// <summary>Everything back to a fresh player: no scene, time 0, no touches, no errors.</summary>
		public static void Reset()
		{
			Clear();
			Time.Reset();
			Touches.Clear();
			Errors.Clear();
			later.Clear();
			pendingLevel = null;
			SceneName = null;
			// the plug-ins' own state goes too: a fresh player
			BillingStore.PayForTests(0);
			MobileNativeRateUs.Open = null;
			Advertisements.Advertisement.initialized = false;
		}

		static void Clear()
		{
			foreach (GameObject go in objects.ToArray()) go.destroyed = true;
			objects.Clear();
			routines.Clear();
			repeats.Clear();
			toDestroy.Clear();
		}

		internal static void LoadLevel(string name) { pendingLevel = name; }

		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Error("scene '" + name + "' is not known (no builder)");
				return;
			}
			Clear();
			later.Clear();
			SceneName = name;
			building = true;
			try { build(); }
			finally { building = false; }
			// fields are all set now, as from a scene file: wake the scene
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray())
				go.Activate();
		}

		public static void MakePrefab(GameObject go)
		{
			foreach (GameObject g in go.Tree())
			{
				g.prefab = true;
				objects.Remove(g);
			}
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Step);
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Frame()
		{
			Time.Advance();
			foreach (MonoBehaviour mb in Live()) if (!mb.started) { mb.started = true; mb.Call("Start"); }
			foreach (MonoBehaviour mb in Live()) if (mb.started) mb.Call("Update");
			foreach (Repeat r in repeats.ToArray()) r.Tick();
			foreach (Routine r in routines.ToArray()) r.Tick();
			// Trigger and collision messages come here, after Update and the coroutines; in Unity
			// they come from the fixed physics step, before Update.
			Physics.Step();
			foreach (MonoBehaviour mb in Live()) if (mb.started) mb.Call("LateUpdate");
			List<Action> now = later;
			later = new List<Action>();
			foreach (Action a in now) Safe(a);
			foreach (Object o in toDestroy.ToArray()) o.DestroyNow();
			toDestroy.Clear();
			foreach (Touch t in Touches.ToArray()) if (t.phase == TouchPhase.Ended) Touches.Remove(t);
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		// behaviours that get frames now; each is checked again as it is reached
		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && mb.isActiveAndEnabled) yield return mb;
				}
		}

		internal static void Safe(Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Error(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}

		internal static void Destroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		string objName;
		public virtual string name { get { return objName; } set { objName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { if (obj != null) Engine.Destroy(obj); }

		internal virtual void DestroyNow() { destroyed = true; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject copy = Cloner.Clone(source);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.Activate();
			if (original is Component) return copy.GetComponent(original.GetType());
			return copy;
		}
	}

	/// <summary>Deep copy of an object tree; references inside the tree point at the copies.</summary>
	static class Cloner
	{
		/// <summary>
		/// Fields declared in these classes are not copied, Behaviour's enabled flag among them, so
		/// a clone of a disabled behaviour starts enabled; Unity's Instantiate keeps the source's
		/// enabled state.
		/// </summary>
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		public static GameObject Clone(GameObject source)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Shell(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			// a copy has not been seen by a camera yet
			foreach (Renderer r in map.Values.OfType<Renderer>()) r.seen = false;
			return copy;
		}

		static GameObject Shell(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, parent, source.activeSelf);
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			Transform t = go.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			map[source.transform] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children.ToArray()) Shell(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type type = from.GetType(); type != null && !engineBases.Contains(type); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, Map(f.GetValue(from), map));
		}

		static object Map(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (value is Material) return ((Material)value).Copy();
			Array array = value as Array;
			if (array != null)
			{
				Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) a.SetValue(Map(array.GetValue(i), map), i);
				return a;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(value.GetType());
				foreach (object o in list) l.Add(Map(o, map));
				return l;
			}
			return value;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		bool activeSelfValue = true;
		string tagValue = "Untagged";
		Transform transformValue;

		public int layer;
		public string tag { get { return tagValue; } set { tagValue = value; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null, true) { }

		internal GameObject(string name, Transform parent, bool active)
		{
			this.name = name;
			activeSelfValue = active;
			transformValue = new Transform();
			Attach(transformValue);
			if (parent != null)
			{
				prefab = parent.gameObject.prefab;
				transformValue.SetParentRaw(parent);
			}
			if (!prefab) Engine.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		// the engine calls lifecycle methods only on scene objects outside a scene build
		internal bool Running { get { return !prefab && !Engine.building && activeInHierarchy; } }

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool was = activeInHierarchy;
			if (was) Deactivate();
			activeSelfValue = value;
			if (!was) Activate();
		}

		public void SetActiveRecursively(bool state)
		{
			bool was = activeInHierarchy;
			if (was && !state) Deactivate();
			foreach (GameObject g in Tree()) g.activeSelfValue = state;
			if (!was && state) Activate();
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Tree()) yield return g;
		}

		// Awake (once) and OnEnable for every component that has just become active
		internal void Activate()
		{
			if (!Running) return;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && activeInHierarchy) mb.Wake();
			}
			foreach (Transform child in transform.children.ToArray())
				if (activeInHierarchy) child.gameObject.Activate();
		}

		internal void Deactivate()
		{
			if (!Running) return;
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeSelf) child.gameObject.Deactivate();
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) mb.Sleep();
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (Running && c is MonoBehaviour) ((MonoBehaviour)c).Wake();
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (c is T && !c.destroyed) return c as T;
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			return Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Engine.Error("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		// inactive objects get no messages
		internal bool Deliver(string methodName, object value)
		{
			if (destroyed || !activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && ((MonoBehaviour)c).Call(methodName, value, true)) received = true;
			return received;
		}

		public static GameObject Find(string name)
		{
			// Only the exact name of an active object matches, the first in the engine's object
			// list; Unity's Find also takes a path (a parent's name, a slash, then the child's
			// name), which finds nothing here.
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) Deactivate();
			if (transform.parent != null) transform.parent.children.Remove(transform);
			foreach (GameObject g in Tree().ToArray())
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
				Engine.objects.Remove(g);
				Engine.routines.RemoveAll(r => r.owner.go == g);
				Engine.repeats.RemoveAll(r => r.owner.go == g);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }

		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return go.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		public void SendMessageUpwards(string methodName, object value)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.Deliver(methodName, value)) received = true;
			if (!received) Engine.Error("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is MonoBehaviour && go.activeInHierarchy) ((MonoBehaviour)this).Sleep();
			destroyed = true;
			go.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (value == enabledValue) return;
				enabledValue = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || go == null || !go.Running) return;
				if (value) mb.Wake();
				else mb.Call("OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && go != null && go.Running; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

		public bool useGUILayout { get; set; }

		public static void print(object message) { Debug.Log(message); }

		// Awake once, then OnEnable while enabled and still active
		internal void Wake()
		{
			if (!awoken) { awoken = true; Call("Awake"); }
			if (enabled && go.activeInHierarchy) Call("OnEnable");
		}

		// a deactivated or destroyed behaviour: its coroutines stop (invokes go on until CancelInvoke or Destroy), then OnDisable
		internal void Sleep()
		{
			StopAllCoroutines();
			if (enabled) Call("OnDisable");
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo[] found;
			if (!methods.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
				methods[key] = found = list.ToArray();
			}
			return found;
		}

		internal bool Call(string name) { return Call(name, null, false); }

		// a message: the method of that name with one fitting parameter, or none (the value is then dropped)
		internal bool Call(string name, object value, bool message)
		{
			MethodInfo[] found = Methods(GetType(), name);
			if (found.Length == 0) return false;
			Func<MethodInfo, bool> takesValue = x => x.GetParameters().Length == 1 && (value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			MethodInfo m = value == null
				? found.FirstOrDefault(x => x.GetParameters().Length == 0) ?? (message ? found.FirstOrDefault(takesValue) : null)
				: found.FirstOrDefault(takesValue) ?? found.FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null)
			{
				Engine.Error("Failed to call function " + name + " of class " + GetType().Name + " with the value given");
				return true;
			}
			object result = null;
			Engine.Safe(() => result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null));
			if (result is IEnumerator) StartCoroutine((IEnumerator)result);
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Routine r = new Routine(this, routine, null);
			r.Run();
			if (!r.done) Engine.routines.Add(r);
			return r.handle;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Methods(GetType(), methodName).FirstOrDefault(x => x.ReturnType == typeof(IEnumerator));
			if (m == null)
			{
				Engine.Error("Coroutine '" + methodName + "' couldn't be started (" + GetType().Name + ")");
				return null;
			}
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			Routine r = new Routine(this, e, methodName);
			r.Run();
			if (!r.done) Engine.routines.Add(r);
			return r.handle;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Routine r in Engine.routines.Where(r => r.owner == this && r.name == methodName).ToArray()) r.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Routine r in Engine.routines.Where(r => r.owner == this).ToArray()) r.Stop();
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.repeats.Add(new Repeat { owner = this, name = methodName, next = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.repeats.RemoveAll(r => r.owner == this && r.name == methodName);
		}
	}

	class Repeat
	{
		public MonoBehaviour owner;
		public string name;
		public float next, rate;

		public void Tick()
		{
			if (owner.destroyed || Time.time < next) return;
			next = rate > 0 ? next + rate : float.MaxValue;
			if (owner.isActiveAndEnabled || owner.gameObject.activeInHierarchy) owner.Call(name);
		}
	}

	/// <summary>A running coroutine: an enumerator and what its last yield waits for.</summary>
	class Routine
	{
		public readonly MonoBehaviour owner;
		public readonly string name;
		public readonly Coroutine handle = new Coroutine();
		public bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waiting;
		float until;
		int ranFrame = -1;

		public Routine(MonoBehaviour owner, IEnumerator e, string name)
		{
			this.owner = owner;
			this.name = name;
			stack.Push(e);
		}

		public void Stop()
		{
			done = true;
			handle.done = true;
			Engine.routines.Remove(this);
		}

		public void Tick()
		{
			if (done) return;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Stop(); return; }
			if (ranFrame == Time.frameCount) return;
			if (waiting is WaitForSeconds && Time.time < until) return;
			if (waiting is WWW && !((WWW)waiting).isDone) return;
			if (waiting is Coroutine && !((Coroutine)waiting).done) return;
			Run();
		}

		public void Run()
		{
			ranFrame = Time.frameCount;
			while (stack.Count > 0)
			{
				IEnumerator e = stack.Peek();
				bool more = false;
				Engine.Safe(() => more = e.MoveNext());
				if (done) return;
				if (!more)
				{
					stack.Pop();
					continue;
				}
				waiting = e.Current;
				if (waiting is IEnumerator)
				{
					stack.Push((IEnumerator)waiting);
					continue;
				}
				if (waiting is WaitForSeconds) until = Time.time + ((WaitForSeconds)waiting).seconds;
				return;
			}
			done = true;
			handle.done = true;
			Engine.routines.Remove(this);
		}
	}

	public class YieldInstruction { }
	public class Coroutine : YieldInstruction { internal bool done; }
	public class AsyncOperation : YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>No network here: every request finishes on a later frame with an error and no text.</summary>
	public class WWW
	{
		internal bool isDone;
		public string error { get; private set; }
		public string text { get; private set; }

		public WWW(string url)
		{
			Engine.Later(() => { error = "no network here (" + url + ")"; text = ""; isDone = true; });
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		public Transform parent
		{
			get { return parentValue; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				GameObject g0 = gameObject;
				bool was = g0.activeInHierarchy;
				bool willBe = g0.activeSelf && (value == null || value.gameObject.activeInHierarchy);
				if (was && !willBe) g0.Deactivate();
				SetParentRaw(value);
				position = p;
				rotation = r;
				if (value != null && value.gameObject.prefab != g0.prefab)
					foreach (GameObject g in g0.Tree())
					{
						g.prefab = value.gameObject.prefab;
						if (g.prefab) Engine.objects.Remove(g);
						else Engine.objects.Add(g);
					}
				if (!was && g0.activeInHierarchy) g0.Activate();
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = value;
			if (value != null) value.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPos : parentValue.TransformPoint(localPos); }
			set { localPos = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRot : parentValue.rotation * localRot; }
			set { localRot = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		// Unity's default: relative to self
		public void Translate(Vector3 translation) { position += TransformDirection(translation); }
		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		static float scale = 1f;
		public static float timeScale { get { return scale; } set { scale = value; } }

		internal static void Advance()
		{
			// deltaTime is always Engine.Step (1/60 s) times timeScale, and realtimeSinceStartup
			// grows by 1/60 s each frame; in Unity both follow the real clock. At timeScale 0.5,
			// each frame adds about 0.0083 s to time.
			deltaTime = Engine.Step * scale;
			time += deltaTime;
			realtimeSinceStartup += Engine.Step;
			frameCount++;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0;
			frameCount = 0;
			scale = 1f;
		}
	}

	/// <summary>Int and string keys, kept in a plain text file ("i key value" / "s key value" a line).</summary>
	public static class PlayerPrefs
	{
		internal static string path;
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);

		public static IDictionary<string, object> All { get { return values; } }

		internal static void Load(string file)
		{
			path = file;
			values.Clear();
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split(new[] { '\t' }, 3);
				if (parts.Length < 3) continue;
				string key = Uri.UnescapeDataString(parts[1]);
				if (parts[0] == "i") values[key] = int.Parse(parts[2]);
				else values[key] = Uri.UnescapeDataString(parts[2]);
			}
		}

		static void Save()
		{
			if (path == null) return;
			File.WriteAllLines(path, values.Select(p => (p.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" + (p.Value is int ? p.Value.ToString() : Uri.EscapeDataString((string)p.Value))));
		}

		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		/// <summary>
		/// Each Set and DeleteAll rewrites the whole file at once; Unity keeps changes in memory
		/// until PlayerPrefs.Save or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value; Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		/// <summary>
		/// This only prints the address to Engine.Out; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.Out.WriteLine("OpenURL " + url); }
	}

	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		/// <summary>
		/// The size is a fixed 1280 x 720 whatever the orientation, which is only stored; in Unity
		/// these follow the device's screen and turn with it.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static ScreenOrientation orientation { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static int touchCount { get { return Engine.Touches.Count; } }
		public static Touch GetTouch(int index) { return Engine.Touches[index]; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Out.WriteLine(message); }
		/// <summary>
		/// This draws nothing; Unity draws the line in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Resources
	{
		// missing sound: a blank clip named by its path
		public static Object Load(string path) { return new AudioClip { name = path }; }
		/// <summary>
		/// This frees nothing and returns a bare operation, so a coroutine that yields it resumes
		/// on the next frame; Unity unloads the unused assets and resumes the coroutine when that
		/// is done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class AudioClip : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
		public Color color { get; set; }
		internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		internal readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }

		internal Material Copy()
		{
			Material m = new Material { mainTexture = mainTexture, color = color, name = name };
			foreach (KeyValuePair<string, Vector2> p in offsets) m.offsets[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in scales) m.scales[p.Key] = p.Value;
			return m;
		}
	}

	public class Renderer : Component
	{
		Material materialValue;
		internal bool seen;
		public bool enabled = true;
		public Material material { get { return materialValue ?? (materialValue = new Material { color = Color.white }); } set { materialValue = value; } }
	}

	public class SkinnedMeshRenderer : Renderer { }
	public class MeshRenderer : Renderer { }

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, because no sound runs out here; in Unity it turns false
		/// when a clip that does not loop finishes.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationState
	{
		public float speed = 1f;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState();
				return s;
			}
		}
		/// <summary>
		/// Play always returns true, and the name stays until Stop; Unity's Play returns false when
		/// there is no clip to play.
		/// </summary>
		public bool Play() { playing = playing ?? "default"; return true; }
		public bool Play(string animation) { playing = animation; return true; }
		public void Stop() { playing = null; }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	/// <summary>
	/// States as the scene gives them: which bool value or Play enters which state, and how long it lasts;
	/// a timed state ends back in the rest state.
	/// </summary>
	public class Animator : Behaviour
	{
		public string restState = "Idle";
		readonly Dictionary<string, string> onBool = new Dictionary<string, string>();
		readonly Dictionary<string, float> lengths = new Dictionary<string, float>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string current;
		float endsAt;

		/// <summary>Scene data: state `state` lasts `seconds` (0: until the next change); entered when bool `boolName` is set to `value`.</summary>
		public void AddState(string state, float seconds, string boolName = null, bool value = true)
		{
			lengths[state] = seconds;
			if (boolName != null) onBool[boolName + "=" + value] = state;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
			string state;
			if (onBool.TryGetValue(name + "=" + value, out state)) Enter(state);
		}

		public bool GetBool(string name) { bool b; return bools.TryGetValue(name, out b) && b; }

		public void Play(string stateName) { Enter(stateName); }
		/// <summary>
		/// layer and normalizedTime are ignored and the state starts from its beginning; Unity
		/// plays the state on that layer from that normalized time.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); }

		void Enter(string state)
		{
			current = state;
			float length;
			endsAt = lengths.TryGetValue(state, out length) && length > 0 ? Time.time + length : float.MaxValue;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (current != null && Time.time >= endsAt) current = null;
			return new AnimatorStateInfo { state = current ?? restState };
		}
	}

	public class Camera : Behaviour
	{
		public float depth;
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get { return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			// This always uses the orthographic view over the whole screen, whatever orthographic
			// and rect hold; Unity projects in perspective when orthographic is false and maps
			// into the camera's rect. A point orthographicSize above an unturned, unscaled camera
			// lands at y 720.
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = transform.InverseTransformPoint(p);
			float x = (local.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width;
			float y = (local.y / orthographicSize + 1f) * 0.5f * Screen.height;
			return new Vector3(x, y, local.z);
		}
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public Vector2 pixelOffset;
		public string text;
		/// <summary>
		/// This gives a zero-size rectangle at pixelOffset; Unity gives the screen area that the
		/// drawn text covers.
		/// </summary>
		public Rect GetScreenRect() { return new Rect(pixelOffset.x, pixelOffset.y, 0, 0); }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true from then on; Unity's turns false when the system has finished.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public sealed class HideInInspector : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
}
