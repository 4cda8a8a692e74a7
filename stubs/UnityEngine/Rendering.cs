// Stand-in for Unity's cameras, renderers, colliders, physics raycasts and resources. Renderers only
// keep what they are given: nothing is drawn.
using System;

namespace UnityEngine {
	public class Sprite : Object {}

	public class Material : Object {}

	public class Mesh : Object {
		public Vector3[] vertices;
		public int[] triangles;

		public void RecalculateNormals() {}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class MeshRenderer : Renderer {}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class LineRenderer : Renderer {
		public float widthMultiplier = 1;
		private Vector3[] positions = new Vector3[0];

		public int numPositions {
			get { return positions.Length; }
			set { positions = new Vector3[value]; }
		}

		public void SetPosition(int index, Vector3 position) {
			positions[index] = position;
		}

		public void SetPositions(Vector3[] newPositions) {
			Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));
		}

		public Vector3 GetPosition(int index) {
			return positions[index];
		}
	}

	public class Collider : Component {
		internal virtual bool Contains(Vector3 point) {
			return false;
		}
	}

	/// <summary>
	/// Holds the points within size, scaled by the object's scale, around the object, in x and y.
	/// </summary>
	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1, 1, 1);

		internal override bool Contains(Vector3 point) {
			Vector3 center = transform.position;
			return Math.Abs(point.x - center.x) <= size.x * transform.localScale.x / 2 && Math.Abs(point.y - center.y) <= size.y * transform.localScale.y / 2;
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {}

	public static class Physics {
		/// <summary>
		/// Hits the first active collider on a layer of the mask that holds the ray's origin in x and y.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit();
			foreach (Collider collider in Object.FindObjectsOfType<Collider>(false)) {
				if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Contains(ray.origin)) return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Orthographic: orthographicSize is half the height of the view in world units.
	/// </summary>
	public class Camera : Behaviour {
		private static Camera mainCamera;
		public float orthographicSize = 5;

		public Camera() {
			mainCamera = this;
		}

		public static Camera main {
			get { return mainCamera != null && !mainCamera.gameObject.removed ? mainCamera : null; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen) {
			float unitsPerPixel = 2 * orthographicSize / Screen.height;
			Vector3 position = transform.position;
			return new Vector3(position.x + (screen.x - Screen.width / 2f) * unitsPerPixel, position.y + (screen.y - Screen.height / 2f) * unitsPerPixel, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world) {
			float unitsPerPixel = 2 * orthographicSize / Screen.height;
			Vector3 position = transform.position;
			return new Vector3((world.x - position.x) / unitsPerPixel + Screen.width / 2f, (world.y - position.y) / unitsPerPixel + Screen.height / 2f, 0);
		}

		public Ray ScreenPointToRay(Vector3 screen) {
			return new Ray(ScreenToWorldPoint(screen), new Vector3(0, 0, 1));
		}
	}

	public static class Screen {
		public static int width {
			get { return 1600; }
		}

		public static int height {
			get { return 900; }
		}
	}

	public static class Resources {
		/// <summary>
		/// No art ships: every load gives a blank object of the asked type.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) {
			Object loaded = (Object)Activator.CreateInstance(systemTypeInstance);
			loaded.name = path;
			return loaded;
		}
	}
}
