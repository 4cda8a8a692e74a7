/*
 * Drives a server game through the shared Game helper and checks what the units' modules and the
 * order decoder make of firing, launching, landing, speed and altitude limits, radar visibility
 * and hull destruction. Each test first asks Game.isolate whether to stop there, then starts a
 * server game and looks units up by name. Orders go through Decoder.decode, whose reply text is
 * compared word for word. The game then runs through Game.runUntil until a condition holds or the
 * given limit is reached.
 */
using System.Collections.Generic;
using System.Globalization;
using Xunit;

public class UnitModulesTest {
	/// <summary>
	/// Returns the first module data of type T among the unit's modules, or null when it has none,
	/// so a lambda that calls a method on the result throws for a unit without such a module.
	/// </summary>
	private static T data<T>(Unit unit) where T : ModuleData {
		foreach (Tuple<Module, ModuleData> pair in unit.getModules()) {
			if (pair._2 is T) return (T)pair._2;
		}
		return null;
	}

	[Fact]
	public void twoFiredMissilesLeaveTheLauncherAndHitTheTarget() {
		if (Game.isolate(this)) return;
		Game.start("server");
		DeployedUnit ship = Game.unit("Arleigh Burke");
		DeployedUnit target = Game.unit("Luyang");
		Class harpoon = GameController.classFromUniqueName("Harpoon");
		target.setPosition(new Vertex(500000, -230000, 0));
		Requests.changeTarget(ship, target);
		Requests.changeGameSpeed(20);

		Assert.Equal("The 2 Harpoon will be fired ASAP !", Decoder.decode(ship, "fire 2 harpoon"));
		// After the order, the test waits for the launcher's ready count of harpoons to reach 8,
		// which it takes as the sign that both missiles have left.
		Assert.True(Game.runUntil(() => data<LauncherModuleData>(ship).getNumberReadyToLaunch(harpoon) == 8, 500));
		Assert.True(Game.runUntil(() => GameController.getDeployedUnits().Count == 3 && Game.unit("Harpoon") == null, 2000));
		foreach (Tuple<Module, ModuleData> pair in target.getModules()) {
			// Each module is expected to lose 2 * 600 / 7, about 171.43, clamped at zero: a module
			// at 300 should end at 128.57 and one at 100 at 0, checked to 2 decimals.
			Assert.Equal(System.Math.Max(0, pair._1.getHealth() - 2 * 600f / 7), pair._2.getHealth(), 2);
		}
	}

	[Fact]
	public void helicopterLaunchedWithLoadoutLandsBackOnItsShip() {
		if (Game.isolate(this)) return;
		Game.start("server");
		DeployedUnit ship = Game.unit("Luyang");
		Class harpoon = GameController.classFromUniqueName("Harpoon");
		Class chopperClass = GameController.classFromUniqueName("Chopper");
		Requests.changeGameSpeed(20);

		Assert.Equal("The 1 Chopper will be lauched ASAP !", Decoder.decode(ship, "launch chopper with harpoon"));
		Assert.True(Game.runUntil(() => Game.unit("Chopper") != null, 500));
		DeployedUnit chopper = Game.unit("Chopper");
		Assert.Equal(0, data<StorageModuleData>(ship).getNumberStored(harpoon));
		Assert.Equal(1, data<LauncherModuleData>(chopper).getNumberReadyToLaunch(harpoon));
		Vertex launchPoint = chopper.getPath().getEndWaypoints()[0].getVertex();
		// The launch point's z is dropped, so only its horizontal distance from the ship is
		// compared with 2000.
		Assert.Equal(2000, new Vertex(launchPoint.x(), launchPoint.y(), 0).distance(ship.getPosition()), 1);

		Requests.changeTarget(chopper, ship);
		Assert.Equal("We will land ASAP Sir !", Decoder.decode(chopper, "land"));
		Requests.changeTarget(chopper, ship);
		Assert.True(Game.runUntil(() => Game.unit("Chopper") == null, 2000));
		ModuleData hangar = GameController.storedFromID(chopper.getID()).getStore();
		Assert.Equal(ship.getID(), hangar.getParent());
		Assert.Equal(1, ((LauncherModuleData)hangar).getNumberReadyToLaunch(chopperClass));
	}

