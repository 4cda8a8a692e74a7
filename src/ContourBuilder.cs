using System.Collections.Generic;
using ClipperLib;

/// <summary>
/// Collects the points of one map outline, in order, before it becomes a polygon.
/// </summary>
public class ContourBuilder {
	private List<GameVertex> vertices = new List<GameVertex>();

	public void addVertex(GameVertex vertex) {
		vertices.Add(vertex);
	}

	public int count() {
		return vertices.Count;
	}

	public GameVertex pointAt(int index) {
		return vertices[index];
	}

	public SlicedPolygon build() {
		List<IntPoint> contour = new List<IntPoint>();
		foreach (GameVertex vertex in vertices) {
			contour.Add(vertex.getIntPoint());
		}
		return new SlicedPolygon(new List<List<IntPoint>> { contour });
	}
}
