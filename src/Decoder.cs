/*
 * Turns a typed order for one deployed unit into an action and a reply line. decode lowercases,
 * trims and splits the text on spaces, then dispatches on the first word to a fire, launch, land,
 * set speed or set altitude handler. Each handler checks its arguments and the game state in a
 * fixed order and returns the message of the first check that fails. Only after every check passes
 * does it call the unit or Requests to act. An unrecognized first word returns the order text
 * unchanged.
 */
using UnityEngine;
using System;
using System.Globalization;

public abstract class Decoder
{
    protected Decoder()
    {
    }

    public static string decode(DeployedUnit unit, String order)
    {
        char[] separators = { ' ' };
        // Splitting on a single space keeps empty entries, so doubled spaces leave empty words
        // that later lookups will not match; for example "Fire 2 Harpoon" becomes fire, 2,
        // harpoon.
        String[] array = order.ToLower().Trim().Split(separators);
        if (array[0] == "fire")
        {
            return decodeFire(unit, array);
        }
        else if (array[0] == "launch")
        {
            return decodeLaunch(unit, array);
        }
        else if (array[0] == "land")
        {
            return decodeLand(unit, array);
        }
        else if (array[0] == "set")
        {
            // A bare "set" and an unknown property give the same reply.
            if (array.Length == 1)
            {
                return "Unknown set command";
            }
            else if (array[1] == "speed")
            {
                return decodeSetSpeed(unit, array);
            }
            else if (array[1] == "altitude")
            {
                return decodeSetAltitude(unit, array);
            }
            else
            {
                return "Unknown set command";
            }
        }
        // The echoed reply keeps the caller's original casing, because only the local copy was
        // lowercased.
        return order;
    }

    private static String decodeFire(DeployedUnit unit, String[] array)
    {
        if (array.Length == 1)
        {
            return "Fire what Sir ?";
        }
        String name = array[1];
        String loadoutName = "";
        int quantity = 1;
        // A leading number is the quantity and moves the missile name to the third word, so "fire
        // 3 x" gives 3 of x. TryParse leaves 0 on failure, which is why the else branch sets it
        // back to 1.
        if (Int32.TryParse(name, out quantity))
        {
            if (array.Length < 3)
            {
                return "Can you specify what we have to fire Admiral ?";
            }
            loadoutName = array[2];
        }
        else
        {
            quantity = 1;
            loadoutName = array[1];
        }

        // Lookup is by lowercase name, matching the lowercased order; the target, hit type and
        // stock checks only run once a class is found.
        Class c = GameController.classFromUniqueNameLower(loadoutName);
        if (c == null)
        {
            return "The name of the missile could not be found";
        }
        else if (unit.getTarget() == null)
        {
            return "Fire on what Sir ????";
        }
        else if (!c.canHit(unit.getTarget().getClass().getClassType()))
        {
            return "This type of missile cannot hit this target Sir !";
        }
        else if (unit.canFire(c, quantity))
        {
            unit.fire(c, quantity, unit.getTarget());
            return "The " + quantity + " " + c.getName() + " will be fired ASAP !";
        }
        else
        {
            return "We don't have enough missiles Sir !";
        }
    }

    private static String decodeLaunch(DeployedUnit unit, String[] array)
    {
        if (array.Length == 1)
        {
            return "Launch what Sir ?";
        }
        String name = array[1];
        String loadoutName = "";
        int quantity = 1;
        int next = 0;
        if (Int32.TryParse(name, out quantity))
        {
            if (array.Length < 3)
            {
                return "Can you specify what we have to launch Admiral ?";
            }
            loadoutName = array[2];
            next = 3;
        }
        else
        {
            quantity = 1;
            loadoutName = array[1];
            next = 2;
        }
        String keyLoadoutName = "";
        // An optional "with <loadout>" must directly follow the name and needs a word after it.
        // "launch 2 f with strike" gives next 3 and loadout "strike", while a trailing "with"
        // alone is ignored.
        if (next < array.Length - 1 && array[next] == "with")
        {
            keyLoadoutName = array[next + 1];
        }
        // Deployment is checked against the terrain under the launching unit's position, converted
        // from meters to game coordinates.
        Class c = GameController.classFromUniqueNameLower(loadoutName);
        if (c == null)
        {
            return "The name of the unit could not be found";
        }
        else if (!c.getPathConstraints().canGoThrough(GameController.getTerrainAt(Converter.metersToGameCoo(unit.getPosition()))))
        {
            return "This unit cannot be deployed here";
        }
        else
        {
            // No "with" clause leaves the loadout null for canLaunch and launch.
            Loadout loadout = null;
            if (keyLoadoutName != "")
            {
                loadout = c.getLoadout(keyLoadoutName);
                if (loadout == null)
                {
                    return "The loadout name cannot be found";
                }
            }
            if (unit.canLaunch(c, quantity, loadout))
            {
                unit.launch(c, quantity, loadout);
                return "The " + quantity + " " + c.getName() + " will be lauched ASAP !";
            }
            else
            {
                return "We don't have enough units of this kind, Sir !";
            }
        }

    }

    private static String decodeLand(DeployedUnit unit, String[] array)
    {
        // Only helicopters may land, and only on a selected target whose country gets Player from
        // getRelation, which means the same Country instance.
        if (unit.getClass().getClassType() != ClassType.Helicopter)
        {
            return "Are you joking ?";
        }
        else if (unit.getTarget() == null)
        {
            return "Land on what Sir ????";
        }
        else if (unit.getTarget().getClass().getCountry().getRelation(unit.getClass().getCountry()) != Relation.Player)
        {
            return "We can only land on our units Sir";
        }
        else if (unit.getTarget().canBeLandedOn(unit))
        {
            unit.landOn(unit.getTarget());
            return "We will land ASAP Sir !";
        }
        return "We cannot land on that, Sir !";
    }

    private static String decodeSetSpeed(DeployedUnit unit, String[] array)
    {
        // Exactly three words are required: set, speed and the value.
        if (array.Length != 3)
        {
            return "Invalid set speed command";
        }
        // Text that is not a number, in the invariant culture, is an invalid speed. Both bounds are
        // inclusive.
        float s;
        if (float.TryParse(array[2], NumberStyles.Float, CultureInfo.InvariantCulture, out s) && s >= unit.getMinSpeed() && s <= unit.getMaxSpeed())
        {
            Requests.setTargetSpeed(unit, s);
            return "New speed set !";
        }
        return "The new speed is invalid";
    }

    private static String decodeSetAltitude(DeployedUnit unit, String[] array)
    {
        if (array.Length != 3)
        {
            return "Invalid set altitude command";
        }
        float s;
        // Parsing matches the speed command: "120.5" parses, while "120,5" fails under the
        // invariant culture, and both altitude bounds are inclusive.
        if (float.TryParse(array[2], NumberStyles.Float, CultureInfo.InvariantCulture, out s) && s >= unit.getMinAltitude() && s <= unit.getMaxAltitude())
        {
            Requests.setAltitude(unit, s);
            return "New altitude set !";
        }
        return "The new altitude is invalid";
    }
}
