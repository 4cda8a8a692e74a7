/// <summary>
/// A mutable pair; _1 and _2 are public fields so a pair can be completed after it is built.
/// </summary>
public class Tuple<T1, T2> {
	public T1 _1;
	public T2 _2;

	public Tuple(T1 first, T2 second) {
		_1 = first;
		_2 = second;
	}
}
