/// <summary>
/// Where a class of units may go: ships at or below sea level, land units at or above it, aircraft
/// everywhere.
/// </summary>
public class PathConstraints {
	private Constraint constraint;

	public PathConstraints(Constraint constraint) {
		this.constraint = constraint;
	}

	public bool canGoThrough(DTerrain terrain) {
		switch (constraint) {
			case Constraint.Sea:
				return terrain.getAltitude() <= 0;
			case Constraint.Land:
				return terrain.getAltitude() >= 0;
			default:
				return true;
		}
	}

	public bool isSurface() {
		return constraint != Constraint.Air;
	}
}