	[Fact]
	public void speedAndAltitudeAreSetOnlyWithinTheEngineBounds() {
		if (Game.isolate(this)) return;
		Game.start("server");
		DeployedUnit ship = Game.unit("Arleigh Burke");

		Assert.Equal("The new speed is invalid", Decoder.decode(ship, "set speed 21"));
		Assert.Equal("The new speed is invalid", Decoder.decode(ship, "set speed fast"));
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German culture writes decimals with a comma, so accepting "7.5" here shows the speed is
		// not parsed with the current culture; the finally block puts the culture back for later
		// tests.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			Assert.Equal("New speed set !", Decoder.decode(ship, "set speed 7.5"));
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
		Assert.Equal("New speed set !", Decoder.decode(ship, "set speed 20"));
		Assert.True(Game.runUntil(() => ship.getCurrentSpeed() == 20, 3000));
		Assert.Equal("The new altitude is invalid", Decoder.decode(ship, "set altitude 100"));
		Assert.Equal("The new altitude is invalid", Decoder.decode(ship, "set altitude high"));
		Assert.Equal("New altitude set !", Decoder.decode(ship, "set altitude 0"));
		Assert.Equal(0, ship.getPath().getNextWaypoint().getVertex().z());
	}

	[Fact]
	public void ordersThatCannotBeCarriedOutAreRefused() {
		if (Game.isolate(this)) return;
		Game.start("server");
		DeployedUnit ship = Game.unit("Arleigh Burke");

		Assert.Equal("Fire on what Sir ????", Decoder.decode(ship, "fire harpoon"));
		Requests.changeTarget(ship, Game.unit("Luyang"));
		Assert.Equal("We don't have enough missiles Sir !", Decoder.decode(ship, "fire 11 harpoon"));
		Assert.Equal("This type of missile cannot hit this target Sir !", Decoder.decode(ship, "fire 1 usantimissile"));
		Assert.Equal("We don't have enough units of this kind, Sir !", Decoder.decode(ship, "launch chopper"));
		Assert.Equal("We don't have enough units of this kind, Sir !", Decoder.decode(Game.unit("Luyang"), "launch 2 chopper"));
		Assert.Equal("The loadout name cannot be found", Decoder.decode(Game.unit("Luyang"), "launch chopper with torpedo"));
	}

	[Fact]
	public void unitOutOfRadarRangeIsInvisibleToTheOtherCountriesOnly() {
		if (Game.isolate(this)) return;
		Game.start("server");
		DeployedUnit far = Game.unit("JapanBoat");
		List<Country> countries = GameController.getCountries();

		far.setPosition(new Vertex(4000000, -500000, 0));
		// The condition is never true, so this call's result is ignored and it only lets the game
		// run up to its limit of 1.
		Game.runUntil(() => false, 1);
		// At x 4000000 country 0 loses the boat while country 2 still sees it; moving it back to
		// 2400000 makes it visible to country 0 again.
		Assert.Equal(Visibility.Invisible, far.getVisibility(countries[0]));
		Assert.Equal(Visibility.Visible, far.getVisibility(countries[2]));

		far.setPosition(new Vertex(2400000, -500000, 0));
		Game.runUntil(() => false, 1);
		Assert.Equal(Visibility.Visible, far.getVisibility(countries[0]));
	}

	[Fact]
	public void unitIsRemovedOnceItsHullIsDestroyed() {
		if (Game.isolate(this)) return;
		Game.start("server");
		DeployedUnit ship = Game.unit("JapanBoat");

		// 5 * 299 = 1495 damage still leaves the ship deployed; 10 more, 1505 in all, removes it.
		ship.addDamage(5 * 299);
		Game.runUntil(() => false, 2);
		Assert.Contains(ship, GameController.getDeployedUnits());
		ship.addDamage(5 * 2);
		Game.runUntil(() => false, 2);
		Assert.DoesNotContain(ship, GameController.getDeployedUnits());
		// No module data may remain whose parent is the removed ship's ID.
		foreach (ModuleData data in GameController.getModuleDatas()) Assert.NotEqual(ship.getID(), data.getParent());
	}
}
