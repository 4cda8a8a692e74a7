/// <summary>
/// Kinds of unit; detection checks them and auto-defence targets Missile ones.
/// </summary>
public enum ClassType {
	Missile,
	Ship,
	Helicopter,
	Land,
	SAM
}
