/*
 * Turns a level key into a scene. Build picks the builder; each builder makes a camera, nests
 * groups and tagged, tapable boxes of the Button size under a root object, and assigns them and
 * any prefabs, materials, textures and styles to its script's fields. Assignments that need a
 * position, tag, active state or component come first, and most builders end with Fill, which
 * links each still-empty engine field to an object of the same name or creates one. Build returns
 * false for a key that has no builder.
 */
using System.Linq;
using UnityEngine;
using static Build;

// The scenes of the game, built from src/'s classes as the engine would load them.
static partial class Scenes
{
	/// <summary>
	/// Scale of the menu button boxes: 19 by 9.5 by 1.
	/// </summary>
	static readonly Vector3 Button = new Vector3(19, 9.5f, 1);

	/// <summary>
	/// Named keys map straight to builders; the numbers 10 to 19 start a race on map number minus
	/// ten, so "13" races on map 3, while "9", "20" or "abc" return false.
	/// </summary>
	public static bool Build(string level)
	{
		switch (level)
		{
			case "0": MainMenu(); return true;
			case "1": Picker(pickType.car); return true;
			case "2": Picker(pickType.map); return true;
			case "MapPicker": MapPickerScene(); return true;
			case "menu": TrackMenu(); return true;
			case "4": TuningScene(); return true;
			case "5": StatsScene(); return true;
			case "Error": ErrorScene(); return true;
		}
		if (!int.TryParse(level, out int number) || number < 10 || number > 19) return false;
		Race(number - 10);
		return true;
	}

	/// <summary>
	/// Orthographic with size 50, ten units back from the origin.
	/// </summary>
	static Camera OrthoCamera() { return Cam("Main Camera", null, new Vector3(0, 0, -10), true, 50); }

	/// <summary>
	/// Returns the group, not its box; the box sits at boxPosition inside the group.
	/// </summary>
	static Transform Group(string name, Transform parent, string box, string tag, Vector3 boxPosition)
	{
		Transform group = Obj(name, parent).transform;
		Box(box, tag, group, boxPosition, Button);
		return group;
	}

	static void MainMenu()
	{
		// The menu script sits on the camera, so its own root is the camera, not the menu tree.
		Menu1 mainMenu = OrthoCamera().gameObject.AddComponent<Menu1>();
		Transform root = Obj("menu").transform;
		mainMenu.drive_left_group = Obj("drive_left_group", root).transform;
		mainMenu.drive_right_group = Obj("drive_right_group", root).transform;
		mainMenu.selectCarGroup = Group("selectCarGroup", mainMenu.drive_left_group, "selectCar", "selectCar", Vector3.zero);
		// On each side the select group sits 10 up and the deselect group 5 down.
		mainMenu.selectCarGroup.localPosition = new Vector3(0, 10, 0);
		mainMenu.deselectCarGroup = Group("deselectCarGroup", mainMenu.drive_left_group, "deselectCar", "deselectCar", Vector3.zero);
		mainMenu.deselectCarGroup.localPosition = new Vector3(0, -5, 0);
		mainMenu.selectMapGroup = Group("selectMapGroup", mainMenu.drive_right_group, "selectTrack", "selectTrack", Vector3.zero);
		mainMenu.selectMapGroup.localPosition = new Vector3(0, 10, 0);
		mainMenu.deselectMapGroup = Group("deselectMapGroup", mainMenu.drive_right_group, "deselectMap", "deselectMap", Vector3.zero);
		mainMenu.deselectMapGroup.localPosition = new Vector3(0, -5, 0);
		// Only the select groups start shown.
		Inactive(mainMenu.deselectCarGroup.gameObject);
		Inactive(mainMenu.deselectMapGroup.gameObject);
		mainMenu.selectFreestyleGroup = Obj("selectFreestyleGroup", root).transform;
		mainMenu.freestylePlane = Box("freestylePlane", "modeDrive", mainMenu.selectFreestyleGroup, Vector3.zero, Button).transform;
		mainMenu.selectLevelGroup = Obj("selectLevelGroup", root).transform;
		mainMenu.levelPlane = Box("levelPlane", "modeLevel", mainMenu.selectLevelGroup, Vector3.zero, Button).transform;
		mainMenu.moreTabGroup = Obj("moreTabGroup", root).transform;
		mainMenu.moreGroup = Obj("moreGroup", mainMenu.moreTabGroup).transform;
		mainMenu.morePlane = Box("morePlane", "moreTab", mainMenu.moreGroup, Vector3.zero, Button).transform;
		mainMenu.shopGroup = Group("shopGroup", mainMenu.moreTabGroup, "shop", "moreShop", Vector3.zero);
		mainMenu.tuningGroup = Group("tuningGroup", mainMenu.moreTabGroup, "tuning", "moreTuning", Vector3.zero);
		mainMenu.statsGroup = Group("statsGroup", mainMenu.moreTabGroup, "stats", "moreStats", Vector3.zero);
		mainMenu.exitButtonGroup = Group("exitButtonGroup", root, "exitButton", "exitButton", new Vector3(9.5f, 4.75f, 0));
		// The start button starts hidden.
		mainMenu.startObj = Inactive(Box("startObj", "start", root, Vector3.zero, Button));
		mainMenu.titleText = Inactive(Obj("titleText", root)).AddComponent<TextMesh>();
		mainMenu.titleText.text = "Loading...";
		mainMenu.carPrePlane = Obj("carPrePlane", root).transform;
		mainMenu.mapPrePlane = Obj("mapPrePlane", root).transform;
		// Both preview planes take the button scale.
		mainMenu.carPrePlane.localScale = mainMenu.mapPrePlane.localScale = Button;
		mainMenu.carPreviewSpawn = Obj("carPreviewSpawn", root, new Vector3(-40, -20, 0)).transform;
		mainMenu.mapPreviewSpawn = Obj("mapPreviewSpawn", root, new Vector3(40, -20, 0)).transform;
		// Five car and ten map prefabs, each set with the same number of materials below.
		mainMenu.menuCarPrefabs = Prefabs("menuCar", 5);
		mainMenu.menuMapPrefabs = Prefabs("menuMap", 10);
		mainMenu.menuCarMaterials = Materials("car", 5);
		mainMenu.menuMapMaterials = Materials("map", 10);
		GameObject level = Prefab("levelButton");
		// The level button is a prefab: a LevelButton script with its number text and a 15 by 15
		// box tagged levelButton.
		level.AddComponent<LevelButton>().numberText = Obj("numberText", level.transform).AddComponent<TextMesh>();
		Box("levelButtonPlane", "levelButton", level.transform, Vector3.zero, new Vector3(15, 15, 1));
		mainMenu.levelPrefab = level;
		// root is passed because the script's own root is the camera, so Fill also searches the
		// menu tree and creates missing objects there.
		Fill(mainMenu, root);
	}

