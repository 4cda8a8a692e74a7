/// <summary>
/// A point of a path, in meters; some follow a unit and move with it. A waypoint is too far once
/// its point has moved more than MIN_DISTANCE_WAYPOINTS_UPDATE since resetInfo, and the path must
/// then be found again.
/// </summary>
public abstract class Waypoint {

	private Vertex oldPosition;

	public abstract Vertex getVertex();

	public abstract bool isValid();

	public virtual bool isTooFar() {
		return oldPosition.distance(getVertex()) > Constants.MIN_DISTANCE_WAYPOINTS_UPDATE;
	}

	public virtual void resetInfo() {
		oldPosition = getVertex();
	}
}
