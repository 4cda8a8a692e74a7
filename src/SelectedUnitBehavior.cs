/*
 * Lets a scene object carry a deployed unit, set and read back.
 */
using UnityEngine;

public class SelectedUnitBehavior : MonoBehaviour {
	private DeployedUnit selectedUnit;
	
	public void setSelectedUnit(DeployedUnit unit) {
		selectedUnit = unit;
	}
	
	public DeployedUnit getSelectedUnit() {
		return selectedUnit;
	}
}
