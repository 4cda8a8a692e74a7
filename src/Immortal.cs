/*
 * Keeps one persistent object alive across scene loads to drive the network layer and hold
 * game-wide settings. Start opens the connection and keeps the object through scene changes, and
 * Update polls network input every frame. startClient and startServer set the role and load the
 * matching scene, and the chosen country lives in static state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Immortal : MonoBehaviour {

	//List of all the servers available
	static List<Tuple<string, int>> serverList = new List<Tuple<string, int>>();

	//State of the game
	static bool onClientStart = false;
	static int country = 1;
	
	void Start () {
		NetworkManager.initConnection();
		DontDestroyOnLoad(this);
	}
	
	void Update () {
		NetworkManager.manageNetworkInputs();
	}

	public void startClient () {
		if (NetworkManager.isConnectedToMasterServer()) {
			SceneManager.LoadScene("ClientStart", LoadSceneMode.Single);
			NetworkManager.indicateIsServer(false);
			onClientStart = true;
		}
	}

	public static void addServerToList (string ip, int port) {
		serverList.Add(new Tuple<string, int>(ip, port));
		// Clones the scene object named ServerInfo as a template and parents the copy under Canvas
		// at Panel/List, so both objects must exist in the current scene.
		GameObject serverInfo = Instantiate(GameObject.Find("ServerInfo"), GameObject.Find("Canvas").transform.FindChild("Panel/List"));
		serverInfo.transform.FindChild("IP").GetComponent<Text>().text = ip;
		serverInfo.transform.FindChild("Port").GetComponent<Text>().text = "" + port;
		// The row keeps the tuple just appended, the last entry of serverList.
		serverInfo.GetComponent<ServerInfo>().info = serverList[serverList.Count - 1];
	}

	public void startServer () {
		NetworkManager.indicateIsServer(true);
		startGame();
	}

	public static void startGame () {
		onClientStart = false;
		SceneManager.LoadScene("Game", LoadSceneMode.Single);
	}
	
	public static int getCountry () {
		return country;
	}

	public static void setCountry (int newCountry) {
		country = newCountry;
	}
}
