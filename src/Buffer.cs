/*
 * Serializes game packets into a fixed 1024-byte array and reads them back in the same order. A
 * packet starts with its PacketCode as a 4-byte int, written by the code constructor. Each write
 * copies BitConverter bytes at the cursor and advances it, and getLength reports how many bytes to
 * send. A Buffer built around received bytes starts its cursor at zero, so the reader must call
 * the read methods in exactly the order the writer used, beginning with readInt for the code.
 * Strings, vertices, waypoints and paths are built from the primitive reads and writes.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class Buffer {

	/// <summary>
	/// Cursor shared by reads and writes: the next byte to touch, and after writing, the packet
	/// length.
	/// </summary>
	private int index;
	private byte[] array;

	public Buffer (PacketCode code) {
		array = new byte[1024];
		index = 0;
		// The code always takes the first 4 bytes, so index is 4 before any payload is written.
		writeInt ((int)code);
	}

	/// <summary>
	/// Keeps a reference to the given array and reads from offset 0.
	/// </summary>
	public Buffer (byte[] array) {
		this.array = array;
		index = 0;
	}

	public byte[] getArray () {
		return array;
	}

	public int getLength () {
		return index;
	}



	/* Writings in the buffer */

	public void writeBool (bool value) {
		byte[] bytes = BitConverter.GetBytes (value);
		for (int i = 0; i < bytes.Length; i ++) {
			array[index + i] = bytes[i];
		}
		index += bytes.Length;
	}
	public void writeInt (int value) {
		byte[] bytes = BitConverter.GetBytes (value);
		for (int i = 0; i < bytes.Length; i ++) {
			array[index + i] = bytes[i];
		}
		index += bytes.Length;
	}
	public void writeFloat (float value) {
		byte[] bytes = BitConverter.GetBytes (value);
		for (int i = 0; i < bytes.Length; i ++) {
			array[index + i] = bytes[i];
		}
		index += bytes.Length;
	}
	public void writeChar (char value) {
		// A char is one 2-byte UTF-16 code unit, which matches readChar's 2-byte step.
		byte[] bytes = BitConverter.GetBytes (value);
		for (int i = 0; i < bytes.Length; i ++) {
			array[index + i] = bytes[i];
		}
		index += bytes.Length;
	}
	public void writeString (string value) {
		// Length-prefixed in chars: "hi" takes 4 bytes of length plus 2 × 2 bytes, 8 bytes in all.
		writeInt (value.Length);
		foreach (char c in value.ToCharArray()) {
			writeChar (c);
		}
	}
	public void writeVertex (Vertex vertex) {
		writeFloat (vertex.x ());
		writeFloat (vertex.y ());
		writeFloat (vertex.z ());
	}
	public void writeWaypoint (Waypoint waypoint) {
		// A one-char tag selects the subtype, and readWaypoint switches on the same tags to read
		// the matching fields; units are sent by ID only.
		if (waypoint is StaticWaypoint) {
			StaticWaypoint staticWaypoint = (StaticWaypoint)waypoint;
			writeChar ('a');
			writeVertex (staticWaypoint.getVertex ());
		}
		else if (waypoint is UnitWaypoint) {
			UnitWaypoint unitWaypoint = (UnitWaypoint)waypoint;
			writeChar ('b');
			writeInt (unitWaypoint.getTarget ().getID ());
		}
		else if (waypoint is TargetWaypoint) {
			TargetWaypoint targetWaypoint = (TargetWaypoint)waypoint;
			writeChar ('c');
			writeInt (targetWaypoint.getUnit().getID());
			writeInt (targetWaypoint.getTarget().getID());
			writeFloat (targetWaypoint.getDistance ());
			writeFloat (targetWaypoint.getAltitude ());
		}
		else if (waypoint is LandingWaypoint) {
			LandingWaypoint landingWaypoint = (LandingWaypoint)waypoint;
			writeChar ('d');
			writeInt (landingWaypoint.getTarget ().getID ());
			writeFloat (landingWaypoint.getDistance ());
			writeFloat (landingWaypoint.getAltitude ());
		}
		else {
			Debug.LogError ("This type of waypoint cannot be written in buffer");
		}
	}
	public void writePath (Path path) {
		// A leading bool marks presence, so a null path costs one byte and readPath returns null
		// for it.
		if (path == null) {
			writeBool (false);
		}
		else {
			writeBool (true);
			writeInt (path.size());
			foreach (Waypoint waypoint in path.toList()) {
				writeWaypoint (waypoint);
			}
		}
	}

	/* Readings in the buffer */

	public bool readBool () {
		// BitConverter uses the platform byte order, so reads match writes made on a machine of
		// the same endianness.
		bool result = BitConverter.ToBoolean (array, index);
		index ++;
		return result;
	}
	public int readInt () {
		int result = BitConverter.ToInt32 (array, index);
		index += 4;
		return result;
	}
	public float readFloat () {
		float result = BitConverter.ToSingle (array, index);
		index += 4;
		return result;
	}
	public char readChar () {
		char result = BitConverter.ToChar (array, index);
		index += 2;
		return result;
	}
	public string readString () {
		string result = "";
		int length = readInt ();
		for (int i = 0; i < length; i ++) {
			result = result + readChar();
		}
		return result;
	}
	public Vertex readVertex () {
		float x = readFloat ();
		float y = readFloat ();
		float z = readFloat ();
		return new Vertex (x, y, z);
	}
	public Waypoint readWaypoint () {
		char type = readChar ();
		if (type == 'a') {
			Vertex vertex = readVertex ();
			return new StaticWaypoint (vertex);
		}
		else if (type == 'b') {
			int targetID = readInt ();
			// IDs become units again through GameController.fromID, so the referenced units must
			// already exist on the reading side.
			return new UnitWaypoint (GameController.fromID (targetID));
		}
		else if (type == 'c') {
			int unitID = readInt ();
			int targetID = readInt ();
			float distance = readFloat ();
			float altitude = readFloat ();
			return new TargetWaypoint (GameController.fromID (unitID), GameController.fromID (targetID), distance, altitude);
		}
		else if (type == 'd') {
			int targetID = readInt ();
			float distance = readFloat ();
			float altitude = readFloat ();
			return new LandingWaypoint (GameController.fromID (targetID), distance, altitude);
		}
		Debug.LogError ("This type of waypoint is unknown");
		return null;
	}
	public Path readPath () {
		if (!readBool()) {
			return null;
		}
		else {
			Path path = new Path ();
			// The count written by writePath bounds the loop; each waypoint takes a different
			// number of bytes depending on its tag.
			int length = readInt ();
			for (int i = 0; i < length; i ++) {
				Waypoint waypoint = readWaypoint ();
				path.addWaypoint (waypoint);
			}
			return path;
		}
	}

}
