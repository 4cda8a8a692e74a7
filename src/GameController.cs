/*
 * Runs a top-down naval strategy scene in Unity: at startup it builds the countries and terrain
 * types, parses an SVG outline into terrain polygons, loads module, class and sprite data, and on
 * the server places three starting units. Each frame Update handles camera, selection and command
 * input, advances the simulation, and redraws units, info panels and the scale grid. Requests
 * carries player actions and the `set`/`add`/`remove` methods apply incoming results. Everything
 * lives in static fields so that other classes and those handlers can reach it without a reference
 * to this component. Units created or destroyed during a frame are queued and only merged into or
 * removed from the live list at the end of Update, so none of the frame's loops see the list
 * change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;

/// <summary>
/// Scene-level component holding all game state in static fields. Start must run before any static
/// accessor is used, since most lists are created there.
/// </summary>
public class GameController : MonoBehaviour {
	/// <summary>
	/// Terrain polygons actually placed in the game, filled by genMap after slicing; it is not the
	/// raw list parseMap returns.
	/// </summary>
	private static List<MapPolygon> map = new List<MapPolygon>();
	private static List<Country> countries = new List<Country>();
	private static List<DTerrain> terrains = new List<DTerrain>();

	/// <summary>
	/// Shared terrain mesh data that genMap fills through each polygon's triangulate call.
	/// </summary>
	private static Set<TerrainVertex> terrainVertices = new Set<TerrainVertex>();
	private static Set<TerrainSegment> terrainSegments = new Set<TerrainSegment>();
	private static Set<TerrainTriangle> terrainTriangles = new Set<TerrainTriangle>();
	/// <summary>
	/// Map bounds in game coordinates. They start inverted so the first vertex parseMap reads sets
	/// both ends; isOutsideMap compares against them.
	/// </summary>
	public static float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;

	private static Vector3 cornerSelection;
	private static Vector3 minSelection, maxSelection;
	/// <summary>
	/// Product of every zoom ratio applied so far. Grid density, grid point size and the selection
	/// tolerance all scale with it.
	/// </summary>
	private static float currentScale = 1.0f;

	public static Material defaultMaterial;

	/// <summary>
	/// Each public nonStatic field is set in the inspector and copied into its static twin in
	/// Start, so static methods can reach the scene object.
	/// </summary>
	public Camera camera;
	public GameObject nonStaticDefaultUnit;
	public static GameObject defaultUnit;
	public GameObject nonStaticGridObject;
	public static GameObject gridObject;
	public GameObject nonStaticUnitInfoPanel;
	public static GameObject unitInfoPanel;
	public GameObject nonStaticSelectedUnitsContent;
	public static GameObject selectedUnitsContent;
	public GameObject nonStaticSelectedUnitToggle;
	public static GameObject selectedUnitToggle;
	public GameObject nonStaticInfoSelectedUnitContent;
	public static GameObject infoSelectedUnitContent;
	public GameObject nonStaticModulePanel;
	public static GameObject modulePanel;
	public GameObject nonStaticModulesContent;
	public static GameObject modulesContent;
	public GameObject nonStaticUnitCommandInput;
	public static GameObject unitCommandInput;
	public GameObject nonStaticSelectionRectangle;
	public static GameObject selectionRectangle;
	public GameObject nonStaticGameSpeedText;
	public static GameObject gameSpeedText;
	public GameObject nonStaticPauseText;
	public static GameObject pauseText;

	private static List<Module> modules;
	private static List<Class> classes;
	/// <summary>
	/// Outer index picks a sprite set: 0 is the stack set (the only one with a Multiple entry), 1
	/// navy, 2 planes. selections has no stack set, so it is offset by one.
	/// </summary>
	private static List<Dictionary<Relation, Sprite>> sprites;
	private static List<Dictionary<Relation, Sprite>> selections;
	private static Dictionary<Relation, Material> relationMaterials;
	
	/// <summary>
	/// Live units. New and destroyed units go into the two queues below and are merged in or
	/// removed at the end of Update.
	/// </summary>
	private static List<DeployedUnit> units;
	private static List<DeployedUnit> newUnits;
	private static List<DeployedUnit> destroyedUnits;

	private static List<StoredUnit> storedUnits;

	private static List<ModuleData> moduleDatas;

	private static List<Bullets> bulletsList;
	private static List<Bullets> destroyedBullets;

	private static float gameSpeed = 1.0f;
	private static bool pause = false;

	private static List<DeployedUnit> selectedUnits;
	private static DeployedUnit infoSelectedUnit;
	private static Country playerCountry;

	/// <summary>
	/// Mouse position in world space from the end of the previous Update, used as the reference for
	/// drag panning and zoom correction.
	/// </summary>
	private Vector3 oldMousePosition;

	/// <summary>
	/// Order matters here: terrains must exist before parseMap matches fill colors against them,
	/// countries before playerCountry is picked, and both modules and classes before updateClasses
	/// runs.
	/// </summary>
	void Start () {
		defaultMaterial = Resources.Load("Materials/Default", typeof(Material)) as Material;

		defaultUnit = nonStaticDefaultUnit;
		gridObject = nonStaticGridObject;
		unitInfoPanel = nonStaticUnitInfoPanel;
		selectedUnitsContent = nonStaticSelectedUnitsContent;
		selectedUnitToggle = nonStaticSelectedUnitToggle;
		infoSelectedUnitContent = nonStaticInfoSelectedUnitContent;
		modulePanel = nonStaticModulePanel;
		modulesContent = nonStaticModulesContent;
		unitCommandInput = nonStaticUnitCommandInput;
		selectionRectangle = nonStaticSelectionRectangle;
		gameSpeedText = nonStaticGameSpeedText;
		pauseText = nonStaticPauseText;

		createCountries();
		initTerrains();
		// Only the parsed polygons go into this local list; genMap puts the sliced result into the
		// static map field.
		List<MapPolygon> map = parseMap();
		genMap(map);
		// Only the constructor is run; the new object is not kept here.
		new VolumeTerrain();

		loadModules();
		loadClasses();
		loadSprites();

		// Runs after loadClasses so each module can find the classes that refer to it.
		foreach (Module m in modules) {
			m.updateClasses();
		}

		// Immortal.getCountry() is used as an index, so it depends on the order createCountries
		// adds the countries in.
		playerCountry = countries[Immortal.getCountry()];
		units = new List<DeployedUnit>();
		newUnits = new List<DeployedUnit>();
		destroyedUnits = new List<DeployedUnit>();
		storedUnits = new List<StoredUnit>();
		moduleDatas = new List<ModuleData>();
		bulletsList = new List<Bullets>();
		destroyedBullets = new List<Bullets>();

		// Only the server creates the starting units. classFromUniqueName returns null for a name
		// with no loaded class, so each name must match a .daclass entry exactly.
		if (NetworkManager.isServer()) {
			units.Add(new DeployedUnit(classFromUniqueName("Arleigh Burke"), new Vertex(500000, -200000, 0)));
			// Index 0 is valid here because units was just created empty and this is the first
			// Add; the same holds for indices 1 and 2 below.
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
			units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
			
			units.Add(new DeployedUnit(classFromUniqueName("Luyang"), new Vertex(500000, -800000, 0)));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("Chopper")));
			units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("Boat")));

			// These go to the unit's storage, kept apart from the ready-to-launch entries above.
			units[1].addToStorage(new StoredUnit(classFromUniqueName("Harpoon")));
			units[1].addToStorage(new StoredUnit(classFromUniqueName("AntiMissile")));

			units.Add(new DeployedUnit(classFromUniqueName("JapanBoat"), new Vertex(1200000, -500000, 0)));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
			units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
		}
		
		selectedUnits = new List<DeployedUnit>();
	}

	/// <summary>
	/// Steps run in a fixed order each frame: input and camera first, then simulation and
	/// visibility, then visuals and panels, and finally the queued unit, bullet and target changes
	/// are applied.
	/// </summary>
	void Update() {
		// The command field is refocused every frame so typed text always reaches it. Plus and
		// minus characters are stripped out of its text.
		EventSystem.current.SetSelectedGameObject(unitCommandInput, null);
		unitCommandInput.GetComponent<InputField>().OnPointerClick(new PointerEventData(EventSystem.current));
		unitCommandInput.GetComponent<InputField>().text = unitCommandInput.GetComponent<InputField>().text.Replace("+", "").Replace("-", "");
		
		// The selection box runs from the corner stored by beginSelection to the current mouse
		// position. Min and max are taken per axis so dragging in any direction gives a positive
		// size.
		if (isSelecting) {
			minSelection = new Vector3();
			maxSelection = new Vector3();

			Vector3 currentMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			minSelection.x = Mathf.Min(cornerSelection.x, currentMousePos.x);
			minSelection.y = Mathf.Min(cornerSelection.y, currentMousePos.y);
			
			maxSelection.x = Mathf.Max(cornerSelection.x, currentMousePos.x);
			maxSelection.y = Mathf.Max(cornerSelection.y, currentMousePos.y);

			selectionRectangle.GetComponent<RectTransform>().position = minSelection;
			selectionRectangle.GetComponent<RectTransform>().sizeDelta = new Vector2(maxSelection.x - minSelection.x, maxSelection.y - minSelection.y);
		}

		if (Input.GetMouseButtonDown(1)) {
			RaycastHit mouseHit;
			Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

			// The move order is sent only when the ray hits nothing on layer 10 (bit mask 1 <<
			// 10). Every selected unit gets the same destination, converted from game coordinates
			// to meters.
			if (!Physics.Raycast(mouseRay, out mouseHit, float.MaxValue, 1 << 10)) {
				Vector2 vPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				GameVertex pos = new GameVertex(vPos);

				foreach (DeployedUnit unit in selectedUnits) {
					Requests.moveUnit(unit, Converter.gameCooToMeters(pos));
				}
			}
		}

		if (Input.GetMouseButton(2)) {
			// Middle-button pan moves the camera back by how far the world point under the cursor
			// moved since the previous frame. The world under the mouse therefore follows the
			// drag.
			camera.transform.position -= Camera.main.ScreenToWorldPoint(Input.mousePosition) - oldMousePosition;
		}

		if (Input.GetAxis("Zoom") != 0.0f) {
			// A positive zoom axis gives a ratio below 1, so the view shrinks and zooms in. For
			// example, an axis value of 1 with ZOOM_SPEED 0.1 gives 0.9, and the orthographic size
			// drops from 100 to 90.
			float ratio = 1.0f - Input.GetAxis("Zoom") * Constants.ZOOM_SPEED;

			camera.orthographicSize *= ratio;
			// Changing the orthographic size moves the world point under the cursor. Subtracting
			// that shift keeps the point under the mouse fixed while zooming.
			camera.transform.position -= Camera.main.ScreenToWorldPoint(Input.mousePosition) - oldMousePosition;
			DeployedUnit.staticScale(ratio);
			foreach (DeployedUnit unit in units) {
				unit.scaleSprite(ratio);
			}

			currentScale *= ratio;
		}

		
		// Keyboard panning is off while the command field holds text, so letters typed into it do
		// not also move the camera.
		if (unitCommandInput.GetComponent<InputField>().text == "") {
			camera.transform.position += new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * Constants.CAMERA_SPEED;
		}

		// Stored after every camera change this frame, so next frame's pan and zoom deltas are
		// measured from the final camera position.
		oldMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		if (Input.GetButtonDown("Submit")) {
			submitOrder();
		}

		if (Input.GetButtonDown("SpeedUp")) {
			// Speed is kept between 1 and 20 on this side before the request is sent. The stored
			// value only changes when setGameSpeed is called back.
			if (gameSpeed < 20) Requests.changeGameSpeed(gameSpeed + 1);
		}

		if (Input.GetButtonDown("SpeedDown")) {
			if (gameSpeed > 1) Requests.changeGameSpeed(gameSpeed - 1);
		}

		// Pause toggles only when the command field is blank, so typing does not pause the game.
		// The field is then cleared.
		if (unitCommandInput.GetComponent<InputField>().text.Trim() == "") {
			if (Input.GetButtonDown("Pause")) {
				Requests.changePause(!pause);
				unitCommandInput.GetComponent<InputField>().text = "";
			}
		}

		// Simulation time is frame time multiplied by gameSpeed. Movement runs everywhere, but
		// firing, launches, landing, defense and hull checks run only on the server.
		if (!pause) {
			foreach (DeployedUnit unit in units) {
				unit.move(Time.deltaTime * gameSpeed);
				if (NetworkManager.isServer()) {
					unit.updateFireMissiles();
					unit.updateLaunches();
					unit.checkPathOutdated();
					unit.checkMissile(Time.deltaTime * gameSpeed);
					unit.checkLanding(Time.deltaTime * gameSpeed);
					unit.checkAutoDef(Time.deltaTime * gameSpeed);
					unit.checkHull();
				}
			}

			if (NetworkManager.isServer()) {
				foreach (Bullets bullets in bulletsList) {
					// A bullet that has arrived deals damage and is queued in destroyedBullets.
					// Removing it from bulletsList inside this loop would break the enumeration.
					if (bullets.hasArrived(Time.deltaTime*gameSpeed)) {
						bullets.dealDamage();
						destroyedBullets.Add(bullets);
					}
				}
			}

			// Visibility runs in three separate passes so every unit is reset before any unit
			// detects, and all detections are finished before any switch. On a client only the
			// player's own units detect.
			foreach (DeployedUnit unit in units) {
				unit.resetVisibility();
			}
			foreach (DeployedUnit unit in units) {
				if (NetworkManager.isServer() || unit.getClass().getCountry().getRelation(playerCountry) == Relation.Player) unit.detectUnits();
			}
			foreach (DeployedUnit unit in units) {
				unit.switchVisibility();
			}
		}

		// Visual updates run even while paused, so panning and zooming still redraw lines, sprites
		// and map info.
		foreach (DeployedUnit unit in units) {
			unit.updateVisibility();
			unit.updatePathLine();
			unit.updateDirectionLine();
			unit.updateTargetLine();
			unit.updateSprite();
			unit.updateMapInfos();
		}

		if (infoSelectedUnit != null) {
			updateInfoSelectedUnitPanel();
			updateModulesInfo();
		}

		if (NetworkManager.isServer()) {
			foreach (DeployedUnit unit in units) {
				// Module timers only advance while unpaused, but module state is still refreshed
				// each frame on the server.
				if (!pause) unit.updateModulesTime(Time.deltaTime * gameSpeed);
				unit.updateModulesState();
			}
		}

		// Units added during the frame are merged here, after every loop over units has finished.
		units.AddRange(newUnits);
		newUnits.Clear();

		if (NetworkManager.isServer()) {
			if (destroyedUnits.Count > 0) {
				foreach (DeployedUnit unit in destroyedUnits) {
					// On the server, a destroyed unit whose path is no longer valid has a path
					// removal request sent before the unit is dropped.
					if (unit.getPath() != null && !unit.getPath().isValid())
						Requests.removePath(unit);
				}
			}
		}

		// Destroyed units are removed from the live list and from the selection. If the selection
		// changes, the panels are rebuilt.
		foreach (DeployedUnit remove in destroyedUnits) {
			units.Remove(remove);
			remove.destroy();
			// A unit that was not stored again leaves the game with its module data, so clients that
			// join later are not sent data of a unit they will never have.
			if (storedFromID(remove.getID()) == null) {
				foreach (Tuple<Module, ModuleData> pair in remove.getModules()) removeModuleData(pair._2);
			}
			if (selectedUnits.Contains(remove)) {
				selectedUnits.Remove(remove);
				updateAfterSelectionChange();
			}
			if (infoSelectedUnit == remove) infoSelectedUnit = null;
		}
		destroyedUnits.Clear();

		foreach (Bullets bullets in destroyedBullets) {
			bulletsList.Remove(bullets);
		}
		destroyedBullets.Clear();

		// Units the player can no longer see are dropped from the selection and from the info
		// panel, so hidden units cannot keep receiving orders.
		foreach (DeployedUnit remove in units) {
			if (remove.getVisibility(playerCountry) == Visibility.Invisible) {
				if (selectedUnits.Contains(remove)) {
					selectedUnits.Remove(remove);
					updateAfterSelectionChange();
				}
				if (infoSelectedUnit == remove) infoSelectedUnit = null;
			}
		}

		// On the server, a target is cleared when it is no longer in the live list or its owner's
		// country can no longer see it.
		if (NetworkManager.isServer()) {
			foreach (DeployedUnit unit in units) {
				if (unit.getTarget() != null)
				if (!units.Contains(unit.getTarget()) || unit.getTarget().getVisibility(unit.getClass().getCountry()) == Visibility.Invisible) {
					Requests.setNullTarget(unit);
				}
			}
		}

		// The grid is rebuilt every frame because it depends on the current camera view and zoom.
		updateGrid();
	}

	/// <summary>
	/// All grid points are destroyed and recreated each call. Unity's Destroy takes effect at the
	/// end of the frame, so the old children are collected first and then destroyed.
	/// </summary>
	private void updateGrid() {
		List<GameObject> remove = new List<GameObject>();
		foreach (Transform child in transform) {
			remove.Add(child.gameObject);
		}

		foreach (GameObject child in remove) {
			Destroy(child);
		}

		// Grid spacing is the largest power of ten not above 5,000,000 × currentScale, and alpha
		// is the fractional part of its log. At scale 1, log10(5,000,000) ≈ 6.70, so spacing is
		// 1,000,000 at alpha 0.70.
		float size = (int)Mathf.Pow(10, (int)Mathf.Log10(5000000 * currentScale));
		float alpha = Mathf.Log10(5000000 * currentScale) - (int)Mathf.Log10(5000000 * currentScale);

		addGridPoints(size, alpha);
		// A finer grid one tenth the size fades in as the coarse one fades out, since the alphas
		// add to 1. At scale 1 that is 100,000 spacing at alpha 0.30.
		if (size >= 10) {
			addGridPoints(size / 10, 1 - alpha);
		}
	}

	/// <summary>
	/// Lays grid points over the visible screen area at multiples of size, in meters. Points
	/// outside the map bounds are skipped.
	/// </summary>
	private void addGridPoints(float size, float alpha) {
		float width = Converter.gameCooToMeters((Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)) - Camera.main.ScreenToWorldPoint(new Vector2(0, 0))).x);
		float height = Converter.gameCooToMeters((Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height)) - Camera.main.ScreenToWorldPoint(new Vector2(0, 0))).y);
		// These locals hide the static map bounds. isOutsideMap below still reads the static ones.
		float minX = Converter.gameCooToMeters(Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).x);
		float minY = Converter.gameCooToMeters(Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).y);

		int MAX_ELEMENTS = 10000;
		int curElements = 0;

		// Starting at (int)(minX / size) * size snaps the first column to a multiple of size. The
		// counter rises once per point and once per column, so one call creates at most about
		// MAX_ELEMENTS objects.
		for (float x = (int)(minX / size) * size; x < minX + width; x += size) {
			if (curElements > MAX_ELEMENTS) break;

			for (float y = (int)(minY / size) * size; y < minY + height; y += size) {
				if (curElements > MAX_ELEMENTS) break;

				GameVertex pos = Converter.metersToGameCoo(new Vertex(x, y, 0));
				if (isOutsideMap(pos)) continue;
				GameObject go = Instantiate(gridObject, transform);

				// Grid points use layer depth -1 and grow with currentScale, so they keep the same
				// size on screen.
				go.transform.position = pos.getVector(-1);
				go.transform.localScale *= currentScale;
				go.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);

				curElements++;
			}
			curElements++;
            if (curElements > MAX_ELEMENTS) break;
		}
	}

	/// <summary>
	/// Terrains are matched against SVG fill colors in parseMap. Index 0 is the fallback for
	/// unmatched polygons and for points outside every polygon.
	/// </summary>
	private void initTerrains() {
		terrains.Add(new DTerrain(-100, "#3b498b", Resources.Load("Materials/Terrains/Water", typeof(Material)) as Material));
		terrains.Add(new DTerrain(0, "#b7b42d", Resources.Load("Materials/Terrains/Water", typeof(Material)) as Material));
		terrains.Add(new DTerrain(100, "#2db78b", Resources.Load("Materials/Terrains/Grass", typeof(Material)) as Material));
		terrains.Add(new DTerrain(200, "#35a481", Resources.Load("Materials/Terrains/Mountains", typeof(Material)) as Material));
	}

	/// <summary>
	/// The list index is the country number used by Immortal.getCountry() in Start, so the order of
	/// these Adds matters.
	/// </summary>
	private void createCountries() {
		Country USA = new Country("USA");
		countries.Add(USA);

		Country China = new Country("China");
		countries.Add(China);

		Country Japan = new Country("Japan");
		countries.Add(Japan);
	}

	/// <summary>
	/// Reads every child of the SVG's first g element as one polygon. Each child must have both a d
	/// and a style attribute, or the attribute lookup fails.
	/// </summary>
	public List<MapPolygon> parseMap() {
		List<MapPolygon> map = new List<MapPolygon>();

		char[] separatorSpace = { ' ' };
		char[] separatorComma = { ',' };
		char[] separatorColon = { ';' };

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.Load("Assets/Resources/Maps/map2.svg");
		XmlNode svgRoot = xmlDoc.GetElementsByTagName("svg")[0];
		XmlNode rootG = svgRoot["g"];
		Debug.Log("Map XML has " + rootG.ChildNodes.Count + " elements.");
		for (int i = 0; i < rootG.ChildNodes.Count; i++) {
			string pathD = rootG.ChildNodes[i].Attributes["d"].InnerText;
			ContourBuilder currentContourBuilder = new ContourBuilder();

			// The path is split on spaces, so each coordinate pair is one "x,y" token, while an L
			// command's coordinates come as separate tokens.
			string[] items = pathD.Split(separatorSpace);

			float lastX = 0, lastY = 0;
			bool isRelative = false, curveContinues = false;
			int curveStep = 0;
			for (int j = 0; j < items.Length; j++) {
				// Comma pairs are relative offsets added to the last point. The y value is negated
				// because SVG y points downward, and both values are multiplied by 1000 before
				// conversion to game coordinates.
				if (items[j].Contains(",")) {
					// A relative cubic curve gives three pairs per segment, all relative to the
					// segment start, and only the third is the endpoint. Skipping steps 1 and 2
					// and keeping step 3 adds just the endpoint to lastX and lastY.
					if (curveContinues) {
						curveStep++;
						if (curveStep % 3 != 0) continue;
					}

					string[] values = items[j].Split(separatorComma);
					lastX += float.Parse(values[0]);
					lastY += -float.Parse(values[1]);
					currentContourBuilder.addVertex(Converter.metersToGameCoo(new Vertex(lastX * 1000, lastY * 1000, 0)));
				} else if ((items[j]) == "L") {
					lastX = float.Parse(items[++j]);
					lastY = -float.Parse(items[++j]);
					currentContourBuilder.addVertex(Converter.metersToGameCoo(new Vertex(lastX * 1000, lastY * 1000, 0)));
				} else if ((items[j]) == "c") {
					// Once set, curve mode stays on for the rest of this path.
					curveContinues = true;
					curveStep = 0;
				}
			}

			// Map bounds grow over every vertex of every polygon, already in game coordinates.
			for (int j = 0; j < currentContourBuilder.count(); j++) {
				lastX = currentContourBuilder.pointAt(j).x();
				lastY = currentContourBuilder.pointAt(j).y();
				if (lastX < minX) minX = lastX;
				if (lastX > maxX) maxX = lastX;
				if (lastY < minY) minY = lastY;
				if (lastY > maxY) maxY = lastY;
			}

			string style = rootG.ChildNodes[i].Attributes["style"].InnerText;
			string[] styles = style.Split(separatorColon);
			MapPolygon current = null;
			// The fill value must match a terrain color string exactly. If several terrains share
			// a color, the last one in the list wins.
			for (int j = 0; j < styles.Length; j++) {
				if (styles[j].StartsWith("fill:")) {
					string color = styles[j].Remove(0, "fill:".Length);
					for (int k = 0; k < terrains.Count; k++) {
						if (terrains[k].getColor() == color) {
							current = new MapPolygon(currentContourBuilder.build(), terrains[k]);
						}
					}
				}
			}

			// A polygon with no matching fill becomes terrain 0.
			if (current == null) {
				current = new MapPolygon(currentContourBuilder.build(), terrains[0]);
			}

			map.Add(current);
		}

		return map;
	}

	/// <summary>
	/// Loads every .damodule file from one folder per module type. Each type parses its own files,
	/// and all results go into one list searched by moduleFromUniqueName.
	/// </summary>
	private void loadModules() {
		modules = new List<Module>();
		modules.AddRange(HullModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Hulls", "*.damodule")));
		modules.AddRange(EngineModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Engines", "*.damodule")));
		modules.AddRange(LauncherModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Launchers", "*.damodule")));
		modules.AddRange(GuidanceModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Guidance", "*.damodule")));
		modules.AddRange(WarheadModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Warheads", "*.damodule")));
		modules.AddRange(CIWSModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/CIWS", "*.damodule")));
		modules.AddRange(FuelTankModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/FuelTanks", "*.damodule")));
		modules.AddRange(DetectionModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Detection", "*.damodule")));
		modules.AddRange(CommandModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Commands", "*.damodule")));
		modules.AddRange(StorageModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Storage", "*.damodule")));
	}

	/// <summary>
	/// Classes take their type from the folder they were loaded from, not from the file contents.
	/// </summary>
	private void loadClasses() {
		classes = new List<Class>();
		classes.AddRange(Class.loadClasses(Directory.GetFiles("Assets/Resources/Data/Classes/Missiles", "*.daclass"), ClassType.Missile));
		classes.AddRange(Class.loadClasses(Directory.GetFiles("Assets/Resources/Data/Classes/Ships", "*.daclass"), ClassType.Ship));
		classes.AddRange(Class.loadClasses(Directory.GetFiles("Assets/Resources/Data/Classes/Helicopters", "*.daclass"), ClassType.Helicopter));
		classes.AddRange(Class.loadClasses(Directory.GetFiles("Assets/Resources/Data/Classes/Land", "*.daclass"), ClassType.Land));
	}

	/// <summary>
	/// The Add calls throw if a key appears twice, and lookups in getSprite, getSelection and
	/// getRelationMaterial throw for any relation not loaded here; relationMaterials has no
	/// Multiple entry.
	/// </summary>
	private void loadSprites() {
		sprites = new List<Dictionary<Relation, Sprite>>();

		sprites.Add(new Dictionary<Relation, Sprite>());
		sprites[0].Add(Relation.Player, Resources.Load("Sprites/Units/Stack/player", typeof(Sprite)) as Sprite);
		sprites[0].Add(Relation.Ennemy, Resources.Load("Sprites/Units/Stack/ennemy", typeof(Sprite)) as Sprite);
		sprites[0].Add(Relation.Unknown, Resources.Load("Sprites/Units/Stack/unknown", typeof(Sprite)) as Sprite);
		sprites[0].Add(Relation.Multiple, Resources.Load("Sprites/Units/Stack/multiple", typeof(Sprite)) as Sprite);

		sprites.Add(new Dictionary<Relation, Sprite>());
		sprites[1].Add(Relation.Player, Resources.Load("Sprites/Units/Navy/player", typeof(Sprite)) as Sprite);
		sprites[1].Add(Relation.Ennemy, Resources.Load("Sprites/Units/Navy/ennemy", typeof(Sprite)) as Sprite);
		sprites[1].Add(Relation.Unknown, Resources.Load("Sprites/Units/Navy/unknown", typeof(Sprite)) as Sprite);

		sprites.Add(new Dictionary<Relation, Sprite>());
		sprites[2].Add(Relation.Player, Resources.Load("Sprites/Units/Planes/player", typeof(Sprite)) as Sprite);
		sprites[2].Add(Relation.Ennemy, Resources.Load("Sprites/Units/Planes/ennemy", typeof(Sprite)) as Sprite);
		sprites[2].Add(Relation.Unknown, Resources.Load("Sprites/Units/Planes/unknown", typeof(Sprite)) as Sprite);

		selections = new List<Dictionary<Relation, Sprite>>();

		selections.Add(new Dictionary<Relation, Sprite>());
		selections[0].Add(Relation.Player, Resources.Load("Sprites/Selections/Navy/player", typeof(Sprite)) as Sprite);
		selections[0].Add(Relation.Ennemy, Resources.Load("Sprites/Selections/Navy/ennemy", typeof(Sprite)) as Sprite);
		selections[0].Add(Relation.Unknown, Resources.Load("Sprites/Selections/Navy/unknown", typeof(Sprite)) as Sprite);

		selections.Add(new Dictionary<Relation, Sprite>());
		selections[1].Add(Relation.Player, Resources.Load("Sprites/Selections/Planes/player", typeof(Sprite)) as Sprite);
		selections[1].Add(Relation.Ennemy, Resources.Load("Sprites/Selections/Planes/ennemy", typeof(Sprite)) as Sprite);
		selections[1].Add(Relation.Unknown, Resources.Load("Sprites/Selections/Planes/unknown", typeof(Sprite)) as Sprite);

		relationMaterials = new Dictionary<Relation, Material>();
		relationMaterials.Add(Relation.Player, Resources.Load("Materials/RelationsMaterials/Player", typeof(Material)) as Material);
		relationMaterials.Add(Relation.Ennemy, Resources.Load("Materials/RelationsMaterials/Ennemy", typeof(Material)) as Material);
		relationMaterials.Add(Relation.Unknown, Resources.Load("Materials/RelationsMaterials/Unknown", typeof(Material)) as Material);
	}

	/// <summary>
	/// Polygons are first converted to sliced form, then each one in turn is replaced by
	/// difference(curID + 1, slicedPols). That call gets the index just past its own and the whole
	/// list, in which earlier entries have already been replaced.
	/// </summary>
	public void genMap(List<MapPolygon> mapPolygons) {
		List<SlicedPolygon> slicedPols = new List<SlicedPolygon>(mapPolygons.Count);
		foreach (MapPolygon mp in mapPolygons) {
			slicedPols.Add(mp.getSlicedPolygon());
		}

		for (int curID = 0; curID < mapPolygons.Count; curID++) {
			slicedPols[curID] = slicedPols[curID].difference(curID + 1, slicedPols);
		}

		for (int j = 0; j < mapPolygons.Count; j++) {
			// After long edges are cut, each polygon keeps its original terrain. It is added to
			// the scene, stored in the static map and triangulated into the shared terrain sets.
			MapPolygon newMapPol = new MapPolygon(slicedPols[j].cutLongEdges(), mapPolygons[j].getTerrain());
			newMapPol.addToGame();
			map.Add(newMapPol);
			newMapPol.triangulate(terrainVertices, terrainSegments, terrainTriangles);
		}
	}

	public static List<DTerrain> getTerrains() {
		return terrains;
	}

	public static Set<TerrainTriangle> getTerrainTriangles() {
		return terrainTriangles;
	}

	public static List<MapPolygon> getMap() {
		return map;
	}

	/// <summary>
	/// A point exactly on a bound counts as inside.
	/// </summary>
	public static bool isOutsideMap(GameVertex vertex) {
		return vertex.x() < minX || vertex.x() > maxX || vertex.y() < minY || vertex.y() > maxY;
	}

	/// <summary>
	/// Returns the first polygon containing p, or terrain 0 if none does.
	/// </summary>
	public static DTerrain getTerrainAt(GameVertex p) {
		foreach (MapPolygon pol in map) {
			if (pol.isPointInside(p)) return pol.getTerrain();
		}

		return terrains[0];
	}

	/// <summary>
	/// Unlike getTerrainAt this keeps the last containing polygon, and it returns 0 when p is
	/// inside none.
	/// </summary>
	public static float altitudeAt(GameVertex p) {
		MapPolygon pol = null;
		foreach (MapPolygon polygon in map) {
			if (polygon.isPointInside(p))
				pol = polygon;
		}

		if (pol == null) return 0;
		return pol.getTerrain().getAltitude();
	}

	public static float altitudeAt(GameVertex p, PathConstraints constraints) {
		float alt = altitudeAt(p);
		// Surface-constrained movement treats below-sea terrain as level 0. Water at -100 gives
		// altitude 0 for a surface path but -100 otherwise.
		if (alt < 0 && constraints.isSurface()) return 0;
		else return alt;
	}

	public static Set<TerrainVertex> getTerrainVertices() {
		return terrainVertices;
	}

	/// <summary>
	/// num indexes sprites directly, so 1 is navy and 2 planes. A stack always uses set 0; a stack
	/// of mixed relations shows Multiple before visibility is checked, and an Unknown visibility
	/// shows the unknown sprite.
	/// </summary>
	public static Sprite getSprite(int num, Visibility visibility, Relation relation, bool isStacked, bool differentRelations) {
		if (visibility == Visibility.Invisible) return null;

		int spriteNum;
		if (!isStacked) spriteNum = num;
		else {
			spriteNum = 0;
			if (differentRelations) {
				return sprites[spriteNum][Relation.Multiple];
			}
		}

		if (visibility == Visibility.Unknown) {
			return sprites[spriteNum][Relation.Unknown];
		}

		return sprites[spriteNum][relation];
	}

	/// <summary>
	/// selections has no stack set, so num is shifted down by one: num 1 reads selections[0], the
	/// navy set.
	/// </summary>
	public static Sprite getSelection(int num, Visibility visibility, Relation relation) {
		if (visibility == Visibility.Invisible) return null;

		if (visibility == Visibility.Unknown) {
			return selections[num - 1][Relation.Unknown];
		}

		return selections[num - 1][relation];
	}

	public static Material getRelationMaterial(Relation relation) {
		return relationMaterials[relation];
	}

	public static Country getPlayerCountry() {
		return playerCountry;
	}

	public static List<Country> getCountries() {
		return countries;
	}

	public static GameObject getDefaultUnit() {
		return defaultUnit;
	}

	public static List<DeployedUnit> getDeployedUnits() {
		return units;
	}

	public static List<StoredUnit> getStoredUnits() {
		return storedUnits;
	}

	public static List<ModuleData> getModuleDatas() {
		return moduleDatas;
	}

	public static List<Class> getClasses() {
		return classes;
	}

	//Only called on client
	public static void leftClick(DeployedUnit unit) {
		// Only units owned by the player's country respond. Clicking a selected unit deselects
		// just that one, and clicking another unit replaces the whole selection.
		if (unit.getOwner() != playerCountry) return;

		if (selectedUnits.Contains(unit)) {
			//Single deselect
			selectedUnits.Remove(unit);
			unit.setSelected(false);
		} else {
			//Single select
			foreach (DeployedUnit selected in selectedUnits) {
				selected.setSelected(false);
			}
			selectedUnits.Clear();
			selectedUnits.Add(unit);
			unit.setSelected(true);
		}

		updateAfterSelectionChange();
	}

	//Only called on client
	public static void rightClick(DeployedUnit unit) {
		// Every selected unit gets the clicked unit as its target, whoever owns it.
		foreach (DeployedUnit selected in selectedUnits) {
			Requests.changeTarget(selected, unit);
		}
	}

	//Only called on client
	//WARNING: Can be called many times
	public void beginSelection() {
		if (Input.GetMouseButton(0)) {
			isSelecting = true;
			selectionRectangle.SetActive(true);
			// While the left button is held, each call stores the current mouse position again as
			// the box's fixed corner.
			cornerSelection = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
	}

	//Only called on client
	public void endSelection() {
		// Does nothing unless the left button was released this frame. The old selection is
		// cleared and every deployed unit inside the box is selected, whoever owns it.
		if (!Input.GetMouseButtonUp(0)) return;

		isSelecting = false;
		selectionRectangle.SetActive(false);

		foreach (DeployedUnit selected in selectedUnits) {
			selected.setSelected(false);
		}

		selectedUnits.Clear();
		foreach (DeployedUnit unit in units) {
			Vector2 pos = Converter.metersToGameCoo(unit.getPosition()).getVector();
			// The box is widened by a tolerance scaled with currentScale, so units near the edge
			// stay selectable at any zoom level.
			if (minSelection.x <= pos.x + Constants.TOLERANCE_SELECTION * currentScale &&
			    minSelection.y <= pos.y + Constants.TOLERANCE_SELECTION * currentScale &&
			    maxSelection.x >= pos.x - Constants.TOLERANCE_SELECTION * currentScale &&
			    maxSelection.y >= pos.y - Constants.TOLERANCE_SELECTION * currentScale) {
				selectedUnits.Add(unit);
				unit.setSelected(true);
			}
		}

		updateAfterSelectionChange();
	}

	//Only called on client
	private static void updateAfterSelectionChange() {
		// The panel is shown only when something is selected. The info unit is kept if still
		// selected, otherwise the first selected unit takes its place.
		unitInfoPanel.SetActive(selectedUnits.Count > 0);

		if (selectedUnits.Count == 0) {
			infoSelectedUnit = null;
		} else {
			// The module list width follows the "Info&Modules" panel's width minus 10. That panel
			// is looked up by name on every call.
			modulesContent.GetComponent<RectTransform>().sizeDelta = new Vector2(GameObject.Find("Info&Modules").GetComponent<RectTransform>().rect.width - 10, 10);
		}

		if (infoSelectedUnit == null || !selectedUnits.Contains(infoSelectedUnit)) if (selectedUnits.Count > 0) infoSelectedUnit = selectedUnits[0];

		updateSelectedUnitsPanel();
		updateInfoSelectedUnitPanel();
	}

	//Only called on client
	public void selectedUnitToggleChanged(bool value) {
		// If several toggles are on, the last one found becomes the info unit. The module panels
		// are rebuilt for it.
		foreach (Toggle toggle in nonStaticSelectedUnitsContent.GetComponentsInChildren<Toggle>()) {
			if (toggle.isOn) {
				infoSelectedUnit = toggle.GetComponentInParent<SelectedUnitBehavior>().getSelectedUnit();
			}
		}

		constructModulesInfo();
	}

	//Only called on Client
	public void submitOrder() {
		if (infoSelectedUnit == null) return;

		// The order goes only to the unit shown in the info panel, not to every selected unit.
		Requests.unitOrder(infoSelectedUnit, unitCommandInput.GetComponent<InputField>().text);
	}

	//Can be called from OutputHandler
	public static void addDeployedUnit(DeployedUnit deployed) {
		// Queued until the end of Update, so adding during the frame's loops over units is safe;
		// fromID still finds it meanwhile.
		newUnits.Add(deployed);
	}
	public static void destroyUnit(DeployedUnit unit) {
		// Queued for removal at the end of Update. Adding the same unit twice makes it go through
		// the removal steps twice.
		destroyedUnits.Add(unit);
	}

	//Can be called from OutputHandler
	public static void addStoredUnit(StoredUnit stored) {
		storedUnits.Add(stored);
	}

	//Can be called from OutputHandler
	public static void removeStoredUnit(StoredUnit stored) {
		storedUnits.Remove(stored);
	}

	//Can be called from OutputHandler
	public static void addModuleData(ModuleData data) {
		moduleDatas.Add(data);
	}

	//Can be called from OutputHandler
	public static void removeModuleData(ModuleData data) {
		moduleDatas.Remove(data);
	}

	//Can be called from OutputHandler
	public static void addBullets(Bullets bullets) {
		bulletsList.Add(bullets);
	}

	//Can be called from OutputHandler
	public static void setGameSpeed(float newGameSpeed) {
		gameSpeed = newGameSpeed;
		// The label shows the speed truncated to a whole number.
		gameSpeedText.GetComponent<Text>().text = "x " + (int)gameSpeed;
	}

	//Can be called from OutputHandler
	public static void setPause(bool value) {
		pause = value;
		pauseText.SetActive(pause);
	}

	/// <summary>
	/// Rebuilds one toggle per selected unit. Only the info unit's toggle starts on, and the module
	/// panels are rebuilt to match.
	/// </summary>
	private static void updateSelectedUnitsPanel() {
		List<GameObject> remove = new List<GameObject>();
		foreach (Transform child in selectedUnitsContent.transform) {
			remove.Add(child.gameObject);
		}

		foreach (GameObject child in remove) {
			Destroy(child);
		}

		for (int i = 0; i < selectedUnits.Count; i++) {
			GameObject go = Instantiate(selectedUnitToggle, selectedUnitsContent.transform);

			go.transform.FindChild("UnitName").gameObject.GetComponent<Text>().text = selectedUnits[i].getClass().getName();
			go.transform.FindChild("Background").gameObject.GetComponent<Image>().sprite = selectedUnits[i].getClass().getSprite(Visibility.Visible, selectedUnits[i].getOwner().getRelation(getPlayerCountry()), false, false);
			go.transform.FindChild("Background").FindChild("Checkmark").gameObject.GetComponent<Image>().sprite = selectedUnits[i].getClass().getSelection(Visibility.Visible, selectedUnits[i].getOwner().getRelation(getPlayerCountry()));
			go.GetComponent<SelectedUnitBehavior>().setSelectedUnit(selectedUnits[i]);
			go.GetComponent<Toggle>().isOn = selectedUnits[i] == infoSelectedUnit;
		}

		constructModulesInfo();
	}

	private static void updateInfoSelectedUnitPanel() {
		if (infoSelectedUnit == null) return;

		// Speed and altitude (the z coordinate, in meters) are refreshed each frame while a unit
		// is shown.
		infoSelectedUnitContent.transform.FindChild("SpeedText").GetComponent<Text>().text = "Current speed : " + infoSelectedUnit.getCurrentSpeed() + " m/s";
		infoSelectedUnitContent.transform.FindChild("AltitudeText").GetComponent<Text>().text = "Current altitude : " + infoSelectedUnit.getPosition().z() + " m";
	}

	/// <summary>
	/// Clears the module list and every ModuleGrid panel, then creates one panel per module of the
	/// info unit. Does nothing when no unit is shown.
	/// </summary>
	public static void constructModulesInfo() {
		if (infoSelectedUnit == null) return;

		List<GameObject> remove = new List<GameObject>();
		foreach (Transform child in modulesContent.transform) {
			remove.Add(child.gameObject);
		}
		foreach (GameObject panel in ModuleGrid.modulesPanels) {
			foreach (Transform child in panel.transform) {
				remove.Add(child.gameObject);
			}
		}
		foreach (GameObject child in remove) {
			Destroy(child);
		}

		foreach (Tuple<Module,ModuleData> pair in infoSelectedUnit.getModules()) {
			GameObject go = Instantiate(modulePanel, modulesContent.transform);
			go.GetComponent<ModuleBehavior>().setModule(pair);
		}
		ModuleGrid.constructModules(infoSelectedUnit.getClass());
	}

	/// <summary>
	/// Relies on every child of modulesContent having a ModuleBehavior, as constructModulesInfo
	/// creates them.
	/// </summary>
	public static void updateModulesInfo() {
		foreach (Transform child in modulesContent.transform) {
			Tuple<Module, ModuleData> pair = child.gameObject.GetComponent<ModuleBehavior>().getModule();

			// Color comes from current health divided by the module's health; half alpha keeps the
			// icon behind it visible.
			Color color = Util.getColorFromValue(pair._2.getHealth() / pair._1.getHealth());
			color.a = 0.5f;
			child.gameObject.GetComponent<Image>().color = color;
			child.FindChild("Image").gameObject.GetComponent<Image>().sprite = pair._1.getSprite();
			child.FindChild("Image").FindChild("Name").GetComponent<Text>().text = pair._1.getName();
			child.FindChild("Image").FindChild("Destroyed").gameObject.SetActive(pair._2.isDestroyed());
			// The firing marker blinks: on for 15 frames of every 30, off for the rest.
			child.FindChild("Image").FindChild("Firing").gameObject.SetActive(pair._2.isFiring() && Time.frameCount % 30 < 15);
			child.FindChild("Image").FindChild("Disabled").gameObject.SetActive(pair._2.isDisabled() && !pair._2.isDestroyed());

			// The "Important" marker is only switched on in these two cases and is not switched
			// off in this method.
			if (pair._2 is FuelTankModuleData && ((FuelTankModuleData)pair._2).getFuelLeft() == 0) {
				child.FindChild("Image").FindChild("Important").gameObject.SetActive(!pair._2.isDestroyed());
				child.FindChild("Image").FindChild("Important").FindChild("Text").GetComponent<Text>().text = "EMPTY";
			}
			if (pair._2 is EngineModuleData && !infoSelectedUnit.hasFuelLeft(((EngineModule)pair._1).getFuelType())) {
				child.FindChild("Image").FindChild("Important").gameObject.SetActive(!pair._2.isDestroyed());
				child.FindChild("Image").FindChild("Important").FindChild("Text").GetComponent<Text>().text = "NO FUEL";
			}

			child.FindChild("Power").gameObject.SetActive(pair._1.canBeDisabled() && !pair._2.isDestroyed());
		}
		ModuleGrid.updateModules(infoSelectedUnit);
	}

	//Only called on client
	public void buttonDisableModule(Button button) {
		// Asks to flip the module's disabled state, sending the opposite of its current value.
		Requests.disableModule(button.GetComponentInParent<ModuleBehavior>().getModule()._2, !button.GetComponentInParent<ModuleBehavior>().getModule()._2.isDisabled());
	}

	/// <summary>
	/// Linear search by exact name. Returns null when nothing matches, which the Start setup passes
	/// straight on.
	/// </summary>
	public static Class classFromUniqueName(string uniqueName) {
		foreach (Class c in classes) {
			if (c.getName() == uniqueName) return c;
		}
		return null;
	}

	public static Class classFromUniqueNameLower(string uniqueName) {
		foreach (Class c in classes) {
			if (c.getName().ToLower() == uniqueName.ToLower()) return c;
		}
		return null;
	}

	/// <summary>
	/// Searches live units first, then units queued this frame, so a unit added by a handler is
	/// found before the end-of-frame merge.
	/// </summary>
	public static DeployedUnit fromID(int unitID) {
		foreach (DeployedUnit unit in units) {
			if (unit.getID() == unitID) return unit;
		}
		foreach (DeployedUnit unit in newUnits) {
			if (unit.getID() == unitID) return unit;
		}

		return null;
	}

	public static StoredUnit storedFromID(int unitID) {
		foreach (StoredUnit unit in storedUnits) {
			if (unit.getID() == unitID) return unit;
		}
		return null;
	}

	/// <summary>
	/// Deployed units are checked before stored ones. Returns null when the ID is in neither list.
	/// </summary>
	public static Unit unitFromID(int unitID) {
		DeployedUnit dUnit = fromID(unitID);
		if (dUnit != null) return dUnit;
		StoredUnit sUnit = storedFromID(unitID);
		if (sUnit != null) return sUnit;
		return null;
	}

	public static ModuleData moduleDataFromID(int moduleDataID) {
		foreach (ModuleData data in moduleDatas) {
			if (data.getID() == moduleDataID) return data;
		}
		return null;
	}

	public static Module moduleFromUniqueName(string uniqueName) {
		foreach (Module module in modules) {
			if (module.getUniqueName() == uniqueName) return module;
		}
		return null;
	}

	/// <summary>
	/// Set by beginSelection, cleared by endSelection and read by Update to draw the selection box.
	/// </summary>
	private static bool isSelecting = false;
}
