/*
 * Holds an engine template's speed limits, acceleration, turning rate, altitudes and fuel use,
 * read from one JSON object per file by loadModules. The maximum speed, acceleration, angular
 * speed, fuel type and consumption keys are required. The minimum speed, the cruise, minimum and
 * maximum altitudes and the vertical angle range are optional and fall back to zero. getData
 * creates a stateless EngineModuleData for each unit, and the getters return the stored values
 * unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

public class EngineModule : Module {

	private float minSpeed; //Meters per second
	private float maxSpeed;
	private float acceleration; //Meters per second square
	private float angularSpeed; //Degrees per second
	private float verticalAngleRange;
	private float cruiseAltitude; //Meters
	private float minAltitude;
	private float maxAltitude;
	private FuelType fuelType;
	private float fuelConsumption; //Liters per second

	public EngineModule(JObject json) : base(json) {
		// These three keys are read with no presence check, so every engine file has to define
		// them.
		maxSpeed = (float)json["maxSpeed"];
		acceleration = (float)json["acceleration"];
		angularSpeed = (float)json["angularSpeed"];
		JToken node;
		// TryGetValue only tests presence; node is not used, and the value is read again by key. A
		// missing key leaves the field at 0, so an engine file with no altitude keys reports 0 for
		// all three altitudes.
		if (json.TryGetValue("minSpeed", out node)) {
			minSpeed = (float)json["minSpeed"];
		} else {
			minSpeed = 0;
		}
		if (json.TryGetValue("cruiseAltitude", out node)) {
			cruiseAltitude = (float)json["cruiseAltitude"];
		} else {
			cruiseAltitude = 0;
		}
		if (json.TryGetValue("minAltitude", out node)) {
			minAltitude = (float)json["minAltitude"];
		} else {
			minAltitude = 0;
		}
		if (json.TryGetValue("maxAltitude", out node)) {
			maxAltitude = (float)json["maxAltitude"];
		} else {
			maxAltitude = 0;
		}
		if (json.TryGetValue("verticalAngleRange", out node)) {
			verticalAngleRange = (float)json["verticalAngleRange"];
		} else {
			verticalAngleRange = 0;
		}
		// File values are 1-based, so subtracting one maps 1 to the first FuelType member.
		fuelType = (FuelType)((int)json["fuelType"]-1);
		fuelConsumption = (float)json["fuelConsumption"];
		sprite = Resources.Load("Sprites/Modules/Engines/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}

	//----------------------------------------------- Static ------------------------------------------------------

	public static EngineModule[] loadModules (string[] filenames) {
		EngineModule[] templates = new EngineModule[filenames.Length];
		for (int i = 0 ; i < filenames.Length ; i++) {
			templates[i] = new EngineModule(jsonFromFile(filenames[i]));
		}
		return templates;
	}

	//-------------------------------------------------- Getters ---------------------------------------------------

	public float getMaxSpeed () {
		return maxSpeed;
	}

	public float getMinSpeed () {
		return minSpeed;
	}

	public float getAcceleration () {
		return acceleration;
	}

	public float getAngularSpeed () {
		return angularSpeed;
	}

	public float getVerticalAngleRange () {
		return verticalAngleRange;
	}

	public float getCruiseAltitude () {
		return cruiseAltitude;
	}

	public float getMinAltitude () {
		return minAltitude;
	}

	public float getMaxAltitude () {
		return maxAltitude;
	}

	public FuelType getFuelType () {
		return fuelType;
	}

	public float getFuelConsumption () {
		return fuelConsumption;
	}

	//------------------------------------------- Module properties ------------------------------------------------

	public override void updateClasses () {
		return;
	}

	public override ModuleData getData (int parent) {
		return new EngineModuleData(parent, this);
	}
}
