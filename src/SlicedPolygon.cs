using System.Collections.Generic;
using ClipperLib;

/// <summary>
/// A shape made of Clipper contours in game coordinates: its outlines and the holes in them.
/// </summary>
public class SlicedPolygon {
	// In game units, the longest edge that cutLongEdges leaves
	private const float MAX_EDGE_LENGTH = 1000;

	private List<List<IntPoint>> contours;

	public SlicedPolygon(List<List<IntPoint>> contours) {
		this.contours = contours;
	}

	/// <summary>
	/// This polygon less every polygon of the list from index from on.
	/// </summary>
	public SlicedPolygon difference(int from, List<SlicedPolygon> polygons) {
		Clipper clipper = new Clipper();
		clipper.AddPaths(contours, PolyType.ptSubject, true);
		for (int i = from; i < polygons.Count; i++) {
			clipper.AddPaths(polygons[i].contours, PolyType.ptClip, true);
		}
		List<List<IntPoint>> solution = new List<List<IntPoint>>();
		clipper.Execute(ClipType.ctDifference, solution, PolyFillType.pftNonZero, PolyFillType.pftNonZero);
		return new SlicedPolygon(solution);
	}

	/// <summary>
	/// Cuts every edge into equal parts no longer than MAX_EDGE_LENGTH. The points are taken from
	/// the lower end of the edge, so two polygons sharing an edge get the same points on it.
	/// </summary>
	public SlicedPolygon cutLongEdges() {
		List<List<IntPoint>> cut = new List<List<IntPoint>>();
		foreach (List<IntPoint> contour in contours) {
			List<IntPoint> newContour = new List<IntPoint>();
			for (int i = 0; i < contour.Count; i++) {
				IntPoint start = contour[i];
				IntPoint end = contour[(i + 1) % contour.Count];
				newContour.Add(start);
				GameVertex startVertex = Converter.intPointToGameVertex(start);
				int parts = (int)System.Math.Ceiling(startVertex.distance(Converter.intPointToGameVertex(end)) / MAX_EDGE_LENGTH);
				bool fromStart = start.X < end.X || (start.X == end.X && start.Y < end.Y);
				IntPoint low = fromStart ? start : end;
				IntPoint high = fromStart ? end : start;
				for (int j = 1; j < parts; j++) {
					int k = fromStart ? j : parts - j;
					newContour.Add(new IntPoint(System.Math.Round(low.X + (double)(high.X - low.X) * k / parts), System.Math.Round(low.Y + (double)(high.Y - low.Y) * k / parts)));
				}
			}
			cut.Add(newContour);
		}
		return new SlicedPolygon(cut);
	}

	/// <summary>
	/// The separate pieces of the polygon, each an outline with the holes inside it.
	/// </summary>
	public List<CheesePolygon> getDisjointCheesePolygons() {
		Clipper clipper = new Clipper();
		clipper.AddPaths(contours, PolyType.ptSubject, true);
		PolyTree tree = new PolyTree();
		clipper.Execute(ClipType.ctUnion, tree, PolyFillType.pftNonZero, PolyFillType.pftNonZero);
		List<CheesePolygon> pieces = new List<CheesePolygon>();
		addPieces(tree, pieces);
		return pieces;
	}

	private static void addPieces(PolyNode node, List<CheesePolygon> pieces) {
		foreach (PolyNode outline in node.Childs) {
			List<List<IntPoint>> holes = new List<List<IntPoint>>();
			foreach (PolyNode hole in outline.Childs) {
				holes.Add(hole.Contour);
				addPieces(hole, pieces);
			}
			pieces.Add(new CheesePolygon(outline.Contour, holes));
		}
	}

	/// <summary>
	/// Inside when within an odd number of contours, so the holes are left out.
	/// </summary>
	public bool contains(GameVertex point) {
		bool inside = false;
		foreach (List<IntPoint> contour in contours) {
			if (Clipper.PointInPolygon(point.getIntPoint(), contour) != 0) {
				inside = !inside;
			}
		}
		return inside;
	}
}
