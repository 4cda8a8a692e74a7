/*
 * Describes a fuel tank template: its fuel type, its capacity in liters and its sprite, loaded one
 * per JSON file. Each FuelTankModuleData made by getData starts full at this capacity and tracks
 * its own level, leaving the template unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

public class FuelTankModule : Module {

	private FuelType fuelType;
	private float fuelQuantity; //Liters

	public FuelTankModule(JObject json) : base(json) {
		// Shifts the 1-based file value to the 0-based FuelType enum, the same way EngineModule
		// reads its fuel type, so a tank and an engine from the same file value share a type.
		fuelType = (FuelType)((int)json["fuelType"] - 1);
		fuelQuantity = (float)json["fuelQuantity"];
		sprite = Resources.Load("Sprites/Modules/FuelTanks/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}

	//----------------------------------------------- Getters -------------------------------------------------------

	public float getFuelQuantity () {
		return fuelQuantity;
	}

	public FuelType getFuelType () {
		return fuelType;
	}

	//----------------------------------------------- Static --------------------------------------------------------

	public static FuelTankModule[] loadModules (string[] filenames) {
		FuelTankModule[] templates = new FuelTankModule[filenames.Length];
		for (int i = 0 ; i < filenames.Length ; i++) {
			templates[i] = new FuelTankModule(jsonFromFile(filenames[i]));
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
		return new FuelTankModuleData(parent, this);
	}
}
