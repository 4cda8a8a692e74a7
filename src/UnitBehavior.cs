/*
 * Forwards mouse events on the unit's collider to its DeployedUnit, so setUnit must run before the
 * pointer reaches it.
 */
using UnityEngine;

public class UnitBehavior : MonoBehaviour {
	private DeployedUnit unit;
	
	private void OnMouseDown() {
	}
	private void OnMouseOver() {
		// GetMouseButtonDown(1) holds only on the press frame, so one right click calls rightClick
		// once.
		if (Input.GetMouseButtonDown(1)) {
			GameController.rightClick(unit);
		}
		unit.setMouseOver(true);
	}
	private void OnMouseExit() {
		unit.setMouseOver(false);
	}
	
	private void OnTriggerStay(Collider other)
	{
	}
	
	private void OnTriggerExit(Collider other)
	{
	}
	
	public void setUnit(DeployedUnit unit) {
		this.unit = unit;
	}
}
