/*
 * Per-unit fuel tank state: fuelLeft starts at the template's capacity and changes only through
 * setFuelLeft, which stores any value without a bounds check.
 */
using UnityEngine;

public class FuelTankModuleData : ModuleData {

	private float fuelLeft;

	public FuelTankModuleData(int parent, Module template) : base(parent, template) {
		fuelLeft = ((FuelTankModule)this.template).getFuelQuantity();
	}

	public float getFuelLeft () {
		return fuelLeft;
	}
	
	public void setFuelLeft (float amount) {
		fuelLeft = amount;
	}

	public override void deployUnit (int storedUnitID) {
		Debug.LogError("This module cannot deploy units");
	}
}
