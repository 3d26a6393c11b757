// Stand-in of the Unity engine's player loop: messages in Unity's order, coroutines, deferred Destroy and
// Instantiate's cloning. The example host drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static int suspended;
		internal static SceneData building;
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Action> pending = new List<Action>();
		private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Exceptions thrown by the scripts' messages; Unity logs them and goes on.</summary>
		public static readonly List<Exception> errors = new List<Exception>();

		/// <summary>Destroys everything and starts the clock again, as a new run of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in AllObjects().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			behaviours.Clear();
			coroutines.Clear();
			pending.Clear();
			errors.Clear();
			SceneManager.Reset();
			Resources.assets.Clear();
			Time.Reset();
			Input.Reset();
			Application.targetFrameRate = -1;
		}

		/// <summary>Sends a message (OnTriggerEnter2D, OnCollisionEnter2D...) to each enabled script on the object that has it.</summary>
		public static void Send(GameObject go, string message, params object[] args)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (b.enabledState) Call(b, message, args);
			}
		}

		internal static void Call(MonoBehaviour b, string message, params object[] args)
		{
			Type type = b.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
			{
				method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[(type, message)] = method;
			}
			if (method == null || b.destroyed) return;
			try
			{
				method.Invoke(b, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				errors.Add(e.InnerException);
				Console.Error.WriteLine(e.InnerException);
			}
		}

		/// <summary>Brings the scripts of an object and its children in line with their active and enabled state.</summary>
		internal static void Refresh(GameObject go)
		{
			if (suspended > 0 || go.destroyed) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (go.live && !b.awoken)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
				bool shouldEnable = go.live && b.enabled && !b.destroyed;
				if (shouldEnable != b.enabledState)
				{
					b.enabledState = shouldEnable;
					Call(b, shouldEnable ? "OnEnable" : "OnDisable");
				}
			}
			foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			foreach (SceneData scene in SceneManager.scenes.Append(SceneManager.dontDestroyOnLoad).ToList())
			{
				foreach (GameObject root in scene.roots.ToList())
				{
					foreach (GameObject go in Tree(root)) yield return go;
				}
			}
		}

		public static IEnumerable<GameObject> Tree(GameObject root) =>
			new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

		internal static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>())
			{
				if (b.enabledState)
				{
					b.enabledState = false;
					Call(b, "OnDisable");
				}
				if (b.awoken) Call(b, "OnDestroy");
				behaviours.Remove(b);
			}
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			go.transform.parentTransform?.children.Remove(go.transform);
			go.MoveTo(null);
		}

		internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name + (parent == null ? "(Clone)" : ""), source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Where(c => !(c is Transform))) map[c] = copy.AddComponent(c.GetType());
			if (parent != null) copy.transform.SetParent(parent);
			foreach (Transform child in source.transform.children) Clone(child.gameObject, copy.transform, map);
			if (parent == null)
			{
				foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList()) CopyFields(pair.Key, pair.Value, map);
			}
			return copy;
		}

		private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unity's Instantiate copies only serialized fields (public or marked
					// SerializeField) and gives the clone its own lists, arrays and serializable
					// classes. This copies every instance field that is neither readonly nor
					// NonSerialized, private ones included. The clone shares with the original any
					// list, plain-type array or other reference that is not a mapped Object.
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
					object value = f.GetValue(from);
					if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
					else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
					{
						var copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
						}
						value = copy;
					}
					f.SetValue(to, value);
				}
			}
		}

		internal static bool Step(Coroutine co)
		{
			if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
			{
				co.done = true;
				return false;
			}
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return false;
				}
			}
			catch (Exception e)
			{
				errors.Add(e);
				Console.Error.WriteLine(e);
				co.done = true;
				return false;
			}
			co.wait = co.routine.Current;
			co.yieldFrame = Time.frameCount;
			if (co.wait is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
			return true;
		}

		private static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.yieldFrame >= Time.frameCount) return false;
			switch (co.wait)
			{
				case WaitForSeconds _: return Time.time >= co.resumeAt;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
				default: return true;
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (!co.done && Ready(co, endOfFrame)) Step(co);
			}
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		private static void Run(string message)
		{
			if (message != "Start")
			{
				Run("Start");
			}
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (!b.enabledState || b.destroyed) continue;
				if (message == "Start")
				{
					if (b.started) continue;
					b.started = true;
				}
				Call(b, message);
			}
		}

		/// <summary>One frame: loads, Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, Destroy.</summary>
		public static void Frame()
		{
			Time.Advance();
			Input.NextFrame();
			foreach (Action action in pending.ToList())
			{
				pending.Remove(action);
				action();
			}
			// Unity runs FixedUpdate on a fixed time step, zero or several times in a frame. This
			// stub runs it exactly once per frame, whatever the frame's length.
			Run("FixedUpdate");
			Run("Update");
			RunCoroutines(false);
			Run("LateUpdate");
			RunCoroutines(true);
			foreach (GameObject go in AllObjects().Where(g => g.destroyAt >= 0 && g.destroyAt <= Time.time).ToList()) DestroyNow(go);
		}

		/// <summary>Runs frames until the clock has gone on by the given seconds.</summary>
		public static void Wait(float seconds)
		{
			float end = Time.time + seconds;
			do Frame(); while (Time.time < end - 1e-4f);
		}
	}
}
