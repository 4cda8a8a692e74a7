/*
 * Routes game-changing commands through the server. On the server, each method applies the change
 * locally and then broadcasts a packet so clients repeat it. On a client, the permitted commands
 * go to the server as request packets, and the rest only log an error. The movement commands share
 * one reply packet carrying the unit ID, current position, heading and path, so clients
 * resynchronise position along with the route.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Requests {

	//Basic commands

	public static void moveUnit (DeployedUnit unit, Vertex destination) {
		// Missiles ignore manual movement orders on both sides, so no request is even sent.
		if (unit.getClass().getClassType() == ClassType.Missile)
			return;
		
		if (NetworkManager.isServer()) {
			// Only the server runs path finding; a null result means no route and leaves the
			// unit's current path untouched.
			Path path = PathFinding.findPath(unit, destination);
			if (path == null) {
				NetworkManager.addToLog(unit.getID(), "Unable to find path");
				return;
			} else {
				unit.setPath(path, false);
				// Position and angle are written before the path so clients place the unit where
				// the server has it before taking the new route.
				Buffer buffer = new Buffer(PacketCode.changePathAndPos);
				buffer.writeInt(unit.getID());
				buffer.writeVertex(unit.getPosition());
				buffer.writeFloat(unit.getAngle());
				buffer.writePath(path);
				NetworkManager.toClients(buffer);
			}
		} else {
			// Clients send only the destination and leave path finding to the server.
			Buffer buffer = new Buffer(PacketCode.requestMovement);
			buffer.writeInt(unit.getID());
			buffer.writeVertex(destination);
			NetworkManager.toServer(buffer);
		}
	}

	public static void changeTarget (DeployedUnit unit, DeployedUnit target) {
		if (NetworkManager.isServer()) {
			unit.setTarget(target);
			Buffer buffer = new Buffer(PacketCode.changeTarget);
			buffer.writeInt(unit.getID());
			// target must be non-null here; clearing a target goes through setNullTarget, which
			// writes no target ID.
			buffer.writeInt(target.getID());
			NetworkManager.toClients(buffer);
		} else {
			Buffer buffer = new Buffer(PacketCode.requestChangeTarget);
			buffer.writeInt(unit.getID());
			buffer.writeInt(target.getID());
			NetworkManager.toServer(buffer);
		}
	}

	public static void setNullTarget (DeployedUnit unit) {
		if (NetworkManager.isServer()) {
			unit.setTarget(null);
			Buffer buffer = new Buffer(PacketCode.setNullTarget);
			buffer.writeInt(unit.getID());
			NetworkManager.toClients(buffer);
		} else {
			Buffer buffer = new Buffer(PacketCode.requestSetNullTarget);
			buffer.writeInt(unit.getID());
			NetworkManager.toServer(buffer);
		}
	}

	public static void unitOrder (DeployedUnit unit, string order) {
		if (unit.getClass().getClassType() == ClassType.Missile)
			return;

		if (NetworkManager.isServer()) {
			// The server parses the order text itself and records the resulting message in the
			// unit's log; clients forward the raw text.
			string msg = Decoder.decode(unit, order);
			NetworkManager.addToLog(unit.getID(), msg);
		} else {
			Buffer buffer = new Buffer(PacketCode.requestOrder);
			buffer.writeInt(unit.getID());
			buffer.writeString(order);
			NetworkManager.toServer(buffer);
		}
	}

	public static void deployUnit (StoredUnit unit) {
		if (NetworkManager.isServer()) {
			unit.deploy();
			Buffer buffer = new Buffer(PacketCode.deployUnit);
			buffer.writeInt(unit.getID());
			NetworkManager.toClients(buffer);
		} else {
			Debug.LogError("Clients cannot request unit deployment");
		}
	}

	public static void moveTowardsTarget (DeployedUnit unit, DeployedUnit target) {
		if (NetworkManager.isServer()) {
			// The base path ends at the target's position at call time; the end waypoints added
			// below come after it.
			Path path = PathFinding.findPath(unit, target.getPosition());
			if (path == null) {
				NetworkManager.addToLog(unit.getID(), "Unable to find path");
				return;
			} else {
				// Missiles get a target waypoint built with the value 1000 and their cruise
				// altitude, then a waypoint on the target unit.
				if (unit.getClass().getClassType() == ClassType.Missile) {
					unit.getMissileTechnique();
					path.addEndWaypoint(new TargetWaypoint(unit, target, 1000, unit.getCruiseAltitude()));
					path.addEndWaypoint(new UnitWaypoint(target));
				} else {
					// Other units approach through their landing pattern in list order, one
					// landing waypoint per distance and altitude pair, before ending on the target
					// unit.
					foreach (Tuple<float, float> pattern in unit.getLandingPattern()) {
						path.addEndWaypoint(new LandingWaypoint(target, pattern._1, pattern._2));
					}
					path.addEndWaypoint(new UnitWaypoint(target));
				}
				unit.setPath(path, false);
				Buffer buffer = new Buffer(PacketCode.changePathAndPos);
				buffer.writeInt(unit.getID());
				buffer.writeVertex(unit.getPosition());
				buffer.writeFloat(unit.getAngle());
				buffer.writePath(path);
				NetworkManager.toClients(buffer);
			}
		} else {
			Debug.LogError("Clients cannot request move toward targets");
		}
	}

	public static void updatePath (DeployedUnit unit) {
		if (NetworkManager.isServer()) {
			Path oldPath = unit.getPath();
			Path newPath = null;
			// Rebuilds the route from the unit's current position to its first end waypoint and
			// reattaches the same end waypoints after resetting their info.
			if (oldPath != null) {
				List<Waypoint> endWaypoints = oldPath.getEndWaypoints();
				if (endWaypoints != null) {
					foreach (Waypoint way in endWaypoints) {
						way.resetInfo();
					}
				}
				Vertex newDestination = endWaypoints[0].getVertex();
				newPath = PathFinding.findPath(unit, newDestination);
				if (newPath == null) {
					NetworkManager.addToLog(unit.getID(), "Unable to find path");
					return;
				}
				newPath.addEndWaypoints(endWaypoints);
				unit.setPath(newPath, true);
			}
			// When the unit had no path, newPath stays null and clients receive a null path along
			// with the current position and angle.
			Buffer buffer = new Buffer(PacketCode.changePathAndPos);
			buffer.writeInt(unit.getID());
			buffer.writeVertex(unit.getPosition());
			buffer.writeFloat(unit.getAngle());
			buffer.writePath(newPath);
			NetworkManager.toClients(buffer);
		} else {
			Debug.LogError("Clients cannot request path updates");
		}
	}

	//Game

	public static void changeGameSpeed (float newGameSpeed) {
		if (NetworkManager.isServer()) {
			// The server applies the value first and then broadcasts the same value so clients
			// match it.
			GameController.setGameSpeed(newGameSpeed);
			Buffer buffer = new Buffer(PacketCode.changeGameSpeed);
			buffer.writeFloat(newGameSpeed);
			NetworkManager.toClients(buffer);
		} else {
			Buffer buffer = new Buffer(PacketCode.requestChangeGameSpeed);
			buffer.writeFloat(newGameSpeed);
			NetworkManager.toServer(buffer);
		}
	}

	public static void changePause (bool value) {
		if (NetworkManager.isServer()) {
			GameController.setPause(value);
			Buffer buffer = new Buffer(PacketCode.changePause);
			buffer.writeBool(value);
			NetworkManager.toClients(buffer);
		} else {
			Buffer buffer = new Buffer(PacketCode.requestChangePause);
			buffer.writeBool(value);
			NetworkManager.toServer(buffer);
		}
	}

	//Change

	public static void destroyUnit (DeployedUnit unit) {
		if (NetworkManager.isServer()) {
			// The unit is removed through GameController before the packet goes out; only its ID
			// travels to clients.
			GameController.destroyUnit(unit);
			Buffer buffer = new Buffer(PacketCode.destroyUnit);
			buffer.writeInt(unit.getID());
			NetworkManager.toClients(buffer);
		} else {
			Debug.LogError("Clients cannot request destruction of units");
		}
	}

	public static void setHealth (ModuleData data, float newHealth) {
		if (NetworkManager.isServer()) {
			data.setHealth(newHealth);
			Buffer buffer = new Buffer(PacketCode.setHealth);
			buffer.writeInt(data.getID());
			buffer.writeFloat(newHealth);
			NetworkManager.toClients(buffer);
		} else {
			Debug.LogError("Clients cannot set health");
		}
	}

	public static void setIsFiring (ModuleData data, bool isFiring) {
		// Only broadcasts the flag; no server-side module data is changed here.
		if (NetworkManager.isServer()) {
			Buffer buffer = new Buffer(PacketCode.setFiring);
			buffer.writeInt(data.getID());
			buffer.writeBool(isFiring);
			NetworkManager.toClients(buffer);
		} else {
			Debug.LogError("Clients cannot set firing status");
		}
	}

	public static void disableModule (ModuleData data, bool isDisabled) {
		// Unlike health and firing status, disabling may be requested by a client.
		if (NetworkManager.isServer()) {
			data.setDisabled(isDisabled);
			Buffer buffer = new Buffer(PacketCode.setDisabled);
			buffer.writeInt(data.getID());
			buffer.writeBool(isDisabled);
			NetworkManager.toClients(buffer);
		} else {
			Buffer buffer = new Buffer(PacketCode.requestSetDisabled);
			buffer.writeInt(data.getID());
			buffer.writeBool(isDisabled);
			NetworkManager.toServer(buffer);
		}
	}

	public static void setTargetSpeed (DeployedUnit unit, float newTargetSpeed) {
		if (NetworkManager.isServer()) {
			unit.setTargetSpeed(newTargetSpeed);
			Buffer buffer = new Buffer(PacketCode.setTargetSpeed);
			buffer.writeInt(unit.getID());
			buffer.writeFloat(newTargetSpeed);
			NetworkManager.toClients(buffer);
		} else {
			Debug.LogError("Clients cannot set target speed");
		}
	}

	public static void setAltitude (DeployedUnit unit, float newAltitude) {
		if (NetworkManager.isServer()) {
			// Replaces any previous route with a one-vertex path at the unit's current x and y and
			// the new altitude.
			Path newPath = new Path(new Vertex(unit.getPosition().x(), unit.getPosition().y(), newAltitude));
			unit.setCruiseAltitude(newAltitude);
			unit.setPath(newPath, false);
			Buffer buffer = new Buffer(PacketCode.changePathAndPos);
			buffer.writeInt(unit.getID());
			buffer.writeVertex(unit.getPosition());
			buffer.writeFloat(unit.getAngle());
			buffer.writePath(newPath);
			NetworkManager.toClients(buffer);
		} else {
			Debug.LogError("Clients cannot set altitude");
		}
	}

	public static void setStore (StoredUnit stored, ModuleData newStore) {
		if (NetworkManager.isServer()) {
			stored.changeStore(newStore);
			Buffer buffer = new Buffer(PacketCode.setStore);
			buffer.writeInt(stored.getID());
			buffer.writeInt(newStore.getID());
			NetworkManager.toClients(buffer);
		} else {
			Debug.LogError("Clients cannot update store");
		}
	}

	public static void storeUnit (DeployedUnit unit) {
		if (NetworkManager.isServer()) {
			// The deployed unit is removed first and a StoredUnit is built from it; the new object
			// is not kept here, and the packet reuses the deployed unit's ID.
			GameController.destroyUnit(unit);
			new StoredUnit(unit);
			Buffer buffer = new Buffer(PacketCode.storeUnit);
			buffer.writeInt(unit.getID());
			NetworkManager.toClients(buffer);
		} else {
			Debug.LogError("Clients cannot store unit");
		}
	}

	public static void removePath (DeployedUnit unit) {
		if (NetworkManager.isServer()) {
			// After removal, a null path is broadcast with the position and angle so clients clear
			// their copy too.
			unit.removePath();
			Buffer buffer = new Buffer(PacketCode.changePathAndPos);
			buffer.writeInt(unit.getID());
			buffer.writeVertex(unit.getPosition());
			buffer.writeFloat(unit.getAngle());
			buffer.writePath(null);
			NetworkManager.toClients(buffer);
		} else {
			Debug.LogError("Clients cannot request path removal");
		}
	}
}
