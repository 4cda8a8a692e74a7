/// <summary>
/// An edge between two vertices; a segment equals the one with the same two ends in either order.
/// </summary>
public class Segment {
	protected Vertex first;
	protected Vertex second;

	public Segment(Vertex first, Vertex second) {
		this.first = first;
		this.second = second;
	}

	public Vertex getMiddle() {
		return (first + second) / 2;
	}

	public override bool Equals(object obj) {
		Segment other = obj as Segment;
		if (other == null) {
			return false;
		}
		return (first == other.first && second == other.second) || (first == other.second && second == other.first);
	}

	public override int GetHashCode() {
		return first.GetHashCode() + second.GetHashCode();
	}
}
