/*
 * Turns game polygons into triangle meshes with the TriangleNet library. Each polygon is first
 * split into disjoint pieces, and each piece is triangulated separately. Vertices are merged
 * through a Set so that triangles meeting at a point share one vertex object.
 * triangulateForDisplay flattens the result into index and vertex lists, while
 * triangulateForTerrain fills caller-owned sets with linked terrain vertices, segments and
 * triangles.
 */
using System.Collections.Generic;
using UnityEngine;
using TriangleNet.Geometry;

public abstract class Triangulation {

	public static void triangulateForDisplay (GamePolygon polygon, float z, out List<int> outIndices, out List<Vector3> outVertices) {
		Set<Triangle> triangles = new Set<Triangle>();
		Set<GameVertex> vertices = new Set<GameVertex>();
		TriangleNet.Meshing.QualityOptions qualityOptions = new TriangleNet.Meshing.QualityOptions();
		List<CheesePolygon> inputPolygons = polygon.getSlicedPolygon().getDisjointCheesePolygons();
		foreach (CheesePolygon thisPoly in inputPolygons) {
			TriangleNet.Meshing.IMesh mesh = thisPoly.toNetPoly().Triangulate(qualityOptions);
			foreach (TriangleNet.Geometry.ITriangle triangle in mesh.Triangles) {
				// Corners are taken in reverse order, 2 then 1 then 0, flipping the winding that
				// TriangleNet returns.
				GameVertex vertex1 = new GameVertex(Converter.netVertexToVector(triangle.GetVertex(2)));
				GameVertex vertex2 = new GameVertex(Converter.netVertexToVector(triangle.GetVertex(1)));
				GameVertex vertex3 = new GameVertex(Converter.netVertexToVector(triangle.GetVertex(0)));
				// Each new vertex is swapped for the set's stored equal one, so shared corners end
				// up with one index.
				vertex1 = vertices.getUnique(vertex1);
				vertex2 = vertices.getUnique(vertex2);
				vertex3 = vertices.getUnique(vertex3);
				triangles.add(new Triangle(vertex1, vertex2, vertex3));
			}
		}
		outIndices = new List<int>();
		List<GameVertex> listVertices = vertices.toList();
		// ConvertAll keeps list order, so a vertex's position in listVertices is also its index in
		// outVertices.
		outVertices = listVertices.ConvertAll<Vector3>(x => x.getVector());
		// Each triangle adds three indices. IndexOf scans the list for every corner, so the cost
		// grows with vertices times triangles.
		foreach (Triangle tri in triangles) {
			outIndices.Add(listVertices.IndexOf(tri[0]));
			outIndices.Add(listVertices.IndexOf(tri[1]));
			outIndices.Add(listVertices.IndexOf(tri[2]));
		}
	}

	public static void triangulateForTerrain (MapPolygon polygon, Set<TerrainVertex> terrainVertices, Set<TerrainSegment> terrainSegments, Set<TerrainTriangle> terrainTriangles) {
		TriangleNet.Meshing.QualityOptions qualityOptions = new TriangleNet.Meshing.QualityOptions();
		// Caps triangle area at 4,000,000 square units and requires angles of at least 34 degrees,
		// so TriangleNet adds points until both hold.
		qualityOptions.MaximumArea = 4000000;
		qualityOptions.MinimumAngle = 34;
		List<CheesePolygon> inputPolygons = polygon.getSlicedPolygon().getDisjointCheesePolygons();
		foreach (CheesePolygon thisPoly in inputPolygons) {
			TriangleNet.Meshing.IMesh mesh = thisPoly.toNetPoly().Triangulate(qualityOptions);
			foreach (TriangleNet.Geometry.ITriangle triangle in mesh.Triangles) {
				TerrainVertex vertex1 = new TerrainVertex(Converter.netVertexToVector(triangle.GetVertex(2)));
				TerrainVertex vertex2 = new TerrainVertex(Converter.netVertexToVector(triangle.GetVertex(1)));
				TerrainVertex vertex3 = new TerrainVertex(Converter.netVertexToVector(triangle.GetVertex(0)));
				// The sets passed in persist across calls, so pieces that meet at the same points
				// reuse the stored vertex and segment objects.
				vertex1 = terrainVertices.getUnique(vertex1);
				vertex2 = terrainVertices.getUnique(vertex2);
				vertex3 = terrainVertices.getUnique(vertex3);
				TerrainSegment s12 = new TerrainSegment(vertex1, vertex2);
				TerrainSegment s23 = new TerrainSegment(vertex2, vertex3);
				TerrainSegment s31 = new TerrainSegment(vertex3, vertex1);
				s12 = terrainSegments.getUnique(s12);
				s23 = terrainSegments.getUnique(s23);
				s31 = terrainSegments.getUnique(s31);
				TerrainTriangle t123 = new TerrainTriangle(vertex1, vertex2, vertex3, polygon.getTerrain());
				// Builds the adjacency graph: each vertex is linked to its two edges in this
				// triangle, and the triangle and its three edges are linked both ways. An edge
				// already stored for a neighbouring triangle therefore gets linked to this one as
				// well.
				vertex1.link(s12);
				vertex1.link(s31);
				vertex2.link(s12);
				vertex2.link(s23);
				vertex3.link(s23);
				vertex3.link(s31);
				t123.link(s12);
				t123.link(s23);
				t123.link(s31);
				s12.link(t123);
				s23.link(t123);
				s31.link(t123);
				terrainTriangles.add(t123);
			}
		}
	}
}
