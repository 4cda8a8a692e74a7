/*
 * Storage template that adds a loading time from JSON and loads its sprite by unique name. Its
 * data objects hold the stored units.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class StorageModule : Module {

	/**
	 * Represents the time that a unit has to wait to be loaded
	 **/
	private float loadingTime;

	public StorageModule (JObject json) : base (json) {
		this.loadingTime = (float)json ["loadingTime"];
		// The as cast leaves the sprite null if no matching resource is found.
		this.sprite = Resources.Load ("Sprites/Modules/Storage/" + getUniqueName (), typeof(Sprite)) as Sprite;
	}

	public float getLoadingTime () {
		return loadingTime;
	}

	public static StorageModule[] loadModules (string[] filenames) {
		StorageModule[] result = new StorageModule[filenames.Length];
		for (int i = 0; i < filenames.Length; i ++) {
			result[i] = new StorageModule (Module.jsonFromFile(filenames[i]));
		}
		return result;
	}

	public override void updateClasses () {

	}

	public override ModuleData getData (int parent) {
		return new StorageModuleData (parent, this);
	}

}
