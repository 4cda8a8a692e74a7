/*
 * Runs all UnityEngine.Networking traffic through static state: one host, one reliable sequenced
 * channel, and connection IDs for the master server, the game server and the clients.
 * initConnection must be called first to open the host and start connecting to the master server,
 * and indicateIsServer then sets the role. Each frame, manageNetworkInputs drains incoming events
 * and syncs newly connected clients when acting as server. It hands data packets to decode, which
 * filters them by role and sender, then applies them to GameController or passes them to Requests.
 * Outgoing Buffers leave through toServer, toClients or toClient.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine.Assertions;

public abstract class NetworkManager
{

	/// <summary>
	/// Channel index from the config; every send uses it, so all packets are delivered reliably and
	/// in order.
	/// </summary>
	private static int selfChannelID;
	private static int hostID;
	private static List<int> clientIDs;
	private static int serverID;
	private static int masterServerID;
	/// <summary>
	/// Starts true, so until indicateIsServer is called the process acts as a server.
	/// </summary>
	private static bool isAServer = true;
	private static bool connectedToMasterServer = false;
	private static bool connectedToServer = false;
	private static bool connectingToMasterServer = false;
	private static bool connectingToServer = false;

	private static List<int> tempConnections = new List<int>();

	protected NetworkManager() {}

	/**
	 * Initializes the connection and connects to the master server
	 **/
	public static void initConnection() {
		NetworkTransport.Init();

		var config = new ConnectionConfig();
		selfChannelID = config.AddChannel(QosType.ReliableSequenced);
		// Allows up to 64 connections; the host listens on port 49611 and reaches the master
		// server on 49610.
		HostTopology topology = new HostTopology(config, 64);
		hostID = NetworkTransport.AddHost(topology, 49611);
		byte error;
		// Connect only starts the connection: connectedToMasterServer becomes true later, when
		// manageNetworkInputs sees the ConnectEvent for this ID.
		masterServerID = NetworkTransport.Connect (hostID, Environment.GetEnvironmentVariable ("MASTER_SERVER_IP") ?? "203.0.113.10", 49610, 0, out error);
	}

	/**
	 * Tells the master server if the client is a server or not
	 **/
	public static void indicateIsServer (bool value) {
		isAServer = value;
		Buffer buffer = new Buffer (PacketCode.isServer);
		buffer.writeBool (value);
		byte error;
		NetworkTransport.Send (hostID, masterServerID, selfChannelID, buffer.getArray(), buffer.getLength(), out error);
		// Only a server keeps a client list, which the ConnectEvent branch and decode's sender
		// check rely on.
		if (value) {
			clientIDs = new List<int>();
		}
	}

	/**
	 * Reads all network events that happened since the last frame
	 **/
	public static void manageNetworkInputs () {
		int outHostId, connectionId, channelId, bufferSize, recSize;
		// One receive array is reused for every event; decode reads it fully before the next
		// Receive overwrites it.
		byte[] buffer = new byte[1024];
		bufferSize = 1024;
		byte error;
		NetworkEventType recData;
		// Loops until Receive reports Nothing, so every queued event is handled in one call unless
		// a branch returns early.
		do {
			recData = NetworkTransport.Receive (out outHostId, out connectionId, out channelId, buffer, bufferSize, out recSize, out error);
			switch (recData) {
			case NetworkEventType.ConnectEvent :
				if (connectionId == masterServerID) {
					Debug.Log ("Connected to master server");
					connectedToMasterServer = true;
				}
				else if (connectionId == serverID) {
					Debug.Log ("Connected to server");
					connectedToServer = true;
					// startGame runs before any further event is taken from the queue, because the
					// method is left right after it.
					Immortal.startGame();
					// The server's packets are read once the game scene has started
					return;
				}
				else if (!tempConnections.Contains(connectionId) && isAServer) {
					Debug.Log ("Client is connected");
					clientIDs.Add (connectionId);
					//Synchronizing all units
					foreach (DeployedUnit unit in GameController.getDeployedUnits()) {
						// Creation packets go first. The ordered channel makes the client build
						// every unit and module data before the state packets below refer to their
						// IDs, and the client's decode asserts that those IDs exist.
						Buffer packet = new Buffer (PacketCode.createDeployed);
						packet.writeInt (unit.getID());
						packet.writeString (unit.getClass().getName());
						toClient (connectionId, packet);
					}
					foreach (StoredUnit unit in GameController.getStoredUnits()) {
						Buffer packet = new Buffer (PacketCode.createStored);
						packet.writeInt (unit.getID());
						packet.writeString (unit.getClass().getName());
						toClient (connectionId, packet);
					}
					// Module data goes out in packets of at most 10 entries, each packet starting
					// with its count. With 23 entries, i runs from 0 to 2 with limits 10, 10 and
					// 3; with 20, a third packet carries a count of 0, and the client's loop reads
					// nothing for it.
					for (int i = 0; i <= GameController.getModuleDatas().Count / 10; i ++) {
						Buffer packet = new Buffer (PacketCode.createModuleData);
						int limit = Mathf.Min (10, GameController.getModuleDatas().Count - i * 10);
						packet.writeInt (limit);
						for (int j = 0; j < limit; j ++) {
							ModuleData moduleData = GameController.getModuleDatas()[i*10 + j];
							packet.writeInt (moduleData.getID());
							packet.writeInt (moduleData.getParent());
							packet.writeString(moduleData.getTemplate().getUniqueName());
						}
						toClient (connectionId, packet);
					}
					//We correct the uncorrectly initialized units
					foreach (DeployedUnit unit in GameController.getDeployedUnits()) {
						Requests.updatePath(unit);
					}
					//We resend useful information about units' state
					foreach (StoredUnit unit in GameController.getStoredUnits()) {
						Requests.setStore (unit, unit.getStore());
					}
					foreach (ModuleData moduleData in GameController.getModuleDatas()) {
						Requests.setHealth (moduleData, moduleData.getHealth());
					}
				}
				break;
			case NetworkEventType.DataEvent :
				// Wraps the shared receive array; reading starts at offset 0 with the packet code.
				Buffer received = new Buffer (buffer);
				decode (received, connectionId);
				break;
			case NetworkEventType.DisconnectEvent :
				if (connectionId == masterServerID) {
					Debug.Log ("Disconnected from master server");
				}
				else if (connectionId == serverID) {
					Debug.Log ("Disconnected from server");
					// Clearing this lets connectToServer try again.
					connectingToServer = false;
				}
				break;
			}
		} while (recData != NetworkEventType.Nothing);
	}

	/**
	 * Decodes a buffer
	 **/
	private static void decode (Buffer buffer, int connectionId) {
		int code = buffer.readInt ();
		byte error;
		// The game's state is only taken from the game server, and requests only from its clients
		if (code >= (int)PacketCode.requestMovement ? !isAServer || !clientIDs.Contains (connectionId) : code >= (int)PacketCode.removePath && (isAServer || connectionId != serverID)) {
			Debug.LogError ("Packet refused from connection " + connectionId);
			return;
		}
		// Each case must read the fields in the same order and types the sender wrote them, since
		// the bytes carry no field markers.
		switch ((PacketCode)code) {
		case PacketCode.Message :
			string message = buffer.readString ();
			Debug.Log (message);
			break;
		case PacketCode.ServerAvailable :
			string ip = buffer.readString ();
			int port = buffer.readInt ();
			Debug.Log ("Game server available at " + ip + ":" + port);
			Immortal.addServerToList (ip, port);
			break;
		case PacketCode.tellClient :
			ip = buffer.readString ();
			port = buffer.readInt();
			Debug.Log ("Sending message to client at " + ip + ":" + port);
			// The ID goes into tempConnections so that this connection's ConnectEvent skips the
			// client-sync branch.
			int connectionID = NetworkTransport.Connect (hostID, ip, port, 0, out error);
			tempConnections.Add (connectionID);
			break;
		case PacketCode.removePath :
			int unitID = buffer.readInt();
			Debug.Log ("Path removed");
			Assert.IsNotNull (GameController.fromID (unitID));
			GameController.fromID (unitID).removePath();
			break;
		case PacketCode.changePathAndPos :
			unitID = buffer.readInt ();
			Vertex vertex = buffer.readVertex ();
			float angle = buffer.readFloat ();
			// readPath may return null, which here means the unit's path is removed rather than
			// replaced.
			Path path = buffer.readPath ();
			Debug.Log ("New path & pos received");
			Assert.IsNotNull (GameController.fromID (unitID));
			GameController.fromID (unitID).setPosition (vertex);
			GameController.fromID (unitID).setAngle (angle);
			if (path == null) {
				GameController.fromID (unitID).removePath();
			}
			else {
				GameController.fromID (unitID).setPath (path, false);
			}
			break;
		case PacketCode.changeTarget :
			unitID = buffer.readInt ();
			int targetID = buffer.readInt ();
			Debug.Log ("New target received");
			Assert.IsNotNull (GameController.fromID (unitID));
			Assert.IsNotNull (GameController.fromID (targetID));
			GameController.fromID (unitID).setTarget (GameController.fromID (targetID));
			break;
		case PacketCode.deployUnit :
			int storedUnitID = buffer.readInt ();
			Debug.Log ("Unit deployed " + storedUnitID);
			Assert.IsNotNull (GameController.storedFromID (storedUnitID));
			GameController.storedFromID (storedUnitID).deploy ();
			break;
		case PacketCode.changeGameSpeed :
			float speed = buffer.readFloat ();
			Debug.Log ("Game speed changed");
			GameController.setGameSpeed (speed);
			break;
		case PacketCode.changePause :
			bool paused = buffer.readBool ();
			Debug.Log ("Paused changed");
			GameController.setPause (paused);
			break;
		case PacketCode.destroyUnit :
			unitID = buffer.readInt ();
			Debug.Log ("Unit destroyed");
			Assert.IsNotNull (GameController.fromID (unitID));
			GameController.destroyUnit (GameController.fromID(unitID));
			break;
		case PacketCode.logMessage :
			message = buffer.readString ();
			Debug.Log ("Log message : " + message);
			break;
		case PacketCode.setHealth :
			int moduleDataID = buffer.readInt ();
			float newHealth = buffer.readFloat ();
			Debug.Log ("New module data health received :" + moduleDataID + " , " + newHealth);
			Assert.IsNotNull (GameController.moduleDataFromID (moduleDataID));
			GameController.moduleDataFromID (moduleDataID).setHealth(newHealth);
			break;
		case PacketCode.setFiring :
			moduleDataID = buffer.readInt ();
			bool isFiring = buffer.readBool ();
			Debug.Log ("New module data firing received : " + moduleDataID + " , " + isFiring);
			Assert.IsNotNull (GameController.moduleDataFromID (moduleDataID));
			GameController.moduleDataFromID (moduleDataID).setFiring (isFiring);
			break;
		case PacketCode.setDisabled :
			moduleDataID = buffer.readInt ();
			bool isDisabled = buffer.readBool ();
			Debug.Log ("New module data disabled received : " + moduleDataID + " , " + isDisabled);
			Assert.IsNotNull (GameController.moduleDataFromID (moduleDataID));
			GameController.moduleDataFromID (moduleDataID).setDisabled (isDisabled);
			break;
		case PacketCode.setNullTarget : 
			unitID = buffer.readInt ();
			Debug.Log ("Null target received");
			Assert.IsNotNull (GameController.fromID (unitID));
			GameController.fromID (unitID).setTarget (null);
			break;
		case PacketCode.setTargetSpeed : 
			unitID = buffer.readInt ();
			speed = buffer.readFloat ();
			Debug.Log ("Null target speed");
			Assert.IsNotNull (GameController.fromID (unitID));
			GameController.fromID (unitID).setTargetSpeed(speed);
			break;
		case PacketCode.setStore :
			storedUnitID = buffer.readInt ();
			moduleDataID = buffer.readInt ();
			Debug.Log ("Stored module changed");
			Assert.IsNotNull (GameController.storedFromID (storedUnitID));
			Assert.IsNotNull (GameController.moduleDataFromID (moduleDataID));
			GameController.storedFromID (storedUnitID).changeStore (GameController.moduleDataFromID (moduleDataID));
			break;
		case PacketCode.storeUnit :
			unitID = buffer.readInt ();
			Debug.Log ("Unit stored");
			Assert.IsNotNull (GameController.fromID (unitID));
			GameController.destroyUnit (GameController.fromID (unitID));
			new StoredUnit (GameController.fromID (unitID));
			break;
		case PacketCode.createDeployed :
			unitID = buffer.readInt ();
			string uniqueName = buffer.readString ();
			Debug.Log ("Deployed unit created");
			GameController.addDeployedUnit (new DeployedUnit (unitID, uniqueName));
			break;
		case PacketCode.createStored :
			unitID = buffer.readInt ();
			uniqueName = buffer.readString ();
			Debug.Log ("Stored unit created");
			new StoredUnit (unitID, uniqueName);
			break;
		case PacketCode.createModuleData :
			// Layout matches the server's sync batches: a count, then for each entry the module
			// data ID, its parent unit's ID and its template's unique name.
			int number = buffer.readInt ();
			for (int i = 0; i < number; i ++) {
				moduleDataID = buffer.readInt ();
				unitID = buffer.readInt ();
				uniqueName = buffer.readString ();
				Debug.Log ("Module data created : " + moduleDataID);
				// The template named by uniqueName builds the data for that unit, and the ID is
				// set so later setHealth, setFiring and setDisabled packets find it through
				// moduleDataFromID.
				ModuleData data = GameController.moduleFromUniqueName (uniqueName).getData (unitID);
				data.setID (moduleDataID);
				Unit linkedUnit = GameController.unitFromID (unitID);
				linkedUnit.addModuleData (data);
			}
			break;
		// Request cases only decode their arguments and pass them to Requests; unlike the state
		// cases, they assert nothing about the IDs.
		case PacketCode.requestMovement :
			unitID = buffer.readInt ();
			vertex = buffer.readVertex();
			Debug.Log ("Movement requested");
			Requests.moveUnit (GameController.fromID (unitID), vertex);
			break;
		case PacketCode.requestChangeTarget :
			unitID = buffer.readInt ();
			targetID = buffer.readInt ();
			Debug.Log ("Target change requested");
			Requests.changeTarget (GameController.fromID (unitID), GameController.fromID (targetID));
			break;
		case PacketCode.requestOrder:
			unitID = buffer.readInt ();
			string action = buffer.readString ();
			Debug.Log ("Order requested");
			Requests.unitOrder (GameController.fromID (unitID), action);
			break;
		case PacketCode.requestChangeGameSpeed:
			speed = buffer.readFloat ();
			Debug.Log ("Game speed change requested");
			Requests.changeGameSpeed (speed);
			break;
		case PacketCode.requestChangePause:
			paused = buffer.readBool ();
			Debug.Log ("Pause change requested");
			Requests.changePause (paused);
			break;
		case PacketCode.requestSetDisabled :
			moduleDataID = buffer.readInt ();
			isDisabled = buffer.readBool ();
			Debug.Log ("New module data disabled request received");
			Requests.disableModule (GameController.moduleDataFromID (moduleDataID), isDisabled);
			break;
		case PacketCode.requestSetNullTarget :
			unitID = buffer.readInt ();
			Debug.Log ("Null target request received");
			Requests.setNullTarget (GameController.fromID (unitID));
			break;
		default :
			Debug.LogError ("Unknown message format");
			break;
		}
	}

	/**
	 * Tells the master server that we need a connection to the game server, using the given ip and port
	 **/
	public static void connectToServer (Tuple<string,int> info) {
		connectToServer (info._1, info._2);
	}
	public static void connectToServer (string ip, int port) {
		// Repeated calls are ignored until a DisconnectEvent from the server clears the flag.
		if (connectingToServer)
			return;
		byte error;
		// The master server is told the target first, then the direct connection is opened. Its
		// ID, kept in serverID, is what manageNetworkInputs matches to start the game.
		Buffer buffer = new Buffer (PacketCode.tellServer);
		buffer.writeString (ip);
		buffer.writeInt (port);
		NetworkTransport.Send (hostID, masterServerID, selfChannelID, buffer.getArray(), buffer.getLength(), out error);
		serverID = NetworkTransport.Connect (hostID, ip, port, 0, out error);
		connectingToServer = true;
	}

	public static bool isServer () {
		return isAServer;
	}

	public static bool isConnectedToMasterServer () {
		return connectedToMasterServer;
	}

	public static bool isConnectedToServer () {
		return connectedToServer;
	}

	/**
	 * Sends the buffer to the server
	 **/
	public static void toServer (Buffer buffer) {
		byte error;
		NetworkTransport.Send (hostID, serverID, selfChannelID, buffer.getArray(), buffer.getLength(), out error);
	}

	/**
	 * Sends the buffer to all clients
	 **/
	public static void toClients (Buffer buffer) {
		// Created on demand, so on a client, where indicateIsServer never builds the list, this
		// sends to nobody instead of throwing.
		if (clientIDs == null) {
			clientIDs = new List<int>();
		}
		foreach (int connectionID in clientIDs) {
			byte error;
			NetworkTransport.Send (hostID, connectionID, selfChannelID, buffer.getArray(), buffer.getLength(), out error);
		}
	}

	public static void toClient (int clientID, Buffer buffer) {
		if (clientIDs == null) {
			clientIDs = new List<int>();
		}
		byte error;
		NetworkTransport.Send (hostID, clientID, selfChannelID, buffer.getArray(), buffer.getLength(), out error);
	}

	/**
	 * Tells all clients to add an entry in their log file
	 **/
	public static void addToLog (int unitID, string message) {
		// Forwards only the message, which goes to every client and is also logged locally.
		addToLog (message);
	}

	public static void addToLog (string message) {
		Buffer buffer = new Buffer (PacketCode.logMessage);
		buffer.writeString (message);
		toClients (buffer);
		Debug.Log("Log message : " + message);
	}

}