	/// <summary>
	/// Builds the car picker or the map picker: a perspective camera with a 30 degree view, 2 above
	/// its holder, and a spawn point 20 ahead.
	/// </summary>
	static void Picker(pickType kind)
	{
		Transform holder = Obj("cameraHolder").transform;
		Cam("Main Camera", holder, new Vector3(0, 2, 0), false, 30);
		Picker picker = Obj("picker").AddComponent<Picker>();
		picker.typeToPick = kind;
		picker.guiSkin = new GUISkin();
		picker.labelStyle = new GUIStyle();
		picker.buttonStyle = new GUIStyle();
		picker.fontArray = Fonts();
		picker.arrowLeft = new Texture("arrowLeft");
		picker.arrowRight = new Texture("arrowRight");
		picker.exitTexture = new Texture("exit");
		picker.cameraHolder = holder;
		// Five car prefabs or ten map prefabs, by kind.
		picker.objectPrefabArray = kind == pickType.car ? Prefabs("car", 5) : Prefabs("map", 10);
		picker.objectSpawn = Obj("objectSpawn", null, new Vector3(0, 0, 20)).transform;
		// The box prefab's tag follows the kind: carPicker or mapPicker.
		picker.boxPrefab = PickerBoxPrefab(kind == pickType.car ? "carPicker" : "mapPicker");
	}

	/// <summary>
	/// Like Box, but made as a prefab with no parent, 8 by 6 by 8, and carrying a PickerBox script.
	/// </summary>
	static GameObject PickerBoxPrefab(string tag)
	{
		GameObject box = Prefab("box");
		box.tag = tag;
		box.transform.localScale = new Vector3(8, 6, 8);
		box.AddComponent<BoxCollider>();
		box.AddComponent<PickerBox>();
		return box;
	}

	static void MapPickerScene()
	{
		Transform holder = Obj("cameraHolder").transform;
		Cam("Main Camera", holder, new Vector3(0, 2, 0), false, 30);
		MapPicker picker = Obj("mapPicker").AddComponent<MapPicker>();
		picker.guiSkin = new GUISkin();
		picker.fonts = Fonts();
		picker.buttonStyle = new GUIStyle();
		picker.arrowLeft = new Texture("arrowLeft");
		picker.arrowRight = new Texture("arrowRight");
		picker.cameraHolder = holder;
		// Five map prefabs in this scene.
		picker.mapPrefabArray = Prefabs("map", 5);
		picker.mapSpawn = Obj("mapSpawn", null, new Vector3(0, 0, 20)).transform;
		picker.boxPrefab = PickerBoxPrefab("carPicker");
	}

	static void TrackMenu()
	{
		menu trackMenu = OrthoCamera().gameObject.AddComponent<menu>();
		Transform root = Obj("trackMenu").transform;
		// Five boxes, track01 to track05, each tagged with its own name, in a row at y 10 spaced
		// 24 apart: x = -60, -36, -12, 12 and 36.
		for (int i = 1; i <= 5; i++) Box("track0" + i, "track0" + i, root, new Vector3(-60 + 24 * (i - 1), 10, 0), Button);
		// The go button starts hidden, down and to the right.
		trackMenu.goObj = Inactive(Box("goObj", "start", root, new Vector3(60, -30, 0), Button));
		Fill(trackMenu, root);
	}

