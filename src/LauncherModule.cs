/*
 * Describes a launcher template: the unit classes it may launch and the wait between launches.
 * Loading happens in two steps. The constructor keeps only the class names from JSON, and
 * updateClasses later resolves them through GameController to fill the list that canLaunch checks.
 * Until updateClasses runs, canLaunch returns false for every class.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

public class LauncherModule : Module {

	private List<string> temporaryCanLaunch; //Module is json format doesn't support Class objects. This attribute stores class name while loading all modules
	private List<Class> launchable;
	private float launchWaitingTime;

	public LauncherModule(JObject json) : base(json) {
		temporaryCanLaunch = new List<string>();
		launchable = new List<Class>();
		// canLaunch entries are class unique names as strings, kept in file order.
		foreach (JToken token in json["canLaunch"]) {
			temporaryCanLaunch.Add((string)token);
		}
		launchWaitingTime = (float)json["launchWaitingTime"];
		sprite = Resources.Load("Sprites/Modules/Launchers/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}

	//------------------------------------------------------ Getters -------------------------------------------------

	public float getWaitingTime () {
		return launchWaitingTime;
	}

	//------------------------------------------------------ Methods -------------------------------------------------

	public bool canLaunch (Class unitClass) {
		return launchable.Contains(unitClass);
	}

	//------------------------------------------------------ Static --------------------------------------------------

	public static LauncherModule[] loadModules (string[] filenames) {
		LauncherModule[] templates = new LauncherModule[filenames.Length];
		for (int i = 0 ; i < filenames.Length ; i++) {
			templates[i] = new LauncherModule(jsonFromFile(filenames[i]));
		}
		return templates;
	}

	//---------------------------------------------- Module properties -----------------------------------------------

	public override void updateClasses () {
		// Appends without clearing, so a second call adds each resolved class again; membership
		// tests give the same answers.
		foreach (string name in temporaryCanLaunch) {
			launchable.Add(GameController.classFromUniqueName(name));
		}
	}

	public override ModuleData getData (int parent) {
		return new LauncherModuleData(parent, this);
	}
}
