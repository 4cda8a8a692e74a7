/*
 * Wraps a Vector3 with accessors, length, dot product, scaling and a signed angle in the xy-plane.
 */
using UnityEngine;

public class Vector {
	private Vector3 vec;

	public Vector(Vector3 vec) {
		this.vec = vec;
	}

	public Vector(float x, float y, float z) {
		vec = new Vector3(x, y, z);
	}

	public Vector3 getValue() {
		return vec;
	}

	public float x() {
		return vec.x;
	}

	public float y() {
		return vec.y;
	}

	public float z() {
		return vec.z;
	}

	public float norm() {
		return vec.magnitude;
	}

	public Vector normalized() {
		return new Vector(vec.normalized);
	}

	public float dot(Vector other) {
		return vec.x * other.vec.x + vec.y * other.vec.y + vec.z * other.vec.z;
	}

	public float angle(Vector other) {
		Vector v1 = normalized();
		Vector v2 = other.normalized();
		float val = v1.dot(v2);
		// The dot product of unit vectors can round just past ±1, and Acos would then return NaN.
		if (val > 1) {
			val = 1;
		}
		if (val < -1) {
			val = -1;
		}
		// The sign comes from the 2D cross product: (1,0) to (0,1) gives +π/2. Mathf.Sign(0) is 1,
		// so opposite vectors give +π.
		return Mathf.Acos(val) * Mathf.Sign(v1.x() * v2.y() - v1.y() * v2.x());
	}

	public static Vector operator *(Vector v, float val) {
		return new Vector(v.vec * val);
	}
}
