/*
 * Holds one launcher's state: the stored units ready to leave it and a cooldown. tryToFire sends
 * the first ready unit of a class at a target, and tryToLaunch places a given unit ahead of the
 * parent. Each successful launch restarts the cooldown from the template. updateTime counts it
 * down, and isFiring reports it while it is positive.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class LauncherModuleData : ModuleData {

	private List<StoredUnit> readyToLaunch;
	private float waitingTime;

	public LauncherModuleData (int parent, Module template) : base (parent, template) {
		readyToLaunch = new List<StoredUnit>();
		waitingTime = 0f;
	}

	public void addReadyToLaunch (StoredUnit unit) {
		readyToLaunch.Add (unit);
	}
	public void removeFromReady (StoredUnit unit) {
		readyToLaunch.Remove (unit);
	}
	public void removeFromReadyIfExists (int unitID) {
		StoredUnit toRemove = null;
		// Removal waits until after the loop because changing the list inside foreach would throw;
		// with duplicate IDs only the last match is removed.
		foreach (StoredUnit unit in readyToLaunch) {
			if (unit.getID () == unitID) {
				toRemove = unit;
			}
		}
		if (toRemove == null) {
			return;
		}
		readyToLaunch.Remove (toRemove);
	}

	public int getNumberReadyToLaunch (Class launchedClass) {
		int result = 0;
		foreach (StoredUnit unit in readyToLaunch) {
			// Units still marked as being loaded are not counted as ready.
			if (!unit.isBeingLoaded () && unit.getClass () == launchedClass)
				result ++;
		}
		return result;
	}

	public bool tryToFire (Class missileClass, DeployedUnit target) {
		if (waitingTime > 0)
			return false;
		bool found = false;
		StoredUnit toLaunch = null;
		foreach (StoredUnit unit in readyToLaunch) {
			// This match does not check isBeingLoaded, unlike the count above.
			if (unit.getClass () == missileClass) {
				Requests.deployUnit (unit);
				Requests.changeTarget (GameController.fromID (unit.getID ()), target);
				Requests.moveTowardsTarget (GameController.fromID (unit.getID ()), target);
				toLaunch = unit;
				found = true;
				break;
			}
		}
		if (found) {
			// The store removal and the cooldown happen after the loop so the list is not changed
			// while it is enumerated.
			toLaunch.removeFromStore ();
			waitingTime = ((LauncherModule)template).getWaitingTime ();
		}
		return found;
	}

	public bool tryToLaunch (StoredUnit toBeLaunched) {
		if (waitingTime > 0)
			return false;
		bool found = false;
		StoredUnit launched = null;
		foreach (StoredUnit unit in readyToLaunch) {
			if (unit == toBeLaunched) {
				Requests.deployUnit (unit);
				float angle = GameController.fromID (parent).getAngle ();
				Vector v = new Vector (Mathf.Cos (angle), Mathf.Sin (angle), 0);
				// The target is the parent position plus the launch distance along the parent
				// heading; for example, angle 0 and distance 5 put it 5 units along +x.
				Requests.moveUnit (GameController.fromID (unit.getID ()), GameController.fromID (parent).getPosition () +
				v * unit.getClass ().getLaunchDistance ());
				launched = unit;
				found = true;
				break;
			}
		}
		if (found) {
			launched.removeFromStore ();
			waitingTime = ((LauncherModule)template).getWaitingTime ();
		}
		return found;
	}

	public StoredUnit prepareLoading (Class unitClass) {
		foreach (StoredUnit unit in readyToLaunch) {
			if (unit.getClass () == unitClass && !unit.isBeingLoaded ()) {
				return unit;
			}
		}
		return null;
	}

	public override void deployUnit (int storedUnitID) {
		foreach (StoredUnit unit in readyToLaunch) {
			if (unit.getID () == storedUnitID) {
				unit.deploy ();
			}
		}
		// Every matching unit is deployed, but only one matching entry leaves the list.
		removeFromReadyIfExists (storedUnitID);
	}

	public override bool isFiring () {
		return waitingTime > 0;
	}

	public override void updateTime(float delta) {
		// Clamping at zero ends the cooldown exactly; for example, 0.3 left and a delta of 0.5
		// gives 0.
		waitingTime = Mathf.Max (0, waitingTime - delta);
	}

}
