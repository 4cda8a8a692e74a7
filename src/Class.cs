/*
 * Builds a unit class from a JSON object. It reads the name, sprite index and country, and
 * resolves modules and ammunition classes by unique name through GameController. The optional
 * missile auto-defence list, loadouts and module widget placements become empty lists when their
 * keys are absent. Capability queries look through the module list for the first module of the
 * needed kind. loadClasses reads one file per class and gives every class the same ClassType.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Class {
	private string name;
	private int sprite;
	private ClassType type;
	private Country country;
	private List<Module> modules;
	private List<Class> missilesAutoDef;
	private List<Loadout> loadouts;
	private List<ModuleUI> modulesUI;
	
	public Class(JObject json, ClassType type) {
		this.type = type;
		
		name = (string)json["name"];
		sprite = (int)json["sprite"];
		
		// The JSON country is one-based, so a value of 1 picks the first entry of getCountries().
		country = GameController.getCountries()[(int)json["country"] - 1];
		
		modules = new List<Module>();
		foreach (JToken jToken in (JArray)json["modules"]) {
			string moduleName = (string)jToken;
			modules.Add(GameController.moduleFromUniqueName(moduleName));
		}
		
		missilesAutoDef = new List<Class>();
		JToken found;
		// A missing key leaves the list empty, not null, so callers can iterate it without a
		// check.
		if (json.TryGetValue("missileAutoDef", out found)) {
			foreach (JToken jToken in (JArray)json["missileAutoDef"]) {
				string className = (string)jToken;
				missilesAutoDef.Add(GameController.classFromUniqueName(className));
			}
		}
		
		loadouts = new List<Loadout>();
		if (json.TryGetValue("loadouts", out found)) {
			foreach (JToken loadoutObject in (JArray)json["loadouts"]) {
				JObject jLoadout = (JObject)loadoutObject;
				Loadout l = new Loadout((string)jLoadout["name"]);
				foreach (JToken ammoObject in (JArray)jLoadout["ammo"]) {
					JObject jAmmo = (JObject)ammoObject;
					// Each ammo entry pairs a class unique name with a round count, and both are
					// added to the loadout as they are read.
					l.addAmmo(GameController.classFromUniqueName((string)jAmmo["class"]), (int)jAmmo["count"]);
				}
				loadouts.Add(l);
			}
		}
		
		// Where each module's widget sits on the module grid; absent for most classes.
		modulesUI = new List<ModuleUI>();
		if (json.TryGetValue("modulesUI", out found)) {
			foreach (JToken uiObject in (JArray)json["modulesUI"]) {
				JObject jUI = (JObject)uiObject;
				modulesUI.Add(new ModuleUI((string)jUI["name"], (float)jUI["x"], (float)jUI["y"], (float)jUI["width"], (float)jUI["height"], (int)jUI["tab"]));
			}
		}
	}

	public string getName() {
		return name;
	}

	public Sprite getSprite(Visibility visibility, Relation relation, bool isStacked, bool differentRelations) {
		return GameController.getSprite(sprite, visibility, relation, isStacked, differentRelations);
	}
	
	public Sprite getSelection(Visibility visibility, Relation relation) {
		return GameController.getSelection(sprite, visibility, relation);
	}

	public Country getCountry() {
		return country;
	}

	public List<Module> getModules() {
		return modules;
	}
	
	public List<ModuleUI> getModulesUI() {
		return modulesUI;
	}
	
	public ClassType getClassType() {
		return type;
	}
	
	/// <summary>
	/// Missile and Helicopter both move through air, and Land moves on land; every other ClassType
	/// falls through to Sea.
	/// </summary>
	public PathConstraints getPathConstraints() {
		switch (type) {
			case ClassType.Missile:
				return new PathConstraints(Constraint.Air);
			case ClassType.Helicopter:
				return new PathConstraints(Constraint.Air);
			case ClassType.Land:
				return new PathConstraints(Constraint.Land);
			default:
				return new PathConstraints(Constraint.Sea);
		}
	}
	
	/// <summary>
	/// Only the first GuidanceModule in module order is asked; a class with none can hit nothing.
	/// </summary>
	public bool canHit(ClassType type) {
		foreach (Module module in modules) {
			if (module is GuidanceModule) {
				return ((GuidanceModule)module).canHit(type);
			}
		}
		return false;
	}
	
	public List<Class> getMissileAutoDef() {
		return missilesAutoDef;
	}
	
	/// <summary>
	/// Uses the first CommandModule's distance, or 1000 when the class has no command module.
	/// </summary>
	public float getLaunchDistance() {
		foreach (Module module in modules) {
			if (module is CommandModule) {
				return ((CommandModule)module).getLaunchDistance();
			}
		}
		return 1000;
	}
	
	/// <summary>
	/// Matching ignores case through ToLower, the first match wins, and an unknown name returns
	/// null.
	/// </summary>
	public Loadout getLoadout(string name) {
		foreach (Loadout loadout in loadouts) {
			if (loadout.getName().ToLower() == name.ToLower()) {
				return loadout;
			}
		}
		return null;
	}
	
	/// <summary>
	/// The using declaration closes the file when the method returns; the root must be a JSON
	/// object, or the cast throws.
	/// </summary>
	public static JObject jsonFromFile(string jsonPath) {
		using StreamReader sr = File.OpenText(jsonPath);
		JsonTextReader textReader = new JsonTextReader(sr);
		return (JObject)JToken.ReadFrom(textReader);
	}
	
	/// <summary>
	/// The result keeps the order of filenames, one class per file.
	/// </summary>
	public static Class[] loadClasses(string[] filenames, ClassType type) {
		Class[] classes = new Class[filenames.Length];
		for (int i = 0; i < filenames.Length; i++) {
			classes[i] = new Class(jsonFromFile(filenames[i]), type);
		}
		return classes;
	}
}
