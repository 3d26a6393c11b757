// Stand-in of the Unity engine's objects: Object with Unity's null, GameObject, Component, Behaviour,
// MonoBehaviour with its messages and coroutines, Transform and RectTransform. Only what the scripts call,
// plus what the example host needs to build scenes and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		[NonSerialized] internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		private static bool IsNull(Object o) => o is null || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o is null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			Engine.suspended++;
			GameObject copy = Engine.Clone(source, null, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.suspended--;
			Engine.Refresh(copy);
			return map[original];
		}

		public static void Destroy(Object obj, float t = 0)
		{
			// Only a live GameObject is scheduled. A component passed here is ignored, while Unity
			// removes that component from its object.
			if (obj is GameObject go && go && go.destroyAt < 0) go.destroyAt = Time.time + t;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Transform root = (target as GameObject ?? ((Component)target).gameObject).transform;
			while (root.parent != null) root = root.parent;
			root.gameObject.MoveTo(SceneManager.dontDestroyOnLoad);
		}
	}

	public sealed class GameObject : Object
	{
		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		public string tag = "Untagged";
		public int layer;
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal SceneData scene;
		internal float destroyAt = -1;
		private bool active = true;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			MoveTo(Engine.building ?? SceneManager.active);
			foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal SceneData rootScene => transform.parent == null ? scene : transform.parent.gameObject.rootScene;
		internal bool live => !destroyed && activeInHierarchy && rootScene != null && rootScene.isLoaded;

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Refresh(this);
		}

		internal void MoveTo(SceneData target)
		{
			scene?.roots.Remove(this);
			scene = target;
			target?.roots.Add(this);
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) Engine.behaviours.Add(b);
			if (transform != null) Engine.Refresh(this);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

		public T GetComponentInChildren<T>() where T : class
		{
			if (!activeInHierarchy) return null;
			return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}

		/// <summary>An active object by name, or by a path of names ("Parent/Child").</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			return Engine.AllObjects().FirstOrDefault(go => go.activeInHierarchy && Matches(go.transform, path, path.Length - 1));
		}

		private static bool Matches(Transform t, string[] path, int i) =>
			t != null && t.name == path[i] && (i == 0 || Matches(t.parent, path, i - 1));
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		public GameObject gameObject { get => owner; internal set => owner = value; }
		public Transform transform => owner.transform;
		public override string name { get => owner.name; set => owner.name = value; }
		public string tag => owner.tag;
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInParent<T>() where T : class => owner.GetComponentInParent<T>();
		public T GetComponentInChildren<T>() where T : class => owner.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set { if (isEnabled != value) { isEnabled = value; Engine.Refresh(gameObject); } }
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object wait;
		internal float resumeAt;
		internal int yieldFrame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, enabledState;

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

		public Coroutine StartCoroutine(string methodName) =>
			StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null), methodName);

		private Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			var co = new Coroutine { owner = this, routine = routine, methodName = methodName };
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName)) co.done = true;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.done = true;
		}
	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public Vector3 position
		{
			// Parent scale is left out: localScale never enters position or rotation, and
			// SetParent keeps localScale as it is. Unity scales child positions by the parent's
			// scale and adjusts localScale to keep the world scale.
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
		public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z, Space.Self);

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void SetParent(Transform newParent)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			if (newParent == null)
			{
				gameObject.MoveTo(Engine.building ?? SceneManager.active);
			}
			else
			{
				gameObject.MoveTo(null);
				newParent.children.Add(this);
			}
			position = worldPosition;
			rotation = worldRotation;
			Engine.Refresh(gameObject);
		}
	}

	/// <summary>
	/// A rectangle placed by its anchors (fractions of the parent's rectangle, or of the screen) and the
	/// offsets of its corners from them; the pivot is its centre.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin, offsetMax;

		/// <summary>
		/// Only the offsets move. The Transform position is stored apart and does not follow,
		/// unlike Unity, where changing anchoredPosition or the anchors moves the object's world
		/// position.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get => (offsetMin + offsetMax) * 0.5f;
			set { Vector2 shift = value - anchoredPosition; offsetMin += shift; offsetMax += shift; }
		}

		private Vector2 parentSize => parent is RectTransform p ? new Vector2(p.rect.width, p.rect.height) : new Vector2(Screen.width, Screen.height);

		public Rect rect
		{
			get
			{
				Vector2 size = parentSize;
				// x and y are always 0 here. Unity's rect sets them to minus the pivot times the
				// size, so -width/2 and -height/2 for this centred pivot.
				return new Rect(0, 0, size.x * (anchorMax.x - anchorMin.x) + offsetMax.x - offsetMin.x, size.y * (anchorMax.y - anchorMin.y) + offsetMax.y - offsetMin.y);
			}
		}

		/// <summary>Bottom-left, top-left, top-right, bottom-right, around the world position, rotation left out.</summary>
		public void GetWorldCorners(Vector3[] corners)
		{
			Vector3 c = position;
			float w = rect.width / 2, h = rect.height / 2;
			corners[0] = c + new Vector3(-w, -h);
			corners[1] = c + new Vector3(-w, h);
			corners[2] = c + new Vector3(w, h);
			corners[3] = c + new Vector3(w, -h);
		}
	}

	public static class RectTransformUtility
	{
		/// <summary>On an overlay canvas world positions are screen pixels.</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
	}
}
