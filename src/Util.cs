using UnityEngine;

public abstract class Util {

	private static int lastId = 0;

	/// <summary>
	/// Units and module data draw from the same counter, so no two of them share an id.
	/// </summary>
	public static int freshId() {
		lastId++;
		return lastId;
	}

	/// <summary>
	/// 0 gives red, 1 gives green, and the values between blend the two.
	/// </summary>
	public static Color getColorFromValue(float value) {
		return new Color(1 - value, value, 0);
	}
}
