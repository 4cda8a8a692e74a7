/// <summary>
/// A three-valued visibility state that keeps Unknown apart from Visible and Invisible.
/// </summary>
public enum Visibility {
	Visible,
	Unknown,
	Invisible
}
