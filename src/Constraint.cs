/// <summary>
/// Movement limits: Sea needs altitude at most 0, Land at least 0, Air anywhere.
/// </summary>
public enum Constraint {
	Air,
	Sea,
	Land
}
