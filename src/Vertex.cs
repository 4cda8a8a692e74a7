/*
 * Keeps a point twice, as a float Vector3 and as a Clipper IntPoint converted from it, so the same
 * vertex serves both Unity and polygon clipping. Arithmetic operators always return new objects.
 * Adding or subtracting a Vector, adding vertices and dividing by a scalar make a Vertex, while
 * subtracting two vertices makes a Vector. Equality compares the Vector3 values, while the hash is
 * taken from the integer point.
 */
using UnityEngine;
using ClipperLib;
using System.Collections.Generic;

public class Vertex {
	protected readonly Vector3 vec;
	protected readonly IntPoint pt;
	private List<Segment> segments;

	/// <summary>
	/// Copies both stored forms as they are, with no new conversion.
	/// </summary>
	public Vertex(Vertex vertex) {
		vec = vertex.vec;
		pt = vertex.pt;
	}

	public Vertex(Vector3 point) {
		pt = Converter.vectorToIntPoint(point);
		vec = point;
	}

	public Vertex(double x, double y, double z) {
		vec = new Vector3((float)x, (float)y, (float)z);
		pt = Converter.vectorToIntPoint(vec);
	}

	public Vector3 getVector() {
		return vec;
	}

	public Vector3 getVector(float z) {
		return new Vector3(vec.x, vec.y, z);
	}

	public IntPoint getIntPoint() {
		return pt;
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

	/// <summary>
	/// Vertex minus Vertex gives the displacement Vector, whose length is the distance.
	/// </summary>
	public float distance(Vertex other) {
		return (this - other).norm();
	}

	public static Vertex operator +(Vertex v1, Vector v2) {
		return new Vertex(v1.getVector() + v2.getValue());
	}

	public static Vertex operator -(Vertex v1, Vector v2) {
		return new Vertex(v1.getVector() - v2.getValue());
	}

	public static Vertex operator +(Vertex v1, Vertex v2) {
		return new Vertex(v1.getVector() + v2.getVector());
	}

	public static Vector operator -(Vertex v1, Vertex v2) {
		return new Vector(v1.getVector() - v2.getVector());
	}

	/// <summary>
	/// Used with + this gives midpoints: ((0,0,0) + (4,2,0)) / 2 is (2,1,0).
	/// </summary>
	public static Vertex operator /(Vertex v1, float v2) {
		return new Vertex(v1.getVector() / v2);
	}

	public static bool operator ==(Vertex v1, Vertex v2) {
		if (ReferenceEquals(v1, v2))
		{
			return true;
		}
		// Two null operands already returned true above, so reaching here with one null means they
		// differ.
		if (ReferenceEquals(v1, null))
		{
			return false;
		}
		if (ReferenceEquals(v2, null))
		{
			return false;
		}
		// Unity's Vector3 == accepts a tiny difference, so this equality is approximate, not
		// exact.
		return v1.vec == v2.vec;
	}

	public static bool operator !=(Vertex v1, Vertex v2) {
		return !(v1 == v2);
	}

	public override bool Equals(object obj) {
		Vertex other = obj as Vertex;
		// A non-Vertex object casts to null, and this comparison goes through the overloaded ==
		// above.
		if (other == null) {
			return false;
		}
		return other.vec == this.vec;
	}

	public override int GetHashCode() {
		// Sums the integer X and Y and casts the sum to int; z is not used.
		return (int)(pt.X + pt.Y);
	}
}
