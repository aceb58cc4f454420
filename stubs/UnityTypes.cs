// Stand-in for Unity's value types, services and assets (UnityEngine): time, random, math, input,
// application, prefs, resources, audio, animator, the WWW client, Debug, Social, Analytics and Ads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle * (float)Math.PI / 360f, s = (float)Math.Sin(half);
			float length = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			return new Quaternion(axis.x / length * s, axis.y / length * s, axis.z / length * s, (float)Math.Cos(half));
		}
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
	}

	public static class Time
	{
		public static float time, deltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static void InitState(int seed) { rng = new System.Random(seed); }
		/// <summary>
		/// Gives 0 up to but not including 1, as System.Random.NextDouble does; Unity's
		/// Random.value can also return 1.
		/// </summary>
		public static float value { get { return (float)rng.NextDouble(); } }
		/// <summary>An int from min up to, not including, max.</summary>
		public static int Range(int min, int max) { return rng.Next(min, max); }
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Clamp01(float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && Engine.pressed == key; }
	}

	public static class Screen
	{
		public static int width = 720, height = 1280;
		public static int sleepTimeout;
		/// <summary>
		/// The fullscreen argument is ignored in this stub, whereas Unity also switches the
		/// window's fullscreen mode.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public class AsyncOperation { public bool isDone; }

	public static class Application
	{
		public static int targetFrameRate;
		public static bool runInBackground;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		static string dataPath;
		/// <summary>The save folder: the setting GAME_SAVE_DIR, else a folder in the temp directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
					dataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Path.GetTempPath(), "cardgame-save");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; PlayerPrefs.Reload(); }
		}

		/// <summary>
		/// Only logs and sets Engine.QuitRequested in this stub, unlike Unity, where Quit closes
		/// the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
		/// <summary>
		/// Only logs the URL; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			// The scene is handed to Engine.SceneLoader at once and the operation is already done.
			// In Unity an additive async load completes over later frames.
			Engine.SceneLoader?.Invoke(index);
			return new AsyncOperation { isDone = true };
		}
	}

	/// <summary>Unity's PlayerPrefs, kept in one JSON file in the save folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		internal static void Reload() { values = null; }
		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
				return values;
			}
		}
		/// <summary>
		/// Writes the whole file on every set, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; File.WriteAllText(FilePath, JsonConvert.SerializeObject(values)); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public class TextAsset : Object
	{
		public string text;
		public TextAsset(string text) { this.text = text; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public bool mute;
		/// <summary>
		/// Plays nothing in this stub.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volume = 1f) { }
	}

	/// <summary>Keeps its parameters; Play(state) calls the animation events that the start registered
	/// for that state on the object's scripts, as the clip would.</summary>
	public class Animator : Behaviour
	{
		public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
		public Dictionary<string, string[]> events = new Dictionary<string, string[]>();
		public void SetInteger(string name, int value) { integers[name] = value; }
		public void Play(string state)
		{
			if (!events.TryGetValue(state, out var names)) return;
			foreach (var method in names)
				foreach (var c in gameObject.components.ToArray())
				{
					var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					m?.Invoke(c, null);
				}
		}
	}

	public static class Resources
	{
		/// <summary>The prefab registered under the path, else a blank texture named after it.</summary>
		public static Object Load(string path)
		{
			// A path with no registered prefab gives a blank Texture2D here, where Unity's
			// Resources.Load returns null.
			return Engine.prefabs.TryGetValue(path, out var o) ? o : new Texture2D { name = path };
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WWWForm
	{
		public Dictionary<string, string> headers = new Dictionary<string, string>();
	}

	/// <summary>A real HTTP request. A server that the code names (a host under .example) is reached at
	/// ServerBase (scheme, host and port of this machine's game server stand-in), which the host sets.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		public static string ServerBase;
		readonly Task<HttpResponseMessage> request;
		string body, failure;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var uri = new Uri(url);
			if (ServerBase != null && uri.Host.EndsWith(".example"))
				url = ServerBase.TrimEnd('/') + uri.PathAndQuery;
			var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				message.Content = new ByteArrayContent(postData);
				if (headers != null && headers.TryGetValue("Content-Type", out var type))
					message.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(type);
			}
			request = client.SendAsync(message);
		}

		public bool isDone
		{
			get
			{
				if (!request.IsCompleted) request.Wait(TimeSpan.FromSeconds(5));
				return request.IsCompleted;
			}
		}
		public string text { get { Finish(); return body ?? ""; } }
		public string error { get { Finish(); return failure; } }

		void Finish()
		{
			if (body != null || failure != null) return;
			try
			{
				var response = request.Result;
				body = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { failure = e.GetBaseException().Message; }
		}
	}

	public static class Debug
	{
		public static Action<string> Output = Console.WriteLine;
		public static void Log(object message) { Output(message?.ToString() ?? "Null"); }
		public static void LogException(Exception e) { Output("Exception: " + e); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { bool authenticated { get; } void Authenticate(Action<bool> callback); }
}

namespace UnityEngine
{
	/// <summary>Unity's Social API on a local platform: a local player signs in, reported scores are kept
	/// per leaderboard, and the leaderboard call writes them out.</summary>
	public static class Social
	{
		class LocalUser : SocialPlatforms.ILocalUser
		{
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
		}
		public static readonly Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();
		static readonly LocalUser user = new LocalUser();
		public static SocialPlatforms.ILocalUser localUser { get { return user; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated) { callback?.Invoke(false); return; }
			if (!Scores.ContainsKey(board)) Scores[board] = new List<long>();
			Scores[board].Add(score);
			callback?.Invoke(true);
		}

		public static void ShowLeaderboardUI()
		{
			foreach (var board in Scores)
				Debug.Log("Leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s)));
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
		{
			// Only logs the event and reports Ok, where Unity sends it to its analytics service.
			Debug.Log("Analytics " + name + " " + (data == null ? "" : string.Join(", ", data.Select(p => p.Key + "=" + p.Value))));
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	/// <summary>Unity Ads: always supported and ready; an ad shown reports Finished.</summary>
	public static class Advertisement
	{
		public static bool allowPrecache;
		public static bool isSupported { get { return true; } }
		public static void Initialize(string gameId, bool testMode = false) { }
		public static bool isReady(string zone = null) { return true; }
		public static void Show(string zone = null, ShowOptions options = null)
		{
			Debug.Log("Ad shown");
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
