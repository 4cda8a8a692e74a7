/*
 * Terrain record holding an altitude, a color string and a Unity material, set once by the
 * constructor and then only read through getters.
 */
using UnityEngine;

public class DTerrain
{
    private int altitude;
    private Material material;
    private string color;
    public DTerrain(int altitude, string color, Material material)
    {
        this.altitude = altitude;
        this.color = color;
        this.material = material;
    }

    public int getAltitude() => altitude;

    public string getColor() => color;

    public Material getMaterial() => material;
}
