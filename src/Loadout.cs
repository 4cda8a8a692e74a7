/*
 * Names a set of ammunition counts per class, the template that launch copies into a LoadoutData
 * for each unit.
 */
using System.Collections.Generic;

public class Loadout
{
    private string name;

    private Dictionary<Class, int> ammo;

    public Loadout(string name)
    {
        this.name = name;
        ammo = new Dictionary<Class, int>();
    }

    // Getter and modifiers for the ammo

    public void addAmmo(Class ammoClass, int count)
    {
        // Overwrites any earlier count for the class rather than adding to it.
        ammo[ammoClass] = count;
    }

    public string getName()
    {
        return name;
    }

    public Dictionary<Class, int> getAmmo()
    {
        return ammo;
    }
}
