// Stand-in of the Unity engine's runtime services: time, keys, application, screen, resources, yield
// instructions, WWW over real HTTP, assets, audio, cameras and the 2D bodies and colliders. Only the
// members the scripts call, plus what the example host needs. No renderer and no physics simulation:
// bodies move and touch only when the host says so.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime => deltaTime;
		public static int frameCount { get; private set; }

		internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; }

		/// <summary>A fixed step: one frame at Application.targetFrameRate, 30 when it is not set.</summary>
		internal static void Advance()
		{
			deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			time += deltaTime;
			frameCount++;
		}
	}

	public enum KeyCode { None, Space, Escape, A, D, S, W, UpArrow, DownArrow, LeftArrow, RightArrow }

	public static class Input
	{
		private static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		private static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);

		/// <summary>The host's part: a key pressed or let go, seen in the next frame.</summary>
		public static void SetKey(KeyCode key, bool pressed) => (pressed ? nextDown : nextUp).Add(key);

		internal static void NextFrame()
		{
			(down, nextDown) = (nextDown, down);
			(up, nextUp) = (nextUp, up);
			nextDown.Clear();
			nextUp.Clear();
		}

		internal static void Reset() { down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); }
	}

	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string version = "1.0";
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;
		public static event Action quitting;

		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
		public static void Quit() => quitting?.Invoke();
	}

	public enum ScreenOrientation { Unknown, Portrait, Landscape }

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 320;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}

	public enum CursorMode { Auto }

	public static class Cursor
	{
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Done at the start of the frame after it was asked for.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress => isDone ? 1 : 0;
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>The host's part: a prefab or asset under a path. A prefab leaves its scene and gets no messages.</summary>
		public static void Add(string path, Object asset)
		{
			(asset as GameObject)?.MoveTo(null);
			assets[path] = asset;
		}

		public static Object Load(string path) => assets.TryGetValue(path, out Object asset) ? asset : null;
		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var request = new ResourceRequest();
			Engine.pending.Add(() =>
			{
				Object asset = Load(path);
				request.asset = type.IsInstanceOfType(asset) ? asset : null;
				request.isDone = true;
			});
			return request;
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	/// <summary>
	/// A real HTTP request (the http_proxy variable is honoured). It is done in the frame that first asks,
	/// which waits for the answer.
	/// </summary>
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10), DefaultRequestHeaders = { ConnectionClose = true } };
		private readonly System.Threading.Tasks.Task<byte[]> request;

		public WWW(string url)
		{
			request = client.GetByteArrayAsync(url);
		}

		public WWW(string url, WWWForm form)
		{
			request = Post(url, form);
		}

		private static async System.Threading.Tasks.Task<byte[]> Post(string url, WWWForm form)
		{
			HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsByteArrayAsync();
		}

		public bool isDone
		{
			get
			{
				try { request.Wait(); } catch (AggregateException) { }
				return true;
			}
		}

		public string error => isDone && request.IsFaulted ? request.Exception.InnerException.Message : null;
		public byte[] bytes => isDone && request.IsCompletedSuccessfully ? request.Result : new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);

		/// <summary>The size read from PNG data; anything else gives Unity's 8 x 8 stand-in picture.</summary>
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				bool png = b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
				return png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(8, 8);
			}
		}

		private static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
	}

	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Bounds bounds { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { name = texture.name, bounds = new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) } };
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		private float startTime = -1;
		[NonSerialized] internal readonly List<(AudioClip clip, float end)> oneShots = new List<(AudioClip, float)>();

		public bool isPlaying => startTime >= 0 && enabled && clip != null && (loop || time < clip.length);
		public float time => startTime < 0 ? 0 : loop && clip != null ? (Time.time - startTime) % clip.length : Time.time - startTime;
		public void Play() => startTime = Time.time;
		public void Stop() => startTime = -1;
		public void PlayOneShot(AudioClip oneShot) => oneShots.Add((oneShot, Time.time + oneShot.length));

		/// <summary>The clips heard now, the one-shots among them.</summary>
		public IEnumerable<AudioClip> playing =>
			(isPlaying ? new[] { clip } : new AudioClip[0]).Concat(oneShots.Where(s => s.end > Time.time).Select(s => s.clip));
	}

	public class AudioListener : Behaviour { }

	public class Animator : Behaviour
	{
		public void SetTrigger(string name) { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public void AddForce(Vector2 force) => velocity += force * (Time.fixedDeltaTime / mass);
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
	}

	/// <summary>A box around the object's position; rotation is left out.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject => collider.gameObject;
		public Vector2 relativeVelocity;
		public ContactPoint2D[] contacts;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public struct LayerMask
	{
		/// <summary>The project's layer names, by number.</summary>
		public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "FinishLine" };
		private int mask;
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
		public static int GetMask(params string[] names) => names.Select(n => Array.IndexOf(layerNames, n)).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
	}

	public static class Physics2D
	{
		/// <summary>The nearest box collider on the layers that the ray from origin meets within distance.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Collider2D nearest = null;
			float best = float.MaxValue;
			foreach (BoxCollider2D box in Engine.AllObjects().Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0).SelectMany(g => g.GetComponents<BoxCollider2D>()))
			{
				Vector2 c = box.transform.position;
				float enter = 0, exit = distance;
				for (int axis = 0; axis < 2; axis++)
				{
					float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
					float min = (axis == 0 ? c.x - box.size.x / 2 : c.y - box.size.y / 2) - o, max = min + (axis == 0 ? box.size.x : box.size.y);
					if (Math.Abs(d) < 1e-6f)
					{
						if (min > 0 || max < 0) exit = -1;
						continue;
					}
					float t1 = min / d, t2 = max / d;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter <= exit && enter < best)
				{
					best = enter;
					nearest = box;
				}
			}
			return new RaycastHit2D { collider = nearest };
		}
	}
}
