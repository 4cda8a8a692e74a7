/// <summary>
/// Kind of fuel; an engine draws only from tanks of its own type.
/// </summary>
public enum FuelType {
	Diesel,
	Kerosene,
	Solid
}
