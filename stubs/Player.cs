// Stand-in for the Unity player loop, stepped by the host program: scene loading, Awake and Start,
// the frame's Update and OnGUI, coroutines and InvokeRepeating. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime;
		public static float time { get { return (float)Player.now; } }
	}

	public static class Player {
		/// <summary>Frame times are summed in double, and a wait is due within this margin.</summary>
		const double margin = 1e-6;
		internal static double now;
		static int frame;
		static bool running;
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Repeating> repeating = new List<Repeating>();

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public double resumeAt;
			public int frame;
		}

		class Repeating {
			public MonoBehaviour owner;
			public MethodInfo method;
			public double next;
			public double rate;
		}

		/// <summary>
		/// Drops every object not kept by DontDestroyOnLoad, lets the host build the new scene, then
		/// runs Awake on every component. Start follows before each one's first Update.
		/// </summary>
		public static void LoadScene(Action build) {
			running = false;
			GameObject.scene.RemoveAll(go => !go.keptOnLoad);
			routines.RemoveAll(routine => !GameObject.scene.Contains(routine.owner.gameObject));
			repeating.RemoveAll(call => !GameObject.scene.Contains(call.owner.gameObject));
			build();
			running = true;
			foreach (MonoBehaviour behaviour in Behaviours()) {
				Awake(behaviour);
			}
		}

		/// <summary>One frame: time moves on by Time.deltaTime, then Start, Update, coroutines,
		/// InvokeRepeating and OnGUI run; the keys pressed in the frame are cleared and the mouse button's
		/// state is kept for the next frame's GetMouseButtonDown.</summary>
		public static void Frame() {
			now += Time.deltaTime;
			frame++;
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (!behaviour.started && behaviour.gameObject.active) {
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (behaviour.gameObject.active) Send(behaviour, "Update");
			}
			foreach (Routine routine in routines.ToArray()) {
				if (routine.frame < frame && routine.resumeAt <= now + margin) {
					routines.Remove(routine);
					Resume(routine);
				}
			}
			foreach (Repeating call in repeating.ToArray()) {
				while (call.next <= now + margin) {
					call.next += call.rate;
					call.method.Invoke(call.owner, BindingFlags.DoNotWrapExceptions, null, null, null);
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (behaviour.gameObject.active) Send(behaviour, "OnGUI");
			}
			Input.keysDown.Clear();
			Input.keysUp.Clear();
			Input.leftButtonHeldBefore = Input.leftButtonHeld;
		}

		internal static void Awake(Component component) {
			if (running && !component.awoken && component is MonoBehaviour) {
				component.awoken = true;
				Send((MonoBehaviour)component, "Awake");
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
			Resume(new Routine { owner = owner, steps = steps });
		}

		internal static void InvokeRepeating(MonoBehaviour owner, string methodName, float time, float repeatRate) {
			repeating.Add(new Repeating { owner = owner, method = Message(owner, methodName), next = now + time, rate = repeatRate });
		}

		static void Resume(Routine routine) {
			if (!routine.steps.MoveNext()) return;
			WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
			routine.resumeAt = now + (wait == null ? 0 : wait.seconds);
			routine.frame = frame;
			routines.Add(routine);
		}

		static MonoBehaviour[] Behaviours() {
			return GameObject.scene.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
		}

		static MethodInfo Message(MonoBehaviour behaviour, string name) {
			return behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		static void Send(MonoBehaviour behaviour, string name) {
			MethodInfo method = Message(behaviour, name);
			if (method != null) method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}
