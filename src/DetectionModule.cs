/*
 * Describes a detection module template from JSON: the unit class types it can see, a range and a
 * power value, plus its sprite. loadModules builds one template per file, and canDetect answers
 * membership in the class-type set. getData hands each unit a stateless DetectionModuleData.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

public class DetectionModule : Module {
	
	private Set<ClassType> detectable;
	private float range;
	private float power;

	public DetectionModule(JObject json) : base(json) {
		detectable = new Set<ClassType>();
		foreach (JToken token in json["canDetect"]) {
			// Class types are stored 1-based in the file and 0-based in the enum, so a file value
			// of 1 maps to the first ClassType member.
			detectable.add((ClassType)((int)token - 1));
		}
		range = (float)json["range"];
		power = (float)json["power"];
		sprite = Resources.Load("Sprites/Modules/Detection/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}

	//------------------------------------------------- Getters --------------------------------------------------

	public float getRange () {
		return range;
	}

	public float getPower () {
		return power;
	}

	//------------------------------------------------ Methods ---------------------------------------------------

	public bool canDetect (ClassType type) {
		return detectable.contains(type);
	}

	//----------------------------------------------- Static ---------------------------------------------------

	public static DetectionModule[] loadModules (string[] filenames) {
		DetectionModule[] templates = new DetectionModule[filenames.Length];
		for (int i = 0 ; i < filenames.Length ; i++) {
			templates[i] = new DetectionModule(jsonFromFile(filenames[i]));
		}
		return templates;
	}

	//------------------------------------------- Module properties -----------------------------------------------

	public override void updateClasses () {
		return;
	}

	public override ModuleData getData (int parent) {
		return new DetectionModuleData(parent, this);
	}
}