	static void TuningScene()
	{
		OrthoCamera();
		Tuning tuning = Obj("tuning").AddComponent<Tuning>();
		Transform root = tuning.transform;
		tuning.toLeftButtonGroup = Group("toLeftButtonGroup", root, "toLeftBox", "toLeft", Vector3.zero);
		// Find succeeds at once because Group has just made the box under that name.
		tuning.toLeftBox = tuning.toLeftButtonGroup.Find("toLeftBox");
		tuning.toRightButtonGroup = Group("toRightButtonGroup", root, "toRightBox", "toRight", Vector3.zero);
		tuning.toRightBox = tuning.toRightButtonGroup.Find("toRightBox");
		// All four part buttons share this spot.
		var corner = new Vector3(9.5f, -4.75f, 0);
		tuning.motorButtonGroup = Group("motorButtonGroup", root, "motorButton", "tuningMotor", corner);
		tuning.chassisButtonGroup = Group("chassisButtonGroup", root, "chassisButton", "tuningChassis", corner);
		tuning.batteryButtonGroup = Group("batteryButtonGroup", root, "batteryButton", "tuningBattery", corner);
		tuning.wheelsButtonGroup = Group("wheelsButtonGroup", root, "wheelsButton", "tuningWheels", corner);
		tuning.buyButtonGroup = Group("buyButtonGroup", root, "buyButton", "buyItem", new Vector3(-9.5f, 4.75f, 0));
		// The buy button starts hidden.
		Inactive(tuning.buyButtonGroup.gameObject);
		tuning.exitButtonGroup = Group("exitButtonGroup", root, "exitButton", "exitButton", new Vector3(-9.5f, -4.75f, 0));
		tuning.loadingText = Inactive(Obj("loadingText", root)).transform;
		tuning.carPictures = Prefabs("carPicture", 5);
		tuning.itemsMotor = Items(tuning, itemType.motor, "motorItemsHolder");
		tuning.itemsChassis = Items(tuning, itemType.chassis, "chassisItemsHolder");
		tuning.itemsBattery = Items(tuning, itemType.battery, "batteryItemsHolder");
		tuning.itemsWheels = Items(tuning, itemType.wheels, "wheelsItemsHolder");
		// No parent is given, so Fill searches and creates under the tuning object, which is its
		// own root.
		Fill(tuning);
	}

	// Four items of a type: ids 0..3, each with a cost, texts and a tapable button plane.
	static Transform[] Items(Tuning tuning, itemType type, string holderName)
	{
		Transform holder = Obj(holderName, tuning.transform).transform;
		// Indexed by id: item 0 costs 0 and item 3 costs 500.
		int[] costs = { 0, 100, 250, 500 };
		return Enumerable.Range(0, 4).Select(id =>
		{
			GameObject itemObject = Obj("item_" + type + id, holder);
			Item item = itemObject.AddComponent<Item>();
			item.type = type;
			item.id = id;
			item.costs = costs[id];
			// Shown names count from 1: the motor item with id 2 reads "motor 3".
			item.textName = type + " " + (id + 1);
			// The benefit grows by 15 per id: id 2 gives "+30% motor".
			item.textBenefit = "+" + (id * 15) + "% " + type;
			// Each button box is named by type and id, such as motor2, and every item's box is
			// tagged tuningItem.
			item.buttonPlane = Box(type.ToString() + id, "tuningItem", itemObject.transform, new Vector3(9.5f, -4.75f, 0), Button).transform;
			return itemObject.transform;
		}).ToArray();
	}

	static void StatsScene()
	{
		OrthoCamera();
		MoreStats stats = Obj("stats").AddComponent<MoreStats>();
		stats.buyLevelGroup = Obj("buyLevelGroup", stats.transform).transform;
		stats.buyLevelPlane = Box("buyLevelPlane", "buyLevel", stats.buyLevelGroup, Vector3.zero, Button).transform;
		stats.exitButtonGroup = Group("exitButtonGroup", stats.transform, "exitButton", "exitButton", new Vector3(9.5f, 4.75f, 0));
		stats.loadingText = Inactive(Obj("loadingText", stats.transform)).transform;
		Fill(stats);
	}

	static void ErrorScene()
	{
		Error error = OrthoCamera().gameObject.AddComponent<Error>();
		Transform root = Obj("error").transform;
		error.errorArray = new[] { "The saved data was changed.", "The game data is damaged." };
		// No field holds this exit box; it is reached by its name or tag, as tap looks things up.
		Box("exitButton", "exitButton", root, new Vector3(60, 30, 0), Button);
		Fill(error, root);
	}
}
