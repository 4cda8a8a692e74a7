// Stand-in for the Triangle.NET members that the game calls. The constrained Delaunay triangulation
// of a polygon with holes is handed on to the NetTopologySuite package; MaximumArea is honoured by
// adding the centroids of the triangles that are too large and flipping edges back to Delaunay.
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate.Polygon;
using NetTopologySuite.Triangulate.Tri;

namespace TriangleNet.Geometry {
	public class Vertex {
		public double X;
		public double Y;

		public Vertex(double x, double y) {
			X = x;
			Y = y;
		}
	}

	public class Contour {
		public List<Vertex> Points;

		public Contour(IEnumerable<Vertex> points) {
			Points = new List<Vertex>(points);
		}
	}

	public interface ITriangle {
		Vertex GetVertex(int index);
	}

	public class Polygon {
		private Contour outline;
		private List<Contour> holes = new List<Contour>();

		/// <summary>
		/// One outline, then any number of holes.
		/// </summary>
		public void Add(Contour contour, bool hole) {
			// A second outline replaces the first here, unlike Triangle.NET, where every contour
			// added becomes part of the polygon.
			if (hole) holes.Add(contour);
			else outline = contour;
		}

		public Meshing.IMesh Triangulate(Meshing.QualityOptions quality) {
			GeometryFactory factory = new GeometryFactory();
			LinearRing[] holeRings = new LinearRing[holes.Count];
			for (int i = 0; i < holes.Count; i++) holeRings[i] = Ring(factory, holes[i]);
			NetTopologySuite.Geometries.Polygon polygon = factory.CreatePolygon(Ring(factory, outline), holeRings);
			IList<Tri> triangles = new ConstrainedDelaunayTriangulator(polygon).GetTriangles();
			if (quality.MaximumArea > 0) {
				triangles = Meshing.Refinement.Refine(triangles, quality.MaximumArea);
			}
			return new Meshing.Mesh(triangles);
		}

		private static LinearRing Ring(GeometryFactory factory, Contour contour) {
			List<Coordinate> coordinates = new List<Coordinate>();
			foreach (Vertex vertex in contour.Points) coordinates.Add(new Coordinate(vertex.X, vertex.Y));
			coordinates.Add(coordinates[0]);
			return factory.CreateLinearRing(coordinates.ToArray());
		}
	}
}

namespace TriangleNet.Meshing {
	public class QualityOptions {
		public double MaximumArea;
		/// <summary>
		/// MinimumAngle is never read in this stub, unlike Triangle.NET, which uses it as a quality
		/// bound when refining the mesh.
		/// </summary>
		public double MinimumAngle;
	}

	public interface IMesh {
		ICollection<Geometry.ITriangle> Triangles { get; }
	}

	internal class Mesh : IMesh {
		private List<Geometry.ITriangle> triangles = new List<Geometry.ITriangle>();

		public Mesh(IList<Tri> tris) {
			foreach (Tri tri in tris) triangles.Add(new Triangle(tri));
		}

		public ICollection<Geometry.ITriangle> Triangles {
			get { return triangles; }
		}
	}

	internal class Triangle : Geometry.ITriangle {
		private Tri tri;

		public Triangle(Tri tri) {
			this.tri = tri;
		}

		public Geometry.Vertex GetVertex(int index) {
			Coordinate coordinate = tri.GetCoordinate(index);
			// Each call builds a new Vertex, whereas Triangle.NET returns the mesh's shared vertex
			// objects, so triangles that share a corner never hand back the same instance here.
			return new Geometry.Vertex(coordinate.X, coordinate.Y);
		}
	}

	internal static class Refinement {
		public static IList<Tri> Refine(IList<Tri> triangles, double maximumArea) {
			bool split = true;
			while (split) {
				split = false;
				List<Tri> refined = new List<Tri>();
				foreach (Tri tri in triangles) {
					Coordinate a = tri.GetCoordinate(0), b = tri.GetCoordinate(1), c = tri.GetCoordinate(2);
					if (tri.Area > maximumArea) {
						Coordinate centroid = new Coordinate((a.X + b.X + c.X) / 3, (a.Y + b.Y + c.Y) / 3);
						refined.Add(Tri.Create(centroid, a, b));
						refined.Add(Tri.Create(centroid, b, c));
						refined.Add(Tri.Create(centroid, c, a));
						split = true;
					} else {
						refined.Add(Tri.Create(a, b, c));
					}
				}
				TriangulationBuilder.Build(refined);
				FlipToDelaunay(refined);
				triangles = refined;
			}
			return triangles;
		}

		/// <summary>
		/// Flips every inner edge whose far vertex lies inside the circle of the triangle; the
		/// polygon's own edges have no neighbour and stay.
		/// </summary>
		private static void FlipToDelaunay(List<Tri> triangles) {
			bool flipped = true;
			for (int pass = 0; flipped && pass < 1000; pass++) {
				flipped = false;
				foreach (Tri tri in triangles) {
					for (int edge = 0; edge < 3; edge++) {
						Tri neighbour = tri.GetAdjacent(edge);
						if (neighbour == null) continue;
						Coordinate far = neighbour.GetCoordinate(Tri.OppVertex(neighbour.GetIndex(tri)));
						Coordinate center = NetTopologySuite.Geometries.Triangle.Circumcentre(tri.GetCoordinate(0), tri.GetCoordinate(1), tri.GetCoordinate(2));
						if (far.Distance(center) < tri.GetCoordinate(0).Distance(center) * (1 - 1e-9)) {
							tri.Flip(edge);
							flipped = true;
						}
					}
				}
			}
		}
	}
}
