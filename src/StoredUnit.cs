/// <summary>
/// Represents a unit held inside another unit's module rather than on the map, and registers itself
/// with GameController whichever way it is built. changeStore moves it between modules: it leaves
/// its old store first, then joins a launcher's ready list or a storage module's stored list
/// depending on the module's type, and setting the same store again does nothing. deploy needs a
/// store: it places a DeployedUnit at the position of the unit whose id is the store's parent,
/// keeping the same id and modules, then registers the deployed unit and unregisters this one.
/// </summary>
public class StoredUnit : Unit
{
    private ModuleData store;

    private bool beingLoaded;

    public StoredUnit(Class unitClass) : base(unitClass)
    {
        beingLoaded = false;
        GameController.addStoredUnit(this);
    }

    public StoredUnit(DeployedUnit deployed) : base(deployed)
    {
        beingLoaded = false;
        GameController.addStoredUnit(this);
    }

    public StoredUnit(int id, string className) : base(id, className)
    {
        beingLoaded = false;
        GameController.addStoredUnit(this);
    }

    // GETTERS / SETTERS

    public void changeStore(ModuleData store)
    {
        if (this.store == store) {
            return;
        }

        removeFromStore();

        this.store = store;

        if(store is LauncherModuleData) {
            ((LauncherModuleData)store).addReadyToLaunch(this);
        } else if(store is StorageModuleData) {
            ((StorageModuleData)store).addToStored(this);
        }
    }

    public void removeFromStore()
    {
        if(store == null) {
            return;
        }

        if (store is LauncherModuleData) {
            ((LauncherModuleData)store).removeFromReady(this);
        } else if (store is StorageModuleData) {
            ((StorageModuleData)store).removeFromStored(this);
        }

        store = null;
    }

    public ModuleData getStore()
    {
        return store;
    }

    public bool isBeingLoaded()
    {
        return beingLoaded;
    }

    public void setBeingLoaded(bool val)
    {
        beingLoaded = val;
    }

    public DeployedUnit deploy()
    {
        // Using the position of the store unit instead of the old position
        Vertex position = GameController.fromID(store.getParent()).getPosition();
        DeployedUnit deployed = new DeployedUnit(this, position);
        GameController.addDeployedUnit(deployed);
        GameController.removeStoredUnit(this);
        return deployed;
    }
}
