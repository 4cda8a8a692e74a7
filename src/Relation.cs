/// <summary>
/// How one owner stands towards another; auto-defence fires only on Ennemy missiles.
/// </summary>
public enum Relation {
	Player,
	Ally,
	Ennemy,
	Unknown,
	Multiple
}
