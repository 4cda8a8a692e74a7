/*
 * Warhead instance state adding nothing to the base; deploy requests only log an error.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class WarheadModuleData : ModuleData {

	public WarheadModuleData (int parent, Module template) : base (parent, template) {

	}

	public override void deployUnit (int storedUnitID) {
		Debug.LogError ("This module cannot deploy units");
	}

}
