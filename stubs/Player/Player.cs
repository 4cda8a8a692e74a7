// Stand-in for the Unity player: builds the menu, ClientStart and Game scenes in code with the
// objects and prefabs the scripts look up, runs the frame loop and plays the commands read from
// standard input, as a person at the screen would. The game's own behaviour stays in src/.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player {
	private Immortal immortal;
	private ClientStartController clientStartController;
	private GameController gameController;

	public static void Main(string[] args) {
		Player player = new Player();
		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
		});
		reader.IsBackground = true;
		reader.Start();
		while (true) {
			string command;
			if (commands.TryTake(out command)) {
				try {
					if (!player.execute(command)) return;
				} catch (Exception e) {
					Console.Error.WriteLine("Cannot do \"" + command + "\": " + e.Message);
				}
			} else {
				// Unlike Unity, which runs frames on its own loop, this player runs a frame only
				// when no command is waiting, and each command then runs its own frames.
				frame();
			}
		}
	}

	/// <summary>
	/// One frame, in about the real time of Time.deltaTime.
	/// </summary>
	private static void frame() {
		Engine.RunFrame();
		// The sleep keeps frames close to real time, so a frame here lasts about as long as
		// Time.deltaTime says, as it would in Unity.
		Thread.Sleep((int)(Time.deltaTime * 1000));
	}

	public Player() {
		Engine.RegisterScene("Menu", buildMenu);
		Engine.RegisterScene("ClientStart", buildClientStart);
		Engine.RegisterScene("Game", buildGame);
		SceneManager.LoadScene("Menu", LoadSceneMode.Single);
	}

	// SCENES

	private void buildMenu() {
		immortal = new GameObject("Immortal").AddComponent<Immortal>();
	}

	private void buildClientStart() {
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		GameObject panel = child(canvas, "Panel");
		child(panel, "List");
		GameObject row = new GameObject("ServerInfo", typeof(RectTransform), typeof(ServerInfo));
		child(row, "IP", typeof(Text));
		child(row, "Port", typeof(Text));
		child(row, "Country", typeof(Dropdown));
		child(row, "Connect", typeof(Button));
		clientStartController = new GameObject("ClientStartController").AddComponent<ClientStartController>();
	}

	private void buildGame() {
		GameObject cameraObject = new GameObject("Main Camera", typeof(Camera));
		cameraObject.transform.position = new Vector3(7500, -5000, -100);
		cameraObject.GetComponent<Camera>().orthographicSize = 5500;

		GameObject unit = new GameObject("Unit", typeof(UnitBehavior), typeof(BoxCollider));
		unit.layer = 10;
		unit.GetComponent<BoxCollider>().size = new Vector3(200, 200, 1);
		child(unit, "Sprite", typeof(SpriteRenderer));
		GameObject infoCanvas = child(child(unit, "Info"), "Canvas");
		child(infoCanvas, "Text", typeof(Text)).SetActive(false);
		child(unit, "Direction", typeof(LineRenderer));
		child(unit, "Target", typeof(LineRenderer));
		child(unit, "Path", typeof(LineRenderer));
		Engine.MakePrefab(unit);

		GameObject gridPoint = new GameObject("GridPoint", typeof(SpriteRenderer));
		Engine.MakePrefab(gridPoint);

		GameObject toggle = new GameObject("SelectedUnit", typeof(RectTransform), typeof(Toggle), typeof(SelectedUnitBehavior));
		child(toggle, "UnitName", typeof(Text));
		child(child(toggle, "Background", typeof(Image)), "Checkmark", typeof(Image));
		Engine.MakePrefab(toggle);

		GameObject modulePanel = new GameObject("ModulePanel", typeof(RectTransform), typeof(Image), typeof(ModuleBehavior));
		GameObject image = child(modulePanel, "Image", typeof(Image));
		child(image, "Name", typeof(Text));
		child(image, "Destroyed");
		child(image, "Firing");
		child(image, "Disabled");
		GameObject important = child(image, "Important");
		child(important, "Text", typeof(Text));
		important.SetActive(false);
		child(modulePanel, "Power", typeof(Button));
		Engine.MakePrefab(modulePanel);

		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		GameObject unitInfoPanel = child(canvas, "UnitInfoPanel");
		unitInfoPanel.SetActive(false);
		GameObject infoAndModules = child(unitInfoPanel, "Info&Modules");
		infoAndModules.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 300);
		GameObject infoContent = child(infoAndModules, "InfoSelectedUnit");
		child(infoContent, "SpeedText", typeof(Text));
		child(infoContent, "AltitudeText", typeof(Text));
		GameObject modulesUI = new GameObject("ModulesUI", typeof(RectTransform));
		child(modulesUI, "ArleighMk-41", typeof(Image));
		Engine.MakePrefab(modulesUI);
		GameObject modulesTab = child(unitInfoPanel, "ModulesTab");
		modulesTab.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 300);
		ModuleGrid.modulesUI = modulesUI;
		ModuleGrid.modulesPanels = new GameObject[] { modulesTab };
		GameObject pauseText = child(canvas, "PauseText", typeof(Text));
		pauseText.SetActive(false);
		GameObject gameSpeedText = child(canvas, "GameSpeedText", typeof(Text));
		gameSpeedText.GetComponent<Text>().text = "x 1";

		gameController = new GameObject("GameController").AddComponent<GameController>();
		gameController.camera = cameraObject.GetComponent<Camera>();
		gameController.nonStaticDefaultUnit = unit;
		gameController.nonStaticGridObject = gridPoint;
		gameController.nonStaticUnitInfoPanel = unitInfoPanel;
		gameController.nonStaticSelectedUnitsContent = child(unitInfoPanel, "SelectedUnits");
		gameController.nonStaticSelectedUnitToggle = toggle;
		gameController.nonStaticInfoSelectedUnitContent = infoContent;
		gameController.nonStaticModulePanel = modulePanel;
		gameController.nonStaticModulesContent = child(infoAndModules, "Modules");
		gameController.nonStaticUnitCommandInput = child(canvas, "OrderField", typeof(InputField));
		gameController.nonStaticSelectionRectangle = child(canvas, "SelectionRectangle");
		gameController.nonStaticGameSpeedText = gameSpeedText;
		gameController.nonStaticPauseText = pauseText;

		new GameObject("EventSystem", typeof(EventSystem));
	}

	private static GameObject child(GameObject parent, string name, params Type[] components) {
		Type[] all = new Type[components.Length + 1];
		all[0] = typeof(RectTransform);
		components.CopyTo(all, 1);
		GameObject created = new GameObject(name, all);
		created.transform.parent = parent.transform;
		return created;
	}

	// COMMANDS

	/// <summary>
	/// Plays one command; false once the player quits.
	/// </summary>
	public bool execute(string command) {
		string[] words = command.Trim().Split(' ');
		switch (words[0]) {
			case "server":
				immortal.startServer();
				break;
			case "client":
				immortal.startClient();
				break;
			case "connect":
				Transform row = GameObject.Find("Canvas").transform.FindChild("Panel/List").GetComponentsInChildren<ServerInfo>()[int.Parse(words[1])].transform;
				row.FindChild("Country").GetComponent<Dropdown>().value = int.Parse(words[2]);
				// The connect handler is called directly with the row's button, where in Unity a
				// click would go through the event system to the button's listener.
				clientStartController.buttonConnectToServer(row.FindChild("Connect").GetComponent<Button>());
				break;
			case "select":
				// Unity's Input.mousePosition is read-only and follows the real mouse; this player
				// sets it to the screen point of the given metre coordinates.
				Input.mousePosition = screenPoint(float.Parse(words[1]), float.Parse(words[2]));
				Input.SetMouseButton(0, true, true, false);
				// The controller's selection methods are called directly around the simulated
				// drag, where in Unity they would be reached through its own input handling.
				gameController.beginSelection();
				frame();
				Input.mousePosition = screenPoint(float.Parse(words[3]), float.Parse(words[4]));
				Input.SetMouseButton(0, false, true, false);
				frame();
				Input.SetMouseButton(0, false, false, true);
				gameController.endSelection();
				break;
			case "rightclick":
				Input.mousePosition = screenPoint(float.Parse(words[1]), float.Parse(words[2]));
				Input.SetMouseButton(1, true, true, false);
				break;
			case "order":
				gameController.nonStaticUnitCommandInput.GetComponent<InputField>().text = command.Trim().Substring("order".Length).Trim();
				Input.PressButton("Submit");
				break;
			case "key":
				Input.PressButton(words[1]);
				break;
			case "toggle":
				Toggle toggle = gameController.nonStaticSelectedUnitsContent.GetComponentsInChildren<Toggle>()[int.Parse(words[1])];
				toggle.isOn = !toggle.isOn;
				// The toggle handler is called by hand after flipping isOn rather than being left
				// to the toggle's change event.
				gameController.selectedUnitToggleChanged(toggle.isOn);
				break;
			case "power":
				Transform power = moduleRow(int.Parse(words[1])).FindChild("Power");
				if (power.gameObject.activeSelf) gameController.buttonDisableModule(power.GetComponent<Button>());
				break;
			case "zoom":
				Input.SetAxis("Zoom", float.Parse(words[1]));
				break;
			case "pan":
				Input.SetAxis("Horizontal", float.Parse(words[1]));
				Input.SetAxis("Vertical", float.Parse(words[2]));
				break;
			case "wait":
				for (int i = 1; i < int.Parse(words[1]); i++) frame();
				break;
			case "show":
				Console.Out.Write(show());
				return true;
			case "quit":
				return false;
			default:
				Console.Out.WriteLine("Unknown command: " + command);
				return true;
		}
		frame();
		return true;
	}

	private static Vector3 screenPoint(float x, float y) {
		return Camera.main.WorldToScreenPoint(Converter.metersToGameCoo(new Vertex(x, y, 0)).getVector());
	}

	private Transform moduleRow(int index) {
		int i = 0;
		foreach (Transform row in gameController.nonStaticModulesContent.transform) {
			if (i++ == index) return row;
		}
		return null;
	}

	// SCREEN

	/// <summary>
	/// What the screen shows: the units, the selected-unit toggles, the info texts, the module
	/// panels, the module grid's widgets and the game speed and pause texts.
	/// </summary>
	public string show() {
		StringBuilder screen = new StringBuilder();
		if (gameController == null) return "no game\n";
		// The unit a sprite stands for is read from its behaviour's field, as Unity's inspector does.
		FieldInfo unitField = typeof(UnitBehavior).GetField("unit", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (UnitBehavior behavior in UnityEngine.Object.FindObjectsOfType<UnitBehavior>(true)) {
			DeployedUnit unit = (DeployedUnit)unitField.GetValue(behavior);
			SpriteRenderer sprite = behavior.GetComponentsInChildren<SpriteRenderer>()[0];
			bool shown = behavior.gameObject.activeSelf && sprite.enabled && sprite.sprite != null;
			bool selected = false;
			foreach (SelectedUnitBehavior toggle in gameController.nonStaticSelectedUnitsContent.GetComponentsInChildren<SelectedUnitBehavior>()) {
				if (toggle.getSelectedUnit() == unit) selected = true;
			}
			Vertex position = unit.getPosition();
			screen.AppendLine("unit " + unit.getID() + " " + unit.getClass().getName() + " at (" + (int)position.x() + ", " + (int)position.y() + ", " + (int)position.z() + ") speed " + (int)unit.getCurrentSpeed() + " sprite " + (shown ? "shown" : "hidden") + (selected ? " selected" : ""));
		}
		if (gameController.nonStaticUnitInfoPanel.activeSelf) {
			foreach (Toggle toggle in gameController.nonStaticSelectedUnitsContent.GetComponentsInChildren<Toggle>()) {
				screen.AppendLine("toggle " + toggle.transform.FindChild("UnitName").GetComponent<Text>().text + (toggle.isOn ? " on" : " off"));
			}
			foreach (Text text in gameController.nonStaticInfoSelectedUnitContent.GetComponentsInChildren<Text>()) {
				screen.AppendLine("info " + text.text);
			}
			foreach (Transform row in gameController.nonStaticModulesContent.transform) {
				Transform image = row.FindChild("Image");
				screen.AppendLine("module " + image.FindChild("Name").GetComponent<Text>().text + " colour " + row.GetComponent<Image>().color
					+ flag(image, "Destroyed") + flag(image, "Firing") + flag(image, "Disabled")
					+ (image.FindChild("Important").gameObject.activeSelf ? " " + image.FindChild("Important/Text").GetComponent<Text>().text : "")
					+ (row.FindChild("Power").gameObject.activeSelf ? " Power" : ""));
			}
			foreach (GameObject panel in ModuleGrid.modulesPanels) {
				foreach (Transform widget in panel.transform) {
					RectTransform rect = widget.GetComponent<RectTransform>();
					screen.AppendLine("grid " + widget.gameObject.name + " at (" + (int)rect.localPosition.x + ", " + (int)rect.localPosition.y + ") size (" + (int)rect.sizeDelta.x + ", " + (int)rect.sizeDelta.y + ") colour " + widget.GetComponent<Image>().color);
				}
			}
		}
		Vector3 centre = Converter.gameCooToMeters(new GameVertex(Camera.main.transform.position)).getVector();
		screen.AppendLine("view centre (" + (int)centre.x + ", " + (int)centre.y + "), height " + (int)Converter.gameCooToMeters(2 * Camera.main.orthographicSize) + " m");
		screen.AppendLine("game speed " + gameController.nonStaticGameSpeedText.GetComponent<Text>().text + (gameController.nonStaticPauseText.activeSelf ? ", paused" : ""));
		return screen.ToString();
	}

	private static string flag(Transform image, string name) {
		return image.FindChild(name).gameObject.activeSelf ? " " + name : "";
	}
}
