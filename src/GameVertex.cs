using UnityEngine;

/// <summary>
/// A vertex in game coordinates, the units of the scene; Converter turns meters into them.
/// </summary>
public class GameVertex : Vertex {

	public GameVertex(float x, float y) : base(x, y, 0) {}

	public GameVertex(Vector3 point) : base(point) {}
}
