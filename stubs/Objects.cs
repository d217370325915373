// A stand-in for the Unity engine (UnityEngine), not the real one: objects, components, the
// transform hierarchy, time, input and the frame loop that calls the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;
		public static T Instantiate<T>(T original) where T : Object => Engine.Copy(original, null, true);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Engine.Copy(original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object => Engine.Copy(original, parent, false, (position, rotation));
		public static void Destroy(Object obj) => Engine.Destroy(obj);
		public static T[] FindObjectsOfType<T>() where T : Component => Engine.live.OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public int layer;
		public Transform transform { get; }
		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			transform = (Transform)Engine.Attach(this, components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				AddComponent(type);
		}
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			// Only Awake runs on activation; Unity also calls OnEnable, and OnDisable on
			// deactivation, which this engine never calls.
			if (!was && activeInHierarchy)
				foreach (Component c in GetComponentsInChildren<Component>().ToList())
					Engine.Wake(c);
		}
		public Component AddComponent(Type type)
		{
			Component c = Engine.Attach(this, (Component)Activator.CreateInstance(type));
			Engine.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public IEnumerable<T> GetComponentsInChildren<T>(bool includeInactive = false) => !includeInactive && !activeInHierarchy ? Enumerable.Empty<T>()
			: components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive)));
		public T GetComponentInParent<T>()
		{
			// Inactive objects are searched too; Unity's GetComponentInParent skips them unless
			// told to include them.
			for (Transform t = transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.components)
					if (c is T found) return found;
			return default;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public class Transform : Component
	{
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Transform GetChild(int index) => children[index];
		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			// Only position and rotation are kept; Unity's SetParent with worldPositionStays also
			// keeps the world scale.
			Vector3 p = position;
			Quaternion r = rotation;
			parent?.children.Remove(this);
			parent = newParent;
			parent?.children.Add(this);
			if (!worldPositionStays) return;
			position = p;
			rotation = r;
		}
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
			set => localPosition = parent == null ? value : Vector3.Divide(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale);
		}
		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}
		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
		public Vector3 forward => rotation * Vector3.forward;
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta, pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Equal to localPosition whatever the anchors; Unity measures it from the anchors.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }
	}

	/// <summary>
	/// Input as the caller that plays the scene sets it; a press or release counts for one frame.
	/// </summary>
	public static class Input
	{
		static bool held, released;
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; set; }
		public static void SetMouseButton(bool down) { released = held && !down; held = down; }
		public static void PressKey(KeyCode key) => pressed.Add(key);
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonUp(int button) => button == 0 && released;
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
		/// <summary>
		/// The set value is returned at once; Unity smooths keyboard axes toward it over several
		/// frames.
		/// </summary>
		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
		internal static void EndFrame(bool all = false)
		{
			released = false;
			pressed.Clear();
			if (!all) return;
			held = false;
			axes.Clear();
		}
	}

	/// <summary>
	/// The engine's part: the live components and the frame loop that calls the scripts.
	/// </summary>
	public static class Engine
	{
		class Routine { public MonoBehaviour owner; public IEnumerator steps; public int frame; }

		internal static List<Component> live = new List<Component>();
		static List<Routine> routines = new List<Routine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static float fixedTime;

		/// <summary>
		/// Plays one frame: fixed steps with the physics after each, Update, coroutines, the
		/// navigation agents, LateUpdate.
		/// </summary>
		public static void Frame(float seconds)
		{
			// No cap on fixed steps per frame, unlike Unity's maximumDeltaTime.
			for (fixedTime += seconds; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Run("FixedUpdate");
				foreach (Rigidbody body in Live<Rigidbody>())
					body.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = seconds;
			Time.frameCount++;
			Run("Update");
			foreach (Routine r in routines.Where(r => r.frame < Time.frameCount).ToList())
			{
				// Whatever a step yields, it resumes next frame; Unity waits as the yielded value
				// asks, such as WaitForSeconds.
				if (!r.owner || !r.owner.gameObject.activeInHierarchy || !r.steps.MoveNext())
					routines.Remove(r);
				else
					r.frame = Time.frameCount;
			}
			foreach (AI.NavMeshAgent agent in Live<AI.NavMeshAgent>().Where(a => a.isActiveAndEnabled))
				agent.Step(seconds);
			Run("LateUpdate");
			Input.EndFrame();
		}

		internal static void Clear()
		{
			// OnDestroy is not called and the GameObjects are not marked, so they still test true;
			// Unity destroys both and calls OnDestroy.
			live.ForEach(c => c.destroyed = true);
			live.Clear();
			routines.Clear();
			fixedTime = 0;
			Input.EndFrame(true);
		}

		static List<T> Live<T>() => live.OfType<T>().Where(c => (c as Component).gameObject.activeInHierarchy).ToList();

		static void Run(string method)
		{
			foreach (MonoBehaviour m in live.OfType<MonoBehaviour>().ToList())
			{
				if (m.isActiveAndEnabled && !m.started)
				{
					m.started = true;
					Call(m, "Start");
				}
				if (m.isActiveAndEnabled)
					Call(m, method);
			}
		}

		static void Call(MonoBehaviour m, string method)
		{
			if (!methods.TryGetValue((m.GetType(), method), out MethodInfo info))
				methods[(m.GetType(), method)] = info = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			info?.Invoke(m, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal static void Wake(Component c)
		{
			if (c is MonoBehaviour m && !m.awoken && c.gameObject.activeInHierarchy)
			{
				m.awoken = true;
				Call(m, "Awake");
			}
		}

		internal static Component Attach(GameObject g, Component c)
		{
			c.gameObject = g;
			g.components.Add(c);
			live.Add(c);
			return c;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			if (steps.MoveNext())
				routines.Add(new Routine { owner = owner, steps = steps, frame = Time.frameCount });
		}

		internal static void Destroy(Object obj)
		{
			if (obj is Component c)
			{
				// Takes effect at once and calls no OnDestroy; Unity destroys at the end of the
				// frame and calls it.
				c.destroyed = true;
				live.Remove(c);
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject g = (GameObject)obj;
			foreach (Transform child in g.transform.children.ToList())
				Destroy(child.gameObject);
			g.components.ForEach(component => { component.destroyed = true; live.Remove(component); });
			g.destroyed = true;
			g.transform.parent?.children.Remove(g.transform);
		}

		/// <summary>
		/// Copies the whole hierarchy with every component; serialized fields that refer into the
		/// original point at their copies, the others start fresh. Awake runs after that.
		/// </summary>
		internal static T Copy<T>(T original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? pose = null) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, map);
			foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
				for (Type type = pair.Key.GetType(); type != typeof(Object); type = type.BaseType)
					foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !typeof(IDictionary).IsAssignableFrom(f.FieldType))
						{
							object value = f.GetValue(pair.Key);
							// Arrays and lists are shared with the original; Unity gives the copy
							// its own copies of serialized arrays and lists.
							f.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
						}
			if (worldPositionStays)
			{
				copy.transform.localPosition = source.transform.position;
				copy.transform.localRotation = source.transform.rotation;
			}
			copy.transform.SetParent(parent, worldPositionStays);
			if (pose.HasValue)
			{
				copy.transform.position = pose.Value.position;
				copy.transform.rotation = pose.Value.rotation;
			}
			copy.SetActive(source.activeSelf);
			return (T)map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			// The copy keeps the source's name; Unity appends "(Clone)".
			GameObject copy = new GameObject(source.name, source.transform.GetType()) { layer = source.layer, active = false };
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Where(c => c is not Transform))
				map[c] = Attach(copy, (Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = Clone(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
				childCopy.active = child.gameObject.active;
			}
			return copy;
		}
	}
}
