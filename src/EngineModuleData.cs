/*
 * Per-unit engine instance with no state beyond the base module; it logs an error if asked to
 * deploy a unit.
 */
using UnityEngine;

public class EngineModuleData : ModuleData {

	public EngineModuleData(int parent, Module template) : base (parent, template) {}

	public override void deployUnit (int storedUnitID) {
		Debug.LogError("This module cannot deploy units");
	}
}
