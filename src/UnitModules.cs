using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The modules of one unit, each with its data, and everything the unit does through them. Only the
/// working modules (isOperationnal) act; an engine works only while it has fuel.
/// </summary>
public class UnitModules {
	private int unitID;
	private List<Tuple<Module, ModuleData>> modules;

	/// <summary>
	/// Without createData the data come later from the network, through addModuleData.
	/// </summary>
	public UnitModules(int unitID, Class unitClass, bool createData) {
		this.unitID = unitID;
		modules = new List<Tuple<Module, ModuleData>>();
		foreach (Module module in unitClass.getModules()) {
			modules.Add(new Tuple<Module, ModuleData>(module, createData ? module.getData(unitID) : null));
		}
	}

	public void addModuleData(ModuleData data) {
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._2 == null && pair._1 == data.getTemplate()) {
				pair._2 = data;
				return;
			}
		}
	}

	public List<Tuple<Module, ModuleData>> getModules() {
		return modules;
	}

	private List<Tuple<Module, ModuleData>> working<T>() where T : ModuleData {
		List<Tuple<Module, ModuleData>> result = new List<Tuple<Module, ModuleData>>();
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._2 is T && pair._2.isOperationnal()) {
				result.Add(pair);
			}
		}
		return result;
	}

	// SPEEDS AND FLIGHT

	private List<EngineModule> workingEngines() {
		List<EngineModule> engines = new List<EngineModule>();
		foreach (Tuple<Module, ModuleData> pair in working<EngineModuleData>()) {
			EngineModule engine = (EngineModule)pair._1;
			if (getFuelAmount(engine.getFuelType()) > 0) {
				engines.Add(engine);
			}
		}
		return engines;
	}

	/// <summary>
	/// The largest value among the working engines, 0 without one.
	/// </summary>
	private float fromEngines(System.Func<EngineModule, float> value) {
		float result = 0;
		foreach (EngineModule engine in workingEngines()) {
			result = Mathf.Max(result, value(engine));
		}
		return result;
	}

	public float getMinSpeed() {
		return fromEngines(engine => engine.getMinSpeed());
	}

	public float getMaxSpeed() {
		return fromEngines(engine => engine.getMaxSpeed());
	}

	public float getMinAltitude() {
		return fromEngines(engine => engine.getMinAltitude());
	}

	public float getMaxAltitude() {
		return fromEngines(engine => engine.getMaxAltitude());
	}

	public float getCruiseAltitude() {
		return fromEngines(engine => engine.getCruiseAltitude());
	}

	public float getAcceleration() {
		return fromEngines(engine => engine.getAcceleration());
	}

	/// <summary>
	/// Engines brake as hard as they accelerate.
	/// </summary>
	public float getDeceleration() {
		return getAcceleration();
	}

	public float getAngularSpeed() {
		return fromEngines(engine => engine.getAngularSpeed());
	}

	public float getVerticalAngleRange() {
		return fromEngines(engine => engine.getVerticalAngleRange());
	}

	/// <summary>
	/// Each working engine burns its consumption for delta seconds from the tanks of its fuel.
	/// </summary>
	public void consumeFuel(float delta) {
		foreach (EngineModule engine in workingEngines()) {
			float needed = engine.getFuelConsumption() * delta;
			foreach (FuelTankModuleData tank in fuelTanks(engine.getFuelType())) {
				float taken = Mathf.Min(needed, tank.getFuelLeft());
				tank.setFuelLeft(tank.getFuelLeft() - taken);
				needed -= taken;
			}
		}
	}

	public float getFuelAmount(FuelType type) {
		float result = 0;
		foreach (FuelTankModuleData tank in fuelTanks(type)) {
			result += tank.getFuelLeft();
		}
		return result;
	}

	private List<FuelTankModuleData> fuelTanks(FuelType type) {
		List<FuelTankModuleData> tanks = new List<FuelTankModuleData>();
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._2 is FuelTankModuleData && !pair._2.isDestroyed() && ((FuelTankModule)pair._1).getFuelType() == type) {
				tanks.Add((FuelTankModuleData)pair._2);
			}
		}
		return tanks;
	}

	// MISSILES AND AIRCRAFT

	public MissileTechnique getMissileTechnique() {
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._1 is GuidanceModule) return ((GuidanceModule)pair._1).getMissileTechnique();
		}
		return default(MissileTechnique);
	}

	public float getFailProbability(float delta) {
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._1 is GuidanceModule) return ((GuidanceModule)pair._1).getFailProbability(delta);
		}
		return 0;
	}

	public float getDamage() {
		float result = 0;
		foreach (Tuple<Module, ModuleData> pair in working<WarheadModuleData>()) {
			result += ((WarheadModule)pair._1).getDamage();
		}
		return result;
	}

	public List<Tuple<float, float>> getLandingPattern() {
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._1 is CommandModule) return ((CommandModule)pair._1).getLandingPattern();
		}
		return new List<Tuple<float, float>>();
	}

	// STORES

	private LauncherModuleData launcherFor(Class unitClass) {
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._2 is LauncherModuleData && ((LauncherModule)pair._1).canLaunch(unitClass)) return (LauncherModuleData)pair._2;
		}
		return null;
	}

	private StorageModuleData storage() {
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._2 is StorageModuleData) return (StorageModuleData)pair._2;
		}
		return null;
	}

	public void addReadyToLaunch(StoredUnit stored) {
		Requests.setStore(stored, launcherFor(stored.getClass()));
	}

	public void addToStorage(StoredUnit stored) {
		Requests.setStore(stored, storage());
	}

	/// <summary>
	/// Into a launcher that can launch it, else into the storage.
	/// </summary>
	public void store(StoredUnit stored) {
		ModuleData newStore = launcherFor(stored.getClass());
		Requests.setStore(stored, newStore != null ? newStore : storage());
	}

	public void setNewStore(int storedUnitID, int newStoreID) {
		Requests.setStore(GameController.storedFromID(storedUnitID), GameController.moduleDataFromID(newStoreID));
	}

	public void deployUnit(int moduleDataID, int storedUnitID) {
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._2 != null && pair._2.getID() == moduleDataID) pair._2.deployUnit(storedUnitID);
		}
	}

	// WEAPONS AND LAUNCHES

	private int countStored(Class unitClass) {
		int result = 0;
		foreach (Tuple<Module, ModuleData> pair in working<StorageModuleData>()) {
			result += ((StorageModuleData)pair._2).getNumberStored(unitClass);
		}
		return result;
	}

	/// <summary>
	/// Enough units of the class held ready in the working launchers and storage, and with a loadout
	/// enough of its ammo in the storage for every one of them.
	/// </summary>
	public bool canLaunch(Class unitClass, int count, Loadout loadout) {
		int ready = countStored(unitClass);
		foreach (Tuple<Module, ModuleData> pair in working<LauncherModuleData>()) {
			ready += ((LauncherModuleData)pair._2).getNumberReadyToLaunch(unitClass);
		}
		if (ready < count) return false;
		if (loadout != null) {
			foreach (KeyValuePair<Class, int> ammo in loadout.getAmmo()) {
				if (countStored(ammo.Key) < ammo.Value * count) return false;
			}
		}
		return true;
	}

	public bool tryToFire(Class missileClass, DeployedUnit target) {
		foreach (Tuple<Module, ModuleData> pair in working<LauncherModuleData>()) {
			if (((LauncherModuleData)pair._2).tryToFire(missileClass, target)) return true;
		}
		return false;
	}

	/// <summary>
	/// A held unit of the class that is not being loaded, now marked as being loaded; null if none.
	/// </summary>
	public StoredUnit prepareLoading(Class unitClass) {
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._2 == null || !pair._2.isOperationnal()) continue;
			StoredUnit found = null;
			if (pair._2 is LauncherModuleData) found = ((LauncherModuleData)pair._2).prepareLoading(unitClass);
			if (pair._2 is StorageModuleData) found = ((StorageModuleData)pair._2).prepareLoading(unitClass);
			if (found != null) {
				found.setBeingLoaded(true);
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns how many units of ammo the storage loaded into the unit.
	/// </summary>
	public int loadInto(StoredUnit unit, Class ammo, int count) {
		int loaded = 0;
		foreach (Tuple<Module, ModuleData> pair in working<StorageModuleData>()) {
			if (loaded < count) loaded += ((StorageModuleData)pair._2).loadInto(unit, ammo, count - loaded);
		}
		return loaded;
	}

	public bool tryToLaunch(StoredUnit stored) {
		foreach (Tuple<Module, ModuleData> pair in working<LauncherModuleData>()) {
			if (((LauncherModuleData)pair._2).tryToLaunch(stored)) return true;
		}
		return false;
	}

	public bool canBeLandedOn(DeployedUnit unit) {
		foreach (Tuple<Module, ModuleData> pair in working<LauncherModuleData>()) {
			if (((LauncherModule)pair._1).canLaunch(unit.getClass())) return true;
		}
		return false;
	}

	// DAMAGE

	/// <summary>
	/// Spread evenly over the modules.
	/// </summary>
	public void addDamage(float amount) {
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._2 != null) pair._2.addDamage(amount / modules.Count);
		}
	}

	public bool isHullDead() {
		bool hasHull = false;
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._2 is HullModuleData) {
				hasHull = true;
				if (!pair._2.isDestroyed()) return false;
			}
		}
		return hasHull;
	}

	// DETECTION AND DEFENCE

	/// <summary>
	/// Shows to this unit's country every other unit that a working detection module can see.
	/// </summary>
	public void detectUnits() {
		DeployedUnit self = GameController.fromID(unitID);
		foreach (Tuple<Module, ModuleData> pair in working<DetectionModuleData>()) {
			DetectionModule detection = (DetectionModule)pair._1;
			foreach (DeployedUnit other in GameController.getDeployedUnits()) {
				if (other != self && detection.canDetect(other.getClass().getClassType()) && self.getPosition().distance(other.getPosition()) <= detection.getRange()) {
					other.setNewVisibility(self.getOwner(), Visibility.Visible);
				}
			}
		}
	}

	public bool hasRadarOn() {
		return working<DetectionModuleData>().Count > 0;
	}

	/// <summary>
	/// The CIWS fire at the enemy missiles in their range, and each enemy missile aimed at this unit
	/// gets one missile of the unit's auto-defence classes, once.
	/// </summary>
	public void autoDef(float delta) {
		DeployedUnit self = GameController.fromID(unitID);
		foreach (DeployedUnit other in GameController.getDeployedUnits()) {
			if (other.getClass().getClassType() != ClassType.Missile || other.getOwner().getRelation(self.getOwner()) != Relation.Ennemy) continue;
			float distance = self.getPosition().distance(other.getPosition());
			foreach (Tuple<Module, ModuleData> pair in working<CIWSModuleData>()) {
				if (distance <= ((CIWSModule)pair._1).getRange()) ((CIWSModuleData)pair._2).fire(other, delta, distance);
			}
			if (other.getTarget() == self && !self.hasAlreadyBeenTargeted(other)) {
				foreach (Class defence in self.getClass().getMissileAutoDef()) {
					if (self.canFire(defence, 1)) {
						self.fire(defence, 1, other);
						self.setTargeted(other);
						break;
					}
				}
			}
		}
	}

	public void updateModulesTime(float delta) {
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._2 != null) pair._2.updateTime(delta);
		}
	}

	public void updateModulesState() {
		foreach (Tuple<Module, ModuleData> pair in modules) {
			if (pair._2 != null) pair._2.updateState();
		}
	}
}
