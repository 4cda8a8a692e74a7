using System.Collections.Generic;

/// <summary>
/// A triangle of the terrain that paths are found on, knowing its terrain and its segments.
/// </summary>
public class TerrainTriangle {
	private TerrainVertex[] vertices;
	private DTerrain terrain;
	private List<TerrainSegment> segments = new List<TerrainSegment>();

	public TerrainTriangle(TerrainVertex vertex1, TerrainVertex vertex2, TerrainVertex vertex3, DTerrain terrain) {
		vertices = new TerrainVertex[] { vertex1, vertex2, vertex3 };
		this.terrain = terrain;
	}

	public void link(TerrainSegment segment) {
		if (!segments.Contains(segment)) {
			segments.Add(segment);
		}
	}

	public DTerrain getTerrain() {
		return terrain;
	}

	public List<TerrainSegment> getSegments() {
		return segments;
	}

	/// <summary>
	/// Inside or on an edge: the point is on the same side of the three edges.
	/// </summary>
	public bool isPointInside(GameVertex point) {
		bool hasNegative = false, hasPositive = false;
		for (int i = 0; i < 3; i++) {
			Vertex a = vertices[i], b = vertices[(i + 1) % 3];
			float cross = (b.x() - a.x()) * (point.y() - a.y()) - (b.y() - a.y()) * (point.x() - a.x());
			if (cross < 0) hasNegative = true;
			if (cross > 0) hasPositive = true;
		}
		return !(hasNegative && hasPositive);
	}
}
