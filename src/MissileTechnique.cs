/// <summary>
/// How a missile approaches; SeaSkimming is the default without a guidance module.
/// </summary>
public enum MissileTechnique {
	SeaSkimming,
	Diving
}
