/*
 * Describes a command module template read from JSON: a launch distance, an ordered list of
 * distance and altitude pairs, and a sprite looked up by unique name. The pattern list keeps the
 * order given in the file. getData gives each unit a CommandModuleData that has no state of its
 * own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

public class CommandModule : Module {

	private float launchDistance;
	private List<Tuple<float, float>> landingPattern;

	public CommandModule(JObject json) : base(json) {
		launchDistance = (float)json["launchDistance"];
		landingPattern = new List<Tuple<float, float>>();
		JObject entry;
		// Each entry must be an object with both distance and altitude keys; an empty array leaves
		// the pattern empty.
		foreach (JToken token in json["landingPattern"]) {
			entry = (JObject) token;
			landingPattern.Add(new Tuple<float, float>((float)entry["distance"], (float)entry["altitude"]));
		}
		sprite = Resources.Load("Sprites/Modules/Commands/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}

	//----------------------------------------------- Getters --------------------------------------------------

	public float getLaunchDistance () {
		return launchDistance;
	}

	/// <summary>
	/// Returns the stored list itself, so changes made by a caller alter this shared template for
	/// every unit.
	/// </summary>
	public List<Tuple<float, float>> getLandingPattern () {
		return landingPattern;
	}

	//----------------------------------------------- Static ---------------------------------------------------

	public static CommandModule[] loadModules (string[] filenames) {
		CommandModule[] templates = new CommandModule[filenames.Length];
		for (int i = 0 ; i < filenames.Length ; i++) {
			templates[i] = new CommandModule(jsonFromFile(filenames[i]));
		}
		return templates;
	}

	//------------------------------------------- Module properties -----------------------------------------------

	public override bool canBeDisabled () {
		return false;
	}

	public override void updateClasses () {
		return;
	}

	public override ModuleData getData (int parent) {
		return new CommandModuleData(parent, this);
	}
}
