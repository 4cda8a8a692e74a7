/*
 * Turns one Clipper outline and its holes into a Triangle.NET Polygon, converting each IntPoint to
 * a game-coordinate vertex through Converter; the outline is added without the hole flag and each
 * hole with it set.
 */
using System.Collections.Generic;
using ClipperLib;
using TriangleNet.Geometry;

/// <summary>
/// One outline with the holes inside it, as Triangle.NET takes it.
/// </summary>
public class CheesePolygon {
	private List<IntPoint> outline;
	private List<List<IntPoint>> holes;

	public CheesePolygon(List<IntPoint> outline, List<List<IntPoint>> holes) {
		this.outline = outline;
		this.holes = holes;
	}

	public Polygon toNetPoly() {
		Polygon polygon = new Polygon();
		polygon.Add(toContour(outline), false);
		foreach (List<IntPoint> hole in holes) {
			polygon.Add(toContour(hole), true);
		}
		return polygon;
	}

	private static Contour toContour(List<IntPoint> points) {
		List<TriangleNet.Geometry.Vertex> vertices = new List<TriangleNet.Geometry.Vertex>();
		foreach (IntPoint point in points) {
			// IntPoints are scaled down to game units before becoming Triangle.NET vertices.
			vertices.Add(Converter.gameVertexToNetVertex(Converter.intPointToGameVertex(point)));
		}
		return new Contour(vertices);
	}
}
