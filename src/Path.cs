using System.Collections.Generic;

/// <summary>
/// The waypoints a unit follows, in order. The end waypoints are where the path leads; when one of
/// them moves too far the path is found again towards the first of them.
/// </summary>
public class Path {
	private List<Waypoint> waypoints;
	private List<Waypoint> endWaypoints;

	public Path() {
		waypoints = new List<Waypoint>();
		endWaypoints = new List<Waypoint>();
	}

	public Path(Vertex destination) : this() {
		addEndWaypoint(new StaticWaypoint(destination));
	}

	public void addWaypoint(Waypoint waypoint) {
		waypoints.Add(waypoint);
	}

	public void addEndWaypoint(Waypoint waypoint) {
		waypoints.Add(waypoint);
		endWaypoints.Add(waypoint);
	}

	public void addEndWaypoints(List<Waypoint> newEndWaypoints) {
		foreach (Waypoint waypoint in newEndWaypoints) {
			addEndWaypoint(waypoint);
		}
	}

	public List<Waypoint> getEndWaypoints() {
		return new List<Waypoint>(endWaypoints);
	}

	public List<Waypoint> toList() {
		return new List<Waypoint>(waypoints);
	}

	public int size() {
		return waypoints.Count;
	}

	public Waypoint getNextWaypoint() {
		return waypoints[0];
	}

	public void removeFirstWaypoint() {
		endWaypoints.Remove(waypoints[0]);
		waypoints.RemoveAt(0);
	}

	public bool isOutdated() {
		foreach (Waypoint waypoint in endWaypoints) {
			if (waypoint.isTooFar()) return true;
		}
		return false;
	}

	public bool isValid() {
		foreach (Waypoint waypoint in waypoints) {
			if (!waypoint.isValid()) return false;
		}
		return true;
	}
}
