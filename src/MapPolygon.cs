using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One area of the map with its terrain.
/// </summary>
public class MapPolygon : GamePolygon {
	private DTerrain terrain;

	public MapPolygon(SlicedPolygon polygon, DTerrain terrain) : base(polygon) {
		this.terrain = terrain;
	}

	public DTerrain getTerrain() {
		return terrain;
	}

	public bool isPointInside(GameVertex point) {
		return polygon.contains(point);
	}

	/// <summary>
	/// Shows the area as a mesh drawn with its terrain's material.
	/// </summary>
	public void addToGame() {
		List<int> indices;
		List<Vector3> vertices;
		Triangulation.triangulateForDisplay(this, 0, out indices, out vertices);
		Mesh mesh = new Mesh();
		mesh.vertices = vertices.ToArray();
		mesh.triangles = indices.ToArray();
		GameObject gameObject = new GameObject("MapPolygon");
		gameObject.AddComponent<MeshFilter>().mesh = mesh;
		gameObject.AddComponent<MeshRenderer>().material = terrain.getMaterial();
	}

	public void triangulate(Set<TerrainVertex> terrainVertices, Set<TerrainSegment> terrainSegments, Set<TerrainTriangle> terrainTriangles) {
		Triangulation.triangulateForTerrain(this, terrainVertices, terrainSegments, terrainTriangles);
	}
}
