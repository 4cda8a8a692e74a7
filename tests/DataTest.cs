using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DataTest {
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
		Game.start("server");
		GameObject templates = new GameObject("ModulesUI");
		new GameObject("ArleighMk-41", typeof(RectTransform), typeof(Image)).transform.parent = templates.transform;
		GameObject panel = new GameObject("Tab", typeof(RectTransform));
		panel.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 300);
		ModuleGrid.modulesUI = templates;
		ModuleGrid.modulesPanels = new GameObject[] { panel };
		DeployedUnit ship = Game.unit("Arleigh Burke");

		ModuleGrid.constructModules(ship.getClass());
		RectTransform widget = panel.transform.FindChild("ArleighMk-41").GetComponent<RectTransform>();
		Assert.Equal(new Vector3(80, 90, 0), widget.localPosition);
		Assert.Equal(160, widget.sizeDelta.x);
		Assert.Equal(60, widget.sizeDelta.y);

		ship.addDamage(6 * 50);
		ModuleGrid.updateModules(ship);
		Color color = widget.GetComponent<Image>().color;
		Assert.Equal(new float[] { 0.5f, 0.5f, 0, 0.5f }, new float[] { color.r, color.g, color.b, color.a });
	}
}
