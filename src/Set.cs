using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Elements are compared with Equals, not by hash, since vertices that are equal can hash apart.
/// </summary>
public class Set<T> : IEnumerable<T> {
	private List<T> elements = new List<T>();

	public void add(T element) {
		if (!contains(element)) {
			elements.Add(element);
		}
	}

	public bool contains(T element) {
		return elements.Contains(element);
	}

	/// <summary>
	/// Returns the element already held that equals the one given; otherwise adds and returns it.
	/// </summary>
	public T getUnique(T element) {
		int index = elements.IndexOf(element);
		if (index >= 0) {
			return elements[index];
		}
		elements.Add(element);
		return element;
	}

	public List<T> toList() {
		return new List<T>(elements);
	}

	public IEnumerator<T> GetEnumerator() {
		return elements.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
}
