using UnityEngine;

/// <summary>
/// The approach point of a missile: distance meters short of the target on the line from the
/// missile, at the given altitude.
/// </summary>
public class TargetWaypoint : Waypoint {

	private DeployedUnit unit;
	private DeployedUnit target;
	private float distance;
	private float altitude;

	public TargetWaypoint (DeployedUnit unit, DeployedUnit target, float distance, float altitude) {
		this.unit = unit;
		this.target = target;
		this.distance = distance;
		this.altitude = altitude;
		resetInfo ();
	}

	public override Vertex getVertex() {
		Vector direction = (unit.getPosition () - target.getPosition ()).normalized ();
		Vertex approach = target.getPosition () + direction * distance;
		return new Vertex (approach.x (), approach.y (), altitude);
	}

	public DeployedUnit getUnit () {
		return unit;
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

	public override bool isValid () {
		return GameController.fromID (target.getID ()) != null;
	}

}
