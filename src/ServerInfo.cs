/*
 * Holds a string-and-int pair on a scene object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerInfo : MonoBehaviour
{
	public Tuple<string, int> info;
}
