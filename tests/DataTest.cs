/*
 * Starts a server game and checks the data it loads: the three deployed fleets, what each ship
 * carries, the count of stored units, and the module grid widget that a selection shows, whose
 * colour follows the damage.
 */
using UnityEngine;
using Xunit;

public class DataTest {
	/// <summary>
	/// Adds the launcher count to 1000 times the storage count, so one number tells both: for
	/// Luyang's AntiMissile, 1006 means 1 stored and 6 ready to launch, and 1000 for Harpoon means
	/// 1 stored and none ready.
	/// </summary>
	private static int held(Unit unit, string className) {
		Class unitClass = GameController.classFromUniqueName(className);
		int count = 0;
		foreach (Tuple<Module, ModuleData> pair in unit.getModules()) {
			if (pair._2 is LauncherModuleData) count += ((LauncherModuleData)pair._2).getNumberReadyToLaunch(unitClass);
			if (pair._2 is StorageModuleData) count += 1000 * ((StorageModuleData)pair._2).getNumberStored(unitClass);
		}
		return count;
	}

	[Fact]
	public void serverPlacesTheThreeFleetsWithTheirMissiles() {
		if (Game.isolate(this)) return;
		Game.start("server");

		Assert.Equal(3, GameController.getDeployedUnits().Count);
		Assert.Equal(10, held(Game.unit("Arleigh Burke"), "Harpoon"));
		Assert.Equal(6, held(Game.unit("Arleigh Burke"), "USAntiMissile"));
		Assert.Equal(10, held(Game.unit("Luyang"), "CNHarpoon"));
		Assert.Equal(1006, held(Game.unit("Luyang"), "AntiMissile"));
		Assert.Equal(1, held(Game.unit("Luyang"), "Chopper"));
		Assert.Equal(1, held(Game.unit("Luyang"), "Boat"));
		Assert.Equal(1000, held(Game.unit("Luyang"), "Harpoon"));
		Assert.Equal(10, held(Game.unit("JapanBoat"), "JHarpoon"));
		Assert.Equal(6, held(Game.unit("JapanBoat"), "JAntiMissile"));
		Assert.Equal(52, GameController.getStoredUnits().Count);
	}

	[Fact]
	public void moduleWidgetIsPlacedOnTheGridAndColouredByHealth() {
		if (Game.isolate(this)) return;
		Player player = Game.start("server");
		player.execute("select 490000 -190000 510000 -210000");
		Assert.Contains("grid ArleighMk-41 at (80, 90) size (160, 60) colour (0.00, 1.00, 0.00, 0.50)", player.show());

		// Damage of 6 * 50 moves the colour from (0, 1, 0) to (0.5, 0.5, 0), and the wait lets
		// frames run so the widget is drawn again.
		Game.unit("Arleigh Burke").addDamage(6 * 50);
		player.execute("wait 1");
		Assert.Contains("grid ArleighMk-41 at (80, 90) size (160, 60) colour (0.50, 0.50, 0.00, 0.50)", player.show());

		// A box around another point selects nothing with this module, so no grid line is shown.
		player.execute("select 490000 -790000 510000 -810000");
		Assert.DoesNotContain("grid ", player.show());
	}
}
