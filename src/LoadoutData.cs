/*
 * Tracks the ammunition still to load into one unit being prepared, as a private copy of a
 * Loadout's counts, so loading never changes the Loadout itself.
 */
using System.Collections.Generic;

public class LoadoutData
{
    // Number of units left to be loaded for each class
    private Dictionary<Class, int> ammo;

    public LoadoutData(Loadout loadout)
    {
        if (loadout == null) {
            ammo = new Dictionary<Class, int>();
            return;
        }
        ammo = new Dictionary<Class, int>(loadout.getAmmo());
    }

    public Dictionary<Class, int> getAmmo()
    {
        // A copy, so callers can call removeAmmo while iterating over it.
        return new Dictionary<Class, int>(ammo);
    }

    public void removeAmmo(Class unitClass, int loaded)
    {
        ammo[unitClass] -= loaded;
    }

    public bool isEmpty()
    {
        // Counts of zero or below count as done; a null loadout gives an empty, finished one.
        foreach(KeyValuePair<Class, int> tuple in ammo) {
            if(tuple.Value > 0) {
                return false;
            }
        }
        return true;
    }
}
