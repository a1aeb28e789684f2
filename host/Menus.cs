using System.Linq;
using UnityEngine;
using static Build;

// The scenes of the game, built from src/'s classes as the engine would load them.
static partial class Scenes
{
	static readonly Vector3 Button = new Vector3(19, 9.5f, 1);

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
		if (int.TryParse(level, out int n) && n >= 10 && n <= 19) { Race(n - 10); return true; }
		return false;
	}

	static Camera OrthoCamera() { return Cam("Main Camera", null, new Vector3(0, 0, -10), true, 50); }

	static Transform Group(string name, Transform parent, string box, string tag, Vector3 boxPosition)
	{
		Transform g = Obj(name, parent).transform;
		Box(box, tag, g, boxPosition, Button);
		return g;
	}

	static void MainMenu()
	{
		Menu1 m = OrthoCamera().gameObject.AddComponent<Menu1>();
		Transform root = Obj("menu").transform;
		m.drive_left_group = Obj("drive_left_group", root).transform;
		m.drive_right_group = Obj("drive_right_group", root).transform;
		m.selectCarGroup = Group("selectCarGroup", m.drive_left_group, "selectCar", "selectCar", Vector3.zero);
		m.selectCarGroup.localPosition = new Vector3(0, 10, 0);
		m.deselectCarGroup = Group("deselectCarGroup", m.drive_left_group, "deselectCar", "deselectCar", Vector3.zero);
		m.deselectCarGroup.localPosition = new Vector3(0, -5, 0);
		m.selectMapGroup = Group("selectMapGroup", m.drive_right_group, "selectTrack", "selectTrack", Vector3.zero);
		m.selectMapGroup.localPosition = new Vector3(0, 10, 0);
		m.deselectMapGroup = Group("deselectMapGroup", m.drive_right_group, "deselectMap", "deselectMap", Vector3.zero);
		m.deselectMapGroup.localPosition = new Vector3(0, -5, 0);
		Inactive(m.deselectCarGroup.gameObject);
		Inactive(m.deselectMapGroup.gameObject);
		m.selectFreestyleGroup = Obj("selectFreestyleGroup", root).transform;
		m.freestylePlane = Box("freestylePlane", "modeDrive", m.selectFreestyleGroup, Vector3.zero, Button).transform;
		m.selectLevelGroup = Obj("selectLevelGroup", root).transform;
		m.levelPlane = Box("levelPlane", "modeLevel", m.selectLevelGroup, Vector3.zero, Button).transform;
		m.moreTabGroup = Obj("moreTabGroup", root).transform;
		m.moreGroup = Obj("moreGroup", m.moreTabGroup).transform;
		m.morePlane = Box("morePlane", "moreTab", m.moreGroup, Vector3.zero, Button).transform;
		m.shopGroup = Group("shopGroup", m.moreTabGroup, "shop", "moreShop", Vector3.zero);
		m.tuningGroup = Group("tuningGroup", m.moreTabGroup, "tuning", "moreTuning", Vector3.zero);
		m.statsGroup = Group("statsGroup", m.moreTabGroup, "stats", "moreStats", Vector3.zero);
		m.exitButtonGroup = Group("exitButtonGroup", root, "exitButton", "exitButton", new Vector3(9.5f, 4.75f, 0));
		m.startObj = Inactive(Box("startObj", "start", root, Vector3.zero, Button));
		m.titleText = Inactive(Obj("titleText", root)).AddComponent<TextMesh>();
		m.titleText.text = "Loading...";
		m.carPrePlane = Obj("carPrePlane", root).transform;
		m.mapPrePlane = Obj("mapPrePlane", root).transform;
		m.carPrePlane.localScale = m.mapPrePlane.localScale = Button;
		m.carPreviewSpawn = Obj("carPreviewSpawn", root, new Vector3(-40, -20, 0)).transform;
		m.mapPreviewSpawn = Obj("mapPreviewSpawn", root, new Vector3(40, -20, 0)).transform;
		m.menuCarPrefabs = Prefabs("menuCar", 5);
		m.menuMapPrefabs = Prefabs("menuMap", 10);
		m.menuCarMaterials = Materials("car", 5);
		m.menuMapMaterials = Materials("map", 10);
		GameObject level = Prefab("levelButton");
		level.AddComponent<LevelButton>().numberText = Obj("numberText", level.transform).AddComponent<TextMesh>();
		Box("levelButtonPlane", "levelButton", level.transform, Vector3.zero, new Vector3(15, 15, 1));
		m.levelPrefab = level;
		Fill(m, root);
	}

	static void Picker(pickType kind)
	{
		Transform holder = Obj("cameraHolder").transform;
		Cam("Main Camera", holder, new Vector3(0, 2, 0), false, 30);
		Picker p = Obj("picker").AddComponent<Picker>();
		p.typeToPick = kind;
		p.guiSkin = new GUISkin();
		p.labelStyle = new GUIStyle();
		p.buttonStyle = new GUIStyle();
		p.fontArray = Fonts();
		p.arrowLeft = new Texture("arrowLeft");
		p.arrowRight = new Texture("arrowRight");
		p.exitTexture = new Texture("exit");
		p.cameraHolder = holder;
		p.objectPrefabArray = kind == pickType.car ? Prefabs("car", 5) : Prefabs("map", 10);
		p.objectSpawn = Obj("objectSpawn", null, new Vector3(0, 0, 20)).transform;
		p.boxPrefab = PickerBoxPrefab(kind == pickType.car ? "carPicker" : "mapPicker");
	}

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
		MapPicker p = Obj("mapPicker").AddComponent<MapPicker>();
		p.guiSkin = new GUISkin();
		p.fonts = Fonts();
		p.buttonStyle = new GUIStyle();
		p.arrowLeft = new Texture("arrowLeft");
		p.arrowRight = new Texture("arrowRight");
		p.cameraHolder = holder;
		p.mapPrefabArray = Prefabs("map", 5);
		p.mapSpawn = Obj("mapSpawn", null, new Vector3(0, 0, 20)).transform;
		p.boxPrefab = PickerBoxPrefab("carPicker");
	}

	static void TrackMenu()
	{
		menu m = OrthoCamera().gameObject.AddComponent<menu>();
		Transform root = Obj("trackMenu").transform;
		for (int i = 1; i <= 5; i++) Box("track0" + i, "track0" + i, root, new Vector3(-60 + 24 * (i - 1), 10, 0), Button);
		m.goObj = Inactive(Box("goObj", "start", root, new Vector3(60, -30, 0), Button));
		Fill(m, root);
	}

	static void TuningScene()
	{
		OrthoCamera();
		Tuning t = Obj("tuning").AddComponent<Tuning>();
		Transform root = t.transform;
		t.toLeftButtonGroup = Group("toLeftButtonGroup", root, "toLeftBox", "toLeft", Vector3.zero);
		t.toLeftBox = t.toLeftButtonGroup.Find("toLeftBox");
		t.toRightButtonGroup = Group("toRightButtonGroup", root, "toRightBox", "toRight", Vector3.zero);
		t.toRightBox = t.toRightButtonGroup.Find("toRightBox");
		var corner = new Vector3(9.5f, -4.75f, 0);
		t.motorButtonGroup = Group("motorButtonGroup", root, "motorButton", "tuningMotor", corner);
		t.chassisButtonGroup = Group("chassisButtonGroup", root, "chassisButton", "tuningChassis", corner);
		t.batteryButtonGroup = Group("batteryButtonGroup", root, "batteryButton", "tuningBattery", corner);
		t.wheelsButtonGroup = Group("wheelsButtonGroup", root, "wheelsButton", "tuningWheels", corner);
		t.buyButtonGroup = Group("buyButtonGroup", root, "buyButton", "buyItem", new Vector3(-9.5f, 4.75f, 0));
		Inactive(t.buyButtonGroup.gameObject);
		t.exitButtonGroup = Group("exitButtonGroup", root, "exitButton", "exitButton", new Vector3(-9.5f, -4.75f, 0));
		t.loadingText = Inactive(Obj("loadingText", root)).transform;
		t.carPictures = Prefabs("carPicture", 5);
		t.itemsMotor = Items(t, itemType.motor, "motorItemsHolder");
		t.itemsChassis = Items(t, itemType.chassis, "chassisItemsHolder");
		t.itemsBattery = Items(t, itemType.battery, "batteryItemsHolder");
		t.itemsWheels = Items(t, itemType.wheels, "wheelsItemsHolder");
		Fill(t);
	}

	// Four items of a type: ids 0..3, each with a cost, texts and a tapable button plane.
	static Transform[] Items(Tuning t, itemType type, string holderName)
	{
		Transform holder = Obj(holderName, t.transform).transform;
		int[] costs = { 0, 100, 250, 500 };
		return Enumerable.Range(0, 4).Select(id =>
		{
			GameObject go = Obj("item_" + type + id, holder);
			Item item = go.AddComponent<Item>();
			item.type = type;
			item.id = id;
			item.costs = costs[id];
			item.textName = type + " " + (id + 1);
			item.textBenefit = "+" + (id * 15) + "% " + type;
			item.buttonPlane = Box(type.ToString() + id, "tuningItem", go.transform, new Vector3(9.5f, -4.75f, 0), Button).transform;
			return go.transform;
		}).ToArray();
	}

	static void StatsScene()
	{
		OrthoCamera();
		MoreStats s = Obj("stats").AddComponent<MoreStats>();
		s.buyLevelGroup = Obj("buyLevelGroup", s.transform).transform;
		s.buyLevelPlane = Box("buyLevelPlane", "buyLevel", s.buyLevelGroup, Vector3.zero, Button).transform;
		s.exitButtonGroup = Group("exitButtonGroup", s.transform, "exitButton", "exitButton", new Vector3(9.5f, 4.75f, 0));
		s.loadingText = Inactive(Obj("loadingText", s.transform)).transform;
		Fill(s);
	}

	static void ErrorScene()
	{
		Error e = OrthoCamera().gameObject.AddComponent<Error>();
		Transform root = Obj("error").transform;
		e.errorArray = new[] { "The saved data was changed.", "The game data is damaged." };
		Box("exitButton", "exitButton", root, new Vector3(60, 30, 0), Button);
		Fill(e, root);
	}
}
