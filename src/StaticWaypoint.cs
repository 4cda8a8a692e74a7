/// <summary>
/// A waypoint at a fixed vertex that is always valid, unlike target-bound ones.
/// </summary>
public class StaticWaypoint : Waypoint {

	private Vertex vertex;

	public StaticWaypoint (Vertex vertex) {
		this.vertex = vertex;
		resetInfo ();
	}

	public override Vertex getVertex() {
		return vertex;
	}

	public override bool isValid () {
		return true;
	}

}
