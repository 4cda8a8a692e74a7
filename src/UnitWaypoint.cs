/// <summary>
/// Follows a deployed unit, taking the unit's current position as its point, and stays valid while
/// GameController.fromID still returns that unit's id.
/// </summary>
public class UnitWaypoint : Waypoint {

	private DeployedUnit target;

	public UnitWaypoint (DeployedUnit target) {
		this.target = target;
		resetInfo ();
	}

	public override Vertex getVertex() {
		return target.getPosition ();
	}

	public DeployedUnit getTarget () {
		return target;
	}

	public override bool isValid () {
		return GameController.fromID (target.getID ()) != null;
	}

}
