// Stand-in for the rest of the Unity engine that the scripts use: math types, input and screen set
// by the host, resources, stored preferences, scene requests, logging and the plain components.
// Not the real engine: it renders, plays and simulates nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) {
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static float Distance(Vector2 a, Vector2 b) {
			return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		/// <summary>Rotates by z, then x, then y degrees, as Unity does.</summary>
		public static Quaternion Euler(float x, float y, float z) {
			double hx = x * Math.PI / 360, hy = y * Math.PI / 360, hz = z * Math.PI / 360;
			double cx = Math.Cos(hx), sx = Math.Sin(hx), cy = Math.Cos(hy), sy = Math.Sin(hy), cz = Math.Cos(hz), sz = Math.Sin(hz);
			return new Quaternion {
				x = (float)(cy * sx * cz + sy * cx * sz),
				y = (float)(sy * cx * cz - cy * sx * sz),
				z = (float)(cy * cx * sz - sy * sx * cz),
				w = (float)(cy * cx * cz + sy * sx * sz)
			};
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(Vector2 point) {
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		/// <summary>
		/// Math.Clamp throws when min exceeds max, unlike Unity's Mathf.Clamp, which does not
		/// throw.
		/// </summary>
		public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Exp(float power) { return (float)Math.Exp(power); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		/// <summary>From min up to, but not including, max.</summary>
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}

	public enum KeyCode { Escape, Pause, Menu }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public int fingerId;
		public TouchPhase phase;
	}

	/// <summary>What the player holds and presses, set by the host for each frame.</summary>
	public static class Input {
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		public static bool leftButtonHeld;
		public static Vector3 mousePosition;
		public static readonly List<Touch> touches = new List<Touch>();

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		internal static bool leftButtonHeldBefore;
		/// <summary>
		/// Only button 0 can be held in this stub; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && leftButtonHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && leftButtonHeld && !leftButtonHeldBefore; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Resources {
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>Host side: a prefab kept outside the scene and loaded by its path.</summary>
		public static void Register(string path, GameObject prefab) {
			GameObject.scene.Remove(prefab);
			registered[path] = prefab;
		}

		/// <summary>The file Resources/&lt;path&gt;.txt, .wav or .mat beside the program, else a
		/// registered prefab, else null.</summary>
		public static Object Load(string path) {
			// Files are read from a Resources folder beside the program and told apart by
			// extension, unlike Unity, which loads assets built from the project's Resources
			// folders.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			if (File.Exists(file + ".txt")) return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
			if (File.Exists(file + ".wav")) return new AudioClip { name = name };
			if (File.Exists(file + ".mat")) return new Material { name = name };
			return registered.GetValueOrDefault(path);
		}
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Preferences live in memory only and are lost when the process ends, unlike Unity, which
		/// stores them between runs.
		/// </summary>
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) { return ints.GetValueOrDefault(key, defaultValue); }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public static class Application {
		/// <summary>The scene that the scripts last asked for, for the host to load.</summary>
		public static string requestedLevel;

		/// <summary>
		/// Only the name is recorded for the host; Unity loads the scene itself.
		/// </summary>
		public static void LoadLevel(string name) { requestedLevel = name; }
		public static void LoadLevelAsync(string name) { requestedLevel = name; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public class TextAsset : Object {
		public string text;
	}

	public class AudioClip : Object {
		public float length;
	}
	public class Material : Object { }
	public class Texture : Object { }
	public class GUISkin : Object { }

	public static class GUI {
		public static GUISkin skin;
	}

	public static class RenderSettings {
		public static Material skybox;
	}

	public class Camera : Component {
		public float fov = 60;

		/// <summary>The first camera of the scene on an active object.</summary>
		public static Camera main {
			// Any camera on an active object counts here, while Unity's Camera.main looks for an
			// enabled camera tagged MainCamera.
			get { return GameObject.scene.Where(go => go.active).Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null); }
		}
	}

	public class CharacterController : Component {
		public float radius = 0.5f;
	}

	public class Renderer : Component {
		public Material material;
	}

	public class GUITexture : Component {
		public Color color;
		public Rect pixelInset;
	}

	public enum AudioRolloffMode { Logarithmic, Linear }
	public enum AudioVelocityUpdateMode { Auto, Fixed }

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop, bypassEffects, ignoreListenerVolume;
		public float volume = 1, dopplerLevel = 1;
		public AudioRolloffMode rolloffMode;
		public AudioVelocityUpdateMode velocityUpdateMode;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}
}
