/// <summary>
/// Three vertices of a displayed mesh, read with [0], [1] and [2].
/// </summary>
public class Triangle {
	private GameVertex[] vertices;

	public Triangle(GameVertex vertex1, GameVertex vertex2, GameVertex vertex3) {
		vertices = new GameVertex[] { vertex1, vertex2, vertex3 };
	}

	public GameVertex this[int index] {
		get { return vertices[index]; }
	}
}
