/*
 * Warhead template that reads damage and zone from JSON and makes data objects with no behaviour
 * beyond the base.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class WarheadModule : Module {

	private float damage;
	private float zone;

	public WarheadModule (JObject json) : base (json) {
		this.damage = (float)json ["damage"];
		this.zone = (float)json ["zone"];
	}

	public float getDamage () {
		return damage;
	}

	public static WarheadModule[] loadModules (string[] filenames) {
		WarheadModule[] result = new WarheadModule[filenames.Length];
		// This builds one template per file in input order; a file that fails to open or parse
		// stops the whole load.
		for (int i = 0; i < filenames.Length; i ++) {
			result[i] = new WarheadModule (Module.jsonFromFile(filenames[i]));
		}
		return result;
	}

	public override void updateClasses () {

	}

	public override ModuleData getData (int parent) {
		return new WarheadModuleData (parent, this);
	}

}
