// Stand-in for the Unity engine's object model: GameObject, Component, Transform and the copying
// of whole hierarchies by Instantiate. Only the members that the game's scripts and the Player call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			GameObject copy = Engine.Copy(GameObjectOf(original), parent);
			return Counterpart(original, copy);
		}

		/// <summary>
		/// The rotation is ignored here, whereas Unity applies it to the copy.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject copy = Engine.Copy(GameObjectOf(original), null);
			copy.transform.position = position;
			return Counterpart(original, copy);
		}

		public static void Destroy(Object obj) {
			// Removal happens at once and takes the whole object even when a component is passed,
			// whereas Unity destroys only that component and only after the current Update loop.
			GameObjectOf(obj).Remove();
		}

		public static void DontDestroyOnLoad(Object obj) {
			GameObjectOf(obj).keptOnLoad = true;
		}

		/// <summary>
		/// Every component of type T in the scene, those on inactive objects too when asked.
		/// </summary>
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject root in Engine.Roots()) {
				if (includeInactive || root.activeSelf) {
					found.AddRange(root.GetComponentsInChildren<T>(includeInactive));
				}
			}
			return found.ToArray();
		}

		private static GameObject GameObjectOf(Object obj) {
			return obj is Component ? ((Component)obj).gameObject : (GameObject)obj;
		}

		private static T Counterpart<T>(T original, GameObject copy) where T : Object {
			if (original is Component) {
				return (T)(Object)copy.GetComponent(original.GetType());
			}
			return (T)(Object)copy;
		}
	}

	public class GameObject : Object {
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool keptOnLoad, removed;
		private bool active = true;

		public GameObject() : this("New Game Object") {}

		public GameObject(string name, params Type[] components) {
			this.name = name;
			Type transformType = typeof(Transform);
			foreach (Type type in components) {
				if (typeof(Transform).IsAssignableFrom(type)) transformType = type;
			}
			AddComponent(transformType);
			foreach (Type type in components) {
				if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
			}
			Engine.AddRoot(this);
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
		}

		public Component AddComponent(Type type) {
			// No Awake or OnEnable is called on the new component here, unlike Unity.
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			if (component is Transform) {
				transform = (Transform)component;
			}
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			foreach (Component component in components) {
				if (type.IsInstanceOfType(component)) return component;
			}
			return null;
		}

		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		public T GetComponentInParent<T>() {
			for (Transform current = transform; current != null; current = current.parent) {
				T found = current.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		/// <summary>
		/// In hierarchy order, this object first; inactive children are skipped unless asked for.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found, bool includeInactive) {
			foreach (Component component in components) {
				if (component is T) found.Add((T)(object)component);
			}
			foreach (Transform child in transform) {
				if (includeInactive || child.gameObject.activeSelf) child.gameObject.Collect(found, includeInactive);
			}
		}

		/// <summary>
		/// Searches the active objects of the scene by name.
		/// </summary>
		public static GameObject Find(string name) {
			// A name holding '/' is compared whole here, whereas Unity reads it as a path through
			// the hierarchy.
			foreach (GameObject root in Engine.Roots()) {
				GameObject found = root.FindActive(name);
				if (found != null) return found;
			}
			return null;
		}

		private GameObject FindActive(string wanted) {
			if (!active) return null;
			if (name == wanted) return this;
			foreach (Transform child in transform) {
				GameObject found = child.gameObject.FindActive(wanted);
				if (found != null) return found;
			}
			return null;
		}

		internal void Remove() {
			removed = true;
			transform.parent = null;
			Engine.RemoveRoot(this);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInParent<T>() {
			return gameObject.GetComponentInParent<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	/// <summary>
	/// Start, Update, OnMouseOver and OnMouseExit are found by name and called by the frame loop.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	public class Transform : Component, IEnumerable {
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) parentTransform.children.Remove(this);
				else Engine.RemoveRoot(gameObject);
				// The local position is kept, so the world position shifts with the new parent,
				// whereas Unity's parent setter keeps the world position.
				parentTransform = value;
				if (value != null) value.children.Add(this);
				else if (!gameObject.removed) Engine.AddRoot(gameObject);
			}
		}

		/// <summary>
		/// A child's position is its parent's position moved by its local position.
		/// </summary>
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>
		/// A name, or a path of names such as "a/b", among the children.
		/// </summary>
		public Transform FindChild(string path) {
			Transform current = this;
			foreach (string name in path.Split('/')) {
				Transform next = null;
				foreach (Transform child in current.children) {
					if (child.gameObject.name == name) {
						next = child;
						break;
					}
				}
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator() {
			return new List<Transform>(children).GetEnumerator();
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;

		public Rect rect {
			// Always placed at (0, 0) and sized by sizeDelta alone, whereas Unity derives the rect
			// from the anchors and pivot as well.
			get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); }
		}
	}
}
