using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A corner of the terrain triangles, knowing the segments that meet at it.
/// </summary>
public class TerrainVertex : GameVertex {
	private List<TerrainSegment> terrainSegments = new List<TerrainSegment>();

	public TerrainVertex(Vector3 point) : base(point) {}

	public void link(TerrainSegment segment) {
		if (!terrainSegments.Contains(segment)) {
			terrainSegments.Add(segment);
		}
	}
}
