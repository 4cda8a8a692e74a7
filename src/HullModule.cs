/*
 * Describes a hull template that carries only the base module data and a sprite found by unique
 * name. loadModules builds one per JSON file, and getData gives each unit a HullModuleData.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

public class HullModule : Module {

	public HullModule(JObject json) : base(json) {
		sprite = Resources.Load("Sprites/Modules/Hulls/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}

	//----------------------------------------------- Static --------------------------------------------------

	public static HullModule[] loadModules (string[] filenames) {
		HullModule[] templates = new HullModule[filenames.Length];
		for (int i = 0 ; i < filenames.Length ; i++) {
			templates[i] = new HullModule(jsonFromFile(filenames[i]));
		}
		return templates;
	}

	//------------------------------------------- Module properties -----------------------------------------------

	public override bool canBeDisabled () {
		return true;
	}

	public override void updateClasses () {
		return;
	}

	public override ModuleData getData (int parent) {
		return new HullModuleData(parent, this);
	}
}
