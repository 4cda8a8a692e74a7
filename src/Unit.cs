/*
 * Serves as the base for deployed and stored units. It holds the id, the class and the UnitModules
 * object that carries the unit's state, and forwards most calls to those modules. The three
 * constructors cover a new unit with a fresh id, a conversion from another unit that keeps its id,
 * and a unit rebuilt from network data by the class's unique name.
 */
using System;
using System.Collections.Generic;

public abstract class Unit
{
    protected int id;

    protected Class unitClass;

    protected UnitModules modules;

    public Unit(Class unitClass)
    {
        this.unitClass = unitClass;
        id = Util.freshId();
        modules = new UnitModules(getID(), unitClass, true);
    }

    // Copy constructor used when deploying
    public Unit(Unit oldUnit)
    {
        unitClass = oldUnit.getClass();
        id = oldUnit.getID();
        // The modules object is shared, not copied, so a deployed unit and the stored unit it came
        // from point to the same module state.
        modules = oldUnit.modules;
    }

    // Loading from network
    public Unit(int id, string className)
    {
        unitClass = GameController.classFromUniqueName(className);
        this.id = id;
        modules = new UnitModules(getID(), unitClass, false);
    }

    // GETTERS / SETTERS / MISC

    public int getID()
    {
        return id;
    }

    public Class getClass()
    {
        return unitClass;
    }

    public Country getOwner()
    {
        // The owner is the class's country, so every unit of one class has the same owner.
        return unitClass.getCountry();
    }

    public List<Tuple<Module, ModuleData>> getModules()
    {
        return modules.getModules();
    }

    public void addReadyToLaunch(StoredUnit stored)
    {
        modules.addReadyToLaunch(stored);
    }

    public void addToStorage(StoredUnit stored)
    {
        modules.addToStorage(stored);
    }

    public void store(StoredUnit stored)
    {
        modules.store(stored);
    }

    public void updateModulesTime(float delta)
    {
        modules.updateModulesTime(delta);
    }

    public void updateModulesState()
    {
        modules.updateModulesState();
    }

    public void setNewStore(int storedUnitID, int newStoreID)
    {
        modules.setNewStore(storedUnitID, newStoreID);
    }

    public bool hasFuelLeft(FuelType type)
    {
        // Any positive amount of that fuel type counts.
        return modules.getFuelAmount(type) > 0;
    }

    public bool hasRadarOn()
    {
        return modules.hasRadarOn();
    }

    public float getMinSpeed()
    {
        return modules.getMinSpeed();
    }

    public float getMaxSpeed()
    {
        return modules.getMaxSpeed();
    }

    public float getMinAltitude()
    {
        return modules.getMinAltitude();
    }

    public float getMaxAltitude()
    {
        return modules.getMaxAltitude();
    }

    public void addModuleData(ModuleData data)
    {
        modules.addModuleData(data);
    }
}
