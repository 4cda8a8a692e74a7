using System.Collections.Generic;

/// <summary>
/// Aircraft fly straight at their cruise altitude. Surface units follow the terrain triangles that
/// their class may cross: the cheapest chain of neighbouring triangles from the one holding the
/// unit to the one holding the destination, through the middles of the segments between them.
/// </summary>
public abstract class PathFinding {

	/// <summary>
	/// In meters. Null when no route exists.
	/// </summary>
	public static Path findPath(DeployedUnit unit, Vertex destination) {
		PathConstraints constraints = unit.getClass().getPathConstraints();
		if (!constraints.isSurface()) {
			return new Path(new Vertex(destination.x(), destination.y(), unit.getCruiseAltitude()));
		}

		TerrainTriangle start = triangleAt(Converter.metersToGameCoo(unit.getPosition()), constraints);
		TerrainTriangle end = triangleAt(Converter.metersToGameCoo(destination), constraints);
		if (start == null || end == null) {
			return null;
		}

		// Dijkstra over the triangles, reaching each through the middle of a segment.
		Dictionary<TerrainTriangle, float> cost = new Dictionary<TerrainTriangle, float>();
		Dictionary<TerrainTriangle, TerrainTriangle> reachedFrom = new Dictionary<TerrainTriangle, TerrainTriangle>();
		Dictionary<TerrainTriangle, Vertex> entry = new Dictionary<TerrainTriangle, Vertex>();
		List<TerrainTriangle> open = new List<TerrainTriangle>();
		HashSet<TerrainTriangle> done = new HashSet<TerrainTriangle>();
		cost[start] = 0;
		entry[start] = Converter.metersToGameCoo(unit.getPosition());
		open.Add(start);
		while (open.Count > 0) {
			TerrainTriangle current = open[0];
			foreach (TerrainTriangle triangle in open) {
				if (cost[triangle] < cost[current]) current = triangle;
			}
			open.Remove(current);
			done.Add(current);
			if (current == end) break;

			foreach (TerrainSegment segment in current.getSegments()) {
				Vertex middle = segment.getMiddle();
				float newCost = cost[current] + entry[current].distance(middle);
				foreach (TerrainTriangle next in segment.getTriangles()) {
					if (done.Contains(next) || !constraints.canGoThrough(next.getTerrain())) continue;
					if (!cost.ContainsKey(next) || newCost < cost[next]) {
						cost[next] = newCost;
						reachedFrom[next] = current;
						entry[next] = middle;
						if (!open.Contains(next)) open.Add(next);
					}
				}
			}
		}
		if (!done.Contains(end)) {
			return null;
		}

		List<Vertex> corridor = new List<Vertex>();
		for (TerrainTriangle triangle = end; triangle != start; triangle = reachedFrom[triangle]) {
			corridor.Insert(0, entry[triangle]);
		}
		corridor.Add(Converter.metersToGameCoo(destination));

		Path path = new Path();
		for (int i = 0; i < corridor.Count; i++) {
			GameVertex point = new GameVertex(corridor[i].x(), corridor[i].y());
			Vertex meters = Converter.gameCooToMeters(point);
			StaticWaypoint waypoint = new StaticWaypoint(new Vertex(meters.x(), meters.y(), GameController.altitudeAt(point, constraints)));
			if (i < corridor.Count - 1) path.addWaypoint(waypoint);
			else path.addEndWaypoint(waypoint);
		}
		return path;
	}

	private static TerrainTriangle triangleAt(GameVertex point, PathConstraints constraints) {
		foreach (TerrainTriangle triangle in GameController.getTerrainTriangles()) {
			if (triangle.isPointInside(point) && constraints.canGoThrough(triangle.getTerrain())) return triangle;
		}
		return null;
	}
}
