/*
 * Holds the fixed statistics of one close-in weapon template, read from a JSON object and paired
 * with a sprite found by the template's unique name. loadModules builds one template per file, and
 * getData gives each unit a CIWSModuleData. That data object owns the changing ammo count and
 * reads the rates, range and hit chance back from this shared template.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

public class CIWSModule : Module {
	
	private int ammo;
	private float range; //Meters
	private int roundPerSec;
	private float damagePerRound; //Percentage
	private float roundSpeed; //Meters per second
	/// <summary>
	/// Compared directly with Random.value in CIWSModuleData.fire, so it acts as a 0 to 1 chance
	/// per round: 0.25 hits about one round in four.
	/// </summary>
	private float hitProbability; //Percentage

	public CIWSModule(JObject json) : base(json) {
		ammo = (int)json["ammo"];
		range = (float)json["range"];
		roundPerSec = (int)json["roundPerSec"];
		damagePerRound = (float)json["damagePerRound"];
		roundSpeed = (float)json["roundSpeed"];
		hitProbability = (float)json["hitProbability"];
		// Resources.Load gives null when no sprite of that name exists, and the cast keeps it
		// null.
		sprite = Resources.Load("Sprites/Modules/CIWS/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}

	//------------------------------------------------- Getters --------------------------------------------------

	public int getMaxAmmo () {
		return ammo;
	}

	public float getRange () {
		return range;
	}

	public int getRoundPerSec () {
		return roundPerSec;
	}

	public float getDamagePerRound () {
		return damagePerRound;
	}

	public float getRoundSpeed () {
		return roundSpeed;
	}

	public float getHitProbability () {
		return hitProbability;
	}

	//----------------------------------------------- Static ------------------------------------------------------

	public static CIWSModule[] loadModules (string[] filenames) {
		CIWSModule[] templates = new CIWSModule[filenames.Length];
		for (int i = 0 ; i < filenames.Length ; i++) {
			templates[i] = new CIWSModule(jsonFromFile(filenames[i]));
		}
		return templates;
	}

	//------------------------------------------- Module properties -----------------------------------------------

	public override void updateClasses () {
		return;
	}

	public override ModuleData getData (int parent) {
		return new CIWSModuleData(parent, this);
	}
}
