using System.Collections.Generic;

/// <summary>
/// An edge of the terrain triangles, knowing the one or two triangles beside it.
/// </summary>
public class TerrainSegment : Segment {
	private List<TerrainTriangle> triangles = new List<TerrainTriangle>();

	public TerrainSegment(TerrainVertex first, TerrainVertex second) : base(first, second) {}

	public void link(TerrainTriangle triangle) {
		if (!triangles.Contains(triangle)) {
			triangles.Add(triangle);
		}
	}

	public List<TerrainTriangle> getTriangles() {
		return triangles;
	}
}
