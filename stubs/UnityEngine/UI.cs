// Stand-in of UnityEngine.UI, .EventSystems, .Events and .Audio: UI values, pointer events as interfaces,
// UnityEvent and audio mixer snapshots. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	public class PointerEventData
	{
		public Vector2 position;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

		/// <summary>The snapshot the mixer is at.</summary>
		public AudioMixerSnapshot current { get; internal set; }

		public AudioMixerSnapshot FindSnapshot(string name)
		{
			if (!snapshots.TryGetValue(name, out AudioMixerSnapshot snapshot))
			{
				snapshots[name] = snapshot = new AudioMixerSnapshot { name = name, audioMixer = this };
			}
			return snapshot;
		}
	}

	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer { get; internal set; }
		public void TransitionTo(float timeToReach) => audioMixer.current = this;
	}
}

namespace UnityEngine.UI
{
	public class CanvasRenderer
	{
		private float from = 1, to = 1, start, duration;

		public void SetAlpha(float alpha) { from = to = alpha; duration = 0; }

		public float GetAlpha() => duration <= 0 ? to : Mathf.Lerp(from, to, (Time.time - start) / duration);

		internal void Fade(float alpha, float seconds)
		{
			from = GetAlpha();
			to = alpha;
			start = Time.time;
			duration = seconds;
		}
	}

	public class Graphic : Behaviour
	{
		public Color color = new Color(1, 1, 1, 1);
		[NonSerialized] private CanvasRenderer renderer;
		public CanvasRenderer canvasRenderer => renderer ?? (renderer = new CanvasRenderer());
		public RectTransform rectTransform => (RectTransform)transform;
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.Fade(alpha, duration);
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public Sprite overrideSprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
