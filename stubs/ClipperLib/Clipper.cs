// Stand-in for the ClipperLib members that the game calls; the clipping itself is handed on to the
// Clipper2 package.
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib {
	public struct IntPoint {
		public long X;
		public long Y;

		public IntPoint(long X, long Y) {
			this.X = X;
			this.Y = Y;
		}

		public IntPoint(double x, double y) {
			X = (long)x;
			Y = (long)y;
		}
	}

	public enum ClipType {
		ctUnion,
		ctDifference
	}

	public enum PolyType {
		ptSubject,
		ptClip
	}

	public enum PolyFillType {
		pftNonZero
	}

	public class PolyNode {
		public List<IntPoint> Contour = new List<IntPoint>();
		public List<PolyNode> Childs = new List<PolyNode>();
		public bool IsHole;
	}

	public class PolyTree : PolyNode {}

	public class Clipper {
		private Paths64 subject = new Paths64();
		private Paths64 clip = new Paths64();

		/// <summary>
		/// The closed flag is ignored and every path is taken as closed, unlike ClipperLib, which
		/// treats open subject paths as polylines.
		/// </summary>
		public void AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed) {
			foreach (List<IntPoint> path in paths) {
				Path64 converted = new Path64();
				foreach (IntPoint point in path) converted.Add(new Point64(point.X, point.Y));
				(polyType == PolyType.ptSubject ? subject : clip).Add(converted);
			}
		}

		public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType) {
			Paths64 result = new Paths64();
			// Both fill types passed in are ignored and NonZero is always used, unlike ClipperLib,
			// which applies the subject and clip fill types given.
			bool done = Run(clipType).Execute(Convert(clipType), FillRule.NonZero, result);
			solution.Clear();
			foreach (Path64 path in result) solution.Add(ToIntPoints(path));
			return done;
		}

		/// <summary>
		/// Fills the tree with the outlines, each holding its holes, each hole the outlines inside it.
		/// </summary>
		public bool Execute(ClipType clipType, PolyTree polytree, PolyFillType subjFillType, PolyFillType clipFillType) {
			PolyTree64 tree = new PolyTree64();
			bool done = Run(clipType).Execute(Convert(clipType), FillRule.NonZero, tree);
			polytree.Childs.Clear();
			AddChildren(tree, polytree);
			return done;
		}

		/// <summary>
		/// 1 inside the path, 0 outside, -1 on its edge.
		/// </summary>
		public static int PointInPolygon(IntPoint pt, List<IntPoint> path) {
			Path64 converted = new Path64();
			foreach (IntPoint point in path) converted.Add(new Point64(point.X, point.Y));
			PointInPolygonResult result = Clipper2Lib.Clipper.PointInPolygon(new Point64(pt.X, pt.Y), converted);
			return result == PointInPolygonResult.IsInside ? 1 : result == PointInPolygonResult.IsOutside ? 0 : -1;
		}

		private Clipper64 Run(ClipType clipType) {
			Clipper64 clipper = new Clipper64();
			clipper.AddSubject(subject);
			clipper.AddClip(clip);
			return clipper;
		}

		private static Clipper2Lib.ClipType Convert(ClipType clipType) {
			return clipType == ClipType.ctUnion ? Clipper2Lib.ClipType.Union : Clipper2Lib.ClipType.Difference;
		}

		private static List<IntPoint> ToIntPoints(Path64 path) {
			List<IntPoint> points = new List<IntPoint>();
			foreach (Point64 point in path) points.Add(new IntPoint(point.X, point.Y));
			return points;
		}

		private static void AddChildren(PolyPathBase from, PolyNode to) {
			foreach (PolyPath64 child in from) {
				PolyNode node = new PolyNode();
				node.Contour = ToIntPoints(child.Polygon);
				node.IsHole = child.IsHole;
				to.Childs.Add(node);
				AddChildren(child, node);
			}
		}
	}
}
