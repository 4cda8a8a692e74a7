/*
 * Places a waypoint a set distance ahead of a deployed unit along its heading, raised by a set
 * altitude, and recomputes it on each call so it follows the unit.
 */
using UnityEngine;

public class LandingWaypoint : Waypoint {

	private Vertex oldPosition;
	private DeployedUnit target;
	private float distance;
	private float altitude;

	public LandingWaypoint (DeployedUnit target, float distance, float altitude) {
		this.target = target;
		this.distance = distance;
		this.altitude = altitude;
		oldPosition = getVertex ();
	}

	public override Vertex getVertex() {
		Vector direction = new Vector (Mathf.Cos (target.getAngle ()), Mathf.Sin (target.getAngle ()), 0);
		return target.getPosition () + direction * distance +
			new Vector (0, 0, 1) * altitude;
	}

	public DeployedUnit getTarget () {
		return target;
	}
	public float getDistance () {
		return distance;
	}
	public float getAltitude () {
		return altitude;
	}

	public override bool isTooFar () {
		// The comparison is against the point cached at construction or at the last resetInfo, so
		// the drift keeps growing until resetInfo is called.
		return oldPosition.distance (getVertex ()) > Constants.MIN_DISTANCE_WAYPOINTS_UPDATE;
	}

	public override bool isValid () {
		return GameController.fromID (target.getID ()) != null;
	}

	public override void resetInfo () {
		oldPosition = getVertex ();
	}

}
