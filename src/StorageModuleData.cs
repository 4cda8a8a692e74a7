/*
 * Per-instance storage state with a list of units and a cooldown. loadInto hands one free unit of
 * the requested class to the given unit and adds the template's loading time to the cooldown.
 * Further loads are blocked until updateTime brings the cooldown back to zero.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

public class StorageModuleData : ModuleData {

	private float waitingTime;
	private List<StoredUnit> storedUnits;

	public StorageModuleData (int parent, Module template) : base (parent, template) {
		this.storedUnits = new List<StoredUnit>();
	}

	public StoredUnit prepareLoading (Class unitClass) {
		foreach (StoredUnit unit in storedUnits) {
			if (unit.getClass () == unitClass && !unit.isBeingLoaded ()) {
				return unit;
			}
		}
		return null;
	}

	/**
	 * Loads the store with a given number of units of the defined type (returns the true number that can be loaded)
	 */
	public int loadInto (StoredUnit unit, Class ammoType, int count) {
		if (waitingTime > 0)
			return 0;
		// At most one unit moves per call, so the result is 0 or 1.
		int result = 0;
		StoredUnit copyTo = null;
		foreach (StoredUnit u in storedUnits) {
			if (!u.isBeingLoaded() && u.getClass () == ammoType) {
				copyTo = u;
				result ++;
				unit.store (u);
				waitingTime += ((StorageModule)getTemplate ()).getLoadingTime ();
				break;
			}
		}
		if (copyTo != null) {
			// The removal waits until after the loop so the list is not changed during foreach.
			storedUnits.Remove (copyTo);
		}
		return result;
	}

	public void addToStored (StoredUnit stored) {
		storedUnits.Add (stored);
	}
	public void removeFromStored (StoredUnit unit) {
		storedUnits.Remove (unit);
	}
	public void removeFromStoredIfExists (int unitID) {
		StoredUnit toRemove = null;
		foreach (StoredUnit unit in storedUnits) {
			if (unit.getID () == unitID) {
				toRemove = unit;
			}
		}
		if (toRemove == null) {
			return;
		}
		// With duplicate IDs, only the last match is removed.
		storedUnits.Remove (toRemove);
	}

	public int getNumberStored (Class unitClass) {
		int result = 0;
		foreach (StoredUnit unit in storedUnits) {
			if (!unit.isBeingLoaded () && unit.getClass () == unitClass)
				result ++;
		}
		return result;
	}

	public override void deployUnit (int storedUnitID) {
		// Units leave storage only through loadInto, so a call here only logs an error.
		Debug.LogError ("This module cannot deploy units");
	}

	public override void updateTime(float delta) {
		waitingTime = Mathf.Max (0, waitingTime - delta);
	}

}
