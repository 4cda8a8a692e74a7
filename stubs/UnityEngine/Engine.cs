// Stand-in for the Unity engine's player loop and scenes; not a Unity API. The Player registers the
// scene builders, marks prefabs and runs the frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		private static List<GameObject> roots = new List<GameObject>();
		private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static GameObject hovered;

		public static void RegisterScene(string name, Action build) {
			scenes[name] = build;
		}

		/// <summary>
		/// Takes the object out of the scene: like a Unity prefab it is only copied, never run.
		/// </summary>
		public static void MakePrefab(GameObject prefab) {
			RemoveRoot(prefab);
		}

		internal static List<GameObject> Roots() {
			return new List<GameObject>(roots);
		}

		internal static void AddRoot(GameObject root) {
			if (!roots.Contains(root)) roots.Add(root);
		}

		internal static void RemoveRoot(GameObject root) {
			roots.Remove(root);
		}

		internal static void LoadScene(string name) {
			foreach (GameObject root in Roots()) {
				if (!root.keptOnLoad) root.Remove();
			}
			scenes[name]();
		}

		/// <summary>
		/// Start for the behaviours not yet started, then the mouse messages, then Update.
		/// </summary>
		public static void RunFrame() {
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (!behaviour.started && Runs(behaviour)) {
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			SendMouseMessages();
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (behaviour.started && Runs(behaviour)) Call(behaviour, "Update");
			}
			Input.Clear();
			Time.frameCount++;
		}

		private static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject root in Roots()) {
				if (root.activeSelf) behaviours.AddRange(root.GetComponentsInChildren<MonoBehaviour>());
			}
			return behaviours;
		}

		private static bool Runs(MonoBehaviour behaviour) {
			return behaviour.enabled && !behaviour.gameObject.removed && behaviour.gameObject.activeInHierarchy;
		}

		private static void SendMouseMessages() {
			GameObject under = null;
			if (Camera.main != null) {
				Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				foreach (Collider collider in Object.FindObjectsOfType<Collider>(false)) {
					if (collider.gameObject.layer != 2 && collider.Contains(point)) {
						under = collider.gameObject;
						break;
					}
				}
			}
			if (hovered != null && hovered != under && !hovered.removed) Send(hovered, "OnMouseExit");
			hovered = under;
			if (under != null) Send(under, "OnMouseOver");
		}

		private static void Send(GameObject target, string message) {
			foreach (MonoBehaviour behaviour in target.GetComponentsInChildren<MonoBehaviour>()) {
				if (behaviour.gameObject == target) Call(behaviour, message);
			}
		}

		/// <summary>
		/// As in Unity, an exception in a script is logged and the frame goes on.
		/// </summary>
		private static void Call(MonoBehaviour behaviour, string method) {
			MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try {
				if (info != null) info.Invoke(behaviour, null);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		/// <summary>
		/// Copies the object and its children with their components and field values; references to
		/// objects inside the copied hierarchy point to their copies, as in Unity.
		/// </summary>
		internal static GameObject Copy(GameObject original, Transform parent) {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CopyHierarchy(original, parent, copies);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in copies) {
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, copies);
			}
			return copy;
		}

		private static GameObject CopyHierarchy(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject(original.name);
			copy.components.Clear();
			copy.layer = original.layer;
			copy.SetActive(original.activeSelf);
			copies[original] = copy;
			foreach (Component component in original.components) {
				copies[component] = copy.AddComponent(component.GetType());
			}
			copy.transform.parent = parent;
			foreach (Transform child in original.transform) {
				CopyHierarchy(child.gameObject, copy.transform, copies);
			}
			return copy;
		}

		private static void CopyFields(Component original, Component copy, Dictionary<Object, Object> copies) {
			for (Type type = original.GetType(); type != typeof(Component); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (field.Name == "parentTransform" || field.Name == "children" || field.Name == "started") continue;
					object value = field.GetValue(original);
					if (value is Object && copies.ContainsKey((Object)value)) value = copies[(Object)value];
					field.SetValue(copy, value);
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode {
		Single
	}

	public static class SceneManager {
		/// <summary>
		/// Drops the scene's objects but those kept by DontDestroyOnLoad and builds the named scene.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) {
			Engine.LoadScene(sceneName);
		}
	}
}
