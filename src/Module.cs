/*
 * Base for module templates read from JSON. The constructor takes the shared fields, subclasses
 * add their own fields and sprite, and getData creates the per-instance state tied to a parent ID.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public abstract class Module {

	private string name;
	private string uniqueName;
	private float health;
	private float resistance;
	protected Sprite sprite;

	public abstract void updateClasses ();

	public abstract ModuleData getData (int parent);

	protected Module (JObject json) {
		this.name = (string)json ["name"];
		this.uniqueName = (string)json ["uniqueName"];
		// hitPoints becomes the starting health of every ModuleData, and the casts throw if a key
		// is missing.
		this.health = (float)json ["hitPoints"];
		this.resistance = (float)json ["resistance"];
	}

	public static JObject jsonFromFile (string jsonPath) {
		using StreamReader reader = File.OpenText (jsonPath);
		return (JObject)JToken.ReadFrom (new JsonTextReader (reader));
	}

	public string getName () {
		return name;
	}

	public string getUniqueName () {
		return uniqueName;
	}

	public float getHealth () {
		return health;
	}

	public float getResistance () {
		return resistance;
	}

	public Sprite getSprite () {
		return sprite;
	}

	public virtual bool canBeDisabled () {
		return true;
	}

}
