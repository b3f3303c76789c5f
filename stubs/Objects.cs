// Stand-in for the Unity engine's objects and components: a plain model of what the scripts use,
// not the real engine. It renders and simulates nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>Copies a GameObject with its components and their field values.</summary>
		public static Object Instantiate(Object original) {
			return ((GameObject)original).Copy();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = ((GameObject)original).Copy();
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).keptOnLoad = true;
		}

		public static void Destroy(Object target) {
			// Removal is immediate here; Unity destroys the object at the end of the frame.
			GameObject.scene.Remove((GameObject)target);
		}
	}

	public sealed class GameObject : Object {
		/// <summary>The objects of the running scene, in the order they were made.</summary>
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal readonly List<GameObject> children = new List<GameObject>();
		internal bool keptOnLoad;
		public bool active = true;

		public GameObject(string name) {
			this.name = name;
			Attach(new Transform());
			scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public void SetActive(bool value) {
			active = value;
		}

		public static GameObject Find(string name) {
			return scene.FirstOrDefault(go => go.active && go.name == name);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = (T)Attach(new T());
			Player.Awake(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(Type type) {
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		internal IEnumerable<Component> InChildren(Type type) {
			return components.Where(type.IsInstanceOfType)
				.Concat(children.Where(child => child.active).SelectMany(child => child.InChildren(type)));
		}

		Component Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>
		/// Only components are copied, not child objects, unlike Unity's Instantiate, which copies
		/// the whole hierarchy.
		/// </summary>
		internal GameObject Copy() {
			GameObject copy = new GameObject(name + "(Clone)");
			copy.active = active;
			copy.components.Clear();
			foreach (Component component in components) {
				copy.Attach(component.Copy());
			}
			foreach (Component component in copy.components) {
				Player.Awake(component);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal bool awoken, started;

		public Transform transform { get { return gameObject.transform; } }

		public Component[] GetComponentsInChildren(Type type) {
			return gameObject.InChildren(type).ToArray();
		}

		internal Component Copy() {
			Component copy = (Component)MemberwiseClone();
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.Euler(0, 0, 0);
		public Vector3 localScale = new Vector3(1, 1, 1);

		/// <summary>No parent moves or scales a child here, so local and world positions agree.</summary>
		public Vector3 localPosition { get { return position; } set { position = value; } }

		public void SetParent(Transform parent) {
			parent.gameObject.children.Add(gameObject);
		}
	}

	public class MonoBehaviour : Component {
		/// <summary>Runs the routine to its first yield at once; the player loop resumes it.</summary>
		public void StartCoroutine(IEnumerator routine) {
			Player.StartCoroutine(this, routine);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Player.InvokeRepeating(this, methodName, time, repeatRate);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}

	public class WaitForSeconds {
		public readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored here; Unity adds the named component alongside this one.
		/// </summary>
		public RequireComponent(Type type) {
		}
	}
}
