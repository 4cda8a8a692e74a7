/*
 * Holds a guidance template's missile technique, the class types it can hit and a per-second
 * failure chance, all read from JSON. canHit checks a type against the list. getFailProbability
 * rescales the per-second chance to the length of one tick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

public class GuidanceModule : Module {

	private MissileTechnique technique;
	private List<ClassType> listCanHit;
	private float failProbability; //Probability per second

	public GuidanceModule(JObject json) : base(json) {
		// missileTechnique and each canHit entry are 1-based in the file and are shifted to the
		// 0-based enums.
		technique = (MissileTechnique)((int)json["missileTechnique"] - 1);
		listCanHit = new List<ClassType>();
		foreach (JToken token in json["canHit"]) {
			listCanHit.Add((ClassType)((int)token - 1));
		}
		failProbability = (float)json["failProbability"];
	}

	//----------------------------------------------------- Getters --------------------------------------------------

	public MissileTechnique getMissileTechnique () {
		return technique;
	}

	//---------------------------------------------------- Methods --------------------------------------------------

	public bool canHit (ClassType classType) {
		return listCanHit.Contains(classType);
	}

	public float getFailProbability (float delta) {
		// Scales the per-second chance to delta seconds so that ticks compound to the per-second
		// rate. With 0.1 per second and delta 0.5, 1 - 0.9^0.5 gives about 0.051, and two such
		// ticks together give a chance of 0.9 of not failing.
		return 1f-Mathf.Pow(1-failProbability, delta);
	}

	//----------------------------------------------------- Static --------------------------------------------------

	public static GuidanceModule[] loadModules (string[] filenames) {
		GuidanceModule[] templates = new GuidanceModule[filenames.Length];
		for (int i = 0 ; i < filenames.Length ; i++) {
			templates[i] = new GuidanceModule(jsonFromFile(filenames[i]));
		}
		return templates;
	}

	//--------------------------------------------- Module properties -----------------------------------------------

	public override void updateClasses () {
		return;
	}

	public override ModuleData getData (int parent) {
		return new GuidanceModuleData(parent, this);
	}
}
