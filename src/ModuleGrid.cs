/*
 * Builds and refreshes the module widgets for a selected unit. The static modulesUI holder of
 * widget templates and the modulesPanels array, one panel per tab, must be assigned before either
 * method runs. constructModules clones each template named in the class's placements into its tab
 * panel, converting grid units to panel size. updateModules then finds widgets by object name and
 * recolours the ones it knows.
 */
using UnityEngine;

public abstract class ModuleGrid {
	
	public static GameObject modulesUI;
	public static GameObject[] modulesPanels;
	
	public static void constructModules(Class unitClass) {
	
		// The first panel's size is used for every tab, so all panels are expected to share its
		// size.
		float width = modulesPanels[0].GetComponent<RectTransform>().rect.width;
		float height = modulesPanels[0].GetComponent<RectTransform>().rect.height;
	
		foreach (ModuleUI placement in unitClass.getModulesUI()) {
			GameObject moduleUI = GameObject.Instantiate(modulesUI.transform.FindChild(placement.getName()).gameObject, modulesPanels[placement.getTab()].transform);
			RectTransform rectTransform = moduleUI.GetComponent<RectTransform>();
			// Grid units scale linearly: with a 400-wide panel and a grid 10 units wide, x = 3
			// sits at 120.
			rectTransform.localPosition = new Vector3(placement.getX() * width / Constants.MODULE_GRID_WIDTH, placement.getY() * height / Constants.MODULE_GRID_HEIGHT, 0);
			rectTransform.sizeDelta = new Vector2(placement.getWidth() * width / Constants.MODULE_GRID_WIDTH, placement.getHeight() * height / Constants.MODULE_GRID_HEIGHT);
			// Renaming drops the "(Clone)" suffix Instantiate adds, so the name switch in
			// updateModules can match the widget.
			moduleUI.name = placement.getName();
		}
	}
	
	public static void updateModules(DeployedUnit selectedUnit) {
		foreach (GameObject panel in modulesPanels) {
			foreach(Transform child in panel.transform) {
				string moduleName = child.gameObject.name;
				// Only this module name has an updater; any other widget keeps its colour.
				switch (moduleName){
					case "ArleighMk-41":
						updateModuleArleighMk_41(selectedUnit, child.gameObject);
						break;
				}
			}
		}
	}
	
	private static void updateModuleArleighMk_41(DeployedUnit selectedUnit, GameObject moduleUIElement) {
		// Coloured from the health left, as the module panels are.
		foreach (Tuple<Module, ModuleData> pair in selectedUnit.getModules()) {
			if (pair._1.getUniqueName() == "ArleighMk-41") {
				// Passes current over maximum health, so 30 left of 60 gives 0.5; if several
				// modules match, the last one sets the colour.
				Color color = Util.getColorFromValue(pair._2.getHealth() / pair._1.getHealth());
				color.a = 0.5f;
				moduleUIElement.GetComponent<UnityEngine.UI.Image>().color = color;
			}
		}
	}
}
