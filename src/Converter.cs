using UnityEngine;
using ClipperLib;

/// <summary>
/// Game coordinates are meters divided by METERS_PER_UNIT, so the 1500 km by 1000 km map spans
/// 15000 by 10000 units. Altitudes (z) stay in meters. Clipper points keep INT_POINT_SCALE
/// steps per unit.
/// </summary>
public abstract class Converter {

	private const float METERS_PER_UNIT = 100;
	private const float INT_POINT_SCALE = 1000;

	public static GameVertex metersToGameCoo(Vertex vertex) {
		return new GameVertex(new Vector3(vertex.x() / METERS_PER_UNIT, vertex.y() / METERS_PER_UNIT, vertex.z()));
	}

	public static Vertex gameCooToMeters(GameVertex vertex) {
		return new Vertex(vertex.x() * METERS_PER_UNIT, vertex.y() * METERS_PER_UNIT, vertex.z());
	}

	public static float gameCooToMeters(float value) {
		return value * METERS_PER_UNIT;
	}

	public static IntPoint vectorToIntPoint(Vector3 vector) {
		return new IntPoint(System.Math.Round((double)vector.x * INT_POINT_SCALE), System.Math.Round((double)vector.y * INT_POINT_SCALE));
	}

	public static GameVertex intPointToGameVertex(IntPoint point) {
		return new GameVertex(point.X / INT_POINT_SCALE, point.Y / INT_POINT_SCALE);
	}

	public static TriangleNet.Geometry.Vertex gameVertexToNetVertex(GameVertex vertex) {
		return new TriangleNet.Geometry.Vertex(vertex.x(), vertex.y());
	}

	public static Vector3 netVertexToVector(TriangleNet.Geometry.Vertex vertex) {
		return new Vector3((float)vertex.X, (float)vertex.Y, 0);
	}
}
