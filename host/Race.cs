/*
 * Builds one race scene. Race lays out the ground, spawn, cameras and scenery, and fills the level
 * object's three scripts with the vehicle prefabs, the HUD and checkpoint prefabs and five sets of
 * checkpoint spawn points. Each vehicle starts from Vehicle's shared parts, then gets wheel
 * colliders placed through Corner and Sides, its controller, and its suspension or track objects.
 * Inside each builder the named child objects are made before Fill runs, so Fill links those
 * objects rather than making new empty children.
 */
using System.Linq;
using UnityEngine;
using static Build;

// The race on map 0..9 (levels 10..19): the level object, cameras, the five vehicle prefabs in
// the order of the type enum, the HUD and checkpoint prefabs and the scenery the cameras check.
static partial class Scenes
{
	/// <summary>
	/// map is 0 to 9, since Build passes the level minus ten.
	/// </summary>
	static void Race(int map)
	{
		// A 1000 by 1 by 1000 box centred at y -0.5, so its top is at y 0.
		Box("ground", "ground", null, new Vector3(0, -0.5f, 0), new Vector3(1000, 1, 1000));
		// Half a unit above the ground's top.
		Transform spawn = Obj("carSpawn", null, new Vector3(0, 0.5f, 0)).transform;

		GameObject holder = Obj("cameraHolder", null, new Vector3(0, 22, -39.5f));
		// Perspective with a 60 degree view, at the holder's origin.
		Camera main = Cam("Main Camera", holder.transform, Vector3.zero, false, 60);
		holder.AddComponent<cameraController>();
		// Both follow scripts start disabled.
		holder.AddComponent<SmoothFollow>().enabled = false;
		holder.AddComponent<SmoothLookAt>().enabled = false;
		// Only map 2 gets the house and wall and the script that checks them.
		if (map == 2)
		{
			CheckTransparency see = holder.AddComponent<CheckTransparency>();
			see.cameraObj = main.transform;
			see.colliderArray = new[] { Box("house", "house", null, new Vector3(40, 5, 40), new Vector3(10, 10, 10)),
				Box("wall", "wall", null, new Vector3(60, 5, 40), new Vector3(10, 10, 10)) };
			see.blendArray_0 = new[] { Obj("houseBlend", null, new Vector3(40, 11, 40)) };
			// One material serves as matDiffuse and as the shared material of both boxes.
			see.matDiffuse = see.colliderArray[0].renderer.sharedMaterial = see.colliderArray[1].renderer.sharedMaterial = new Material("houseDiffuse");
			see.matTransparent = new Material("houseTransparent");
		}

		GameObject level = Obj("level");
		InitLevel init = level.AddComponent<InitLevel>();
		GUIScript gui = level.AddComponent<GUIScript>();
		Gamemanager game = level.AddComponent<Gamemanager>();
		init.carPrefabArray = new[] { Car(), Tank(), Crawler(), Drifter(), Bigfoot() };
		init.carSpawn = spawn;
		init.cameraHolder = holder.transform;
		init.hudPrefab = HudPrefab();
		init.checkpointSysPrefab = CheckpointSystem();
		// Five spawn sets, numbered 0 to 4.
		init.checkpoints = Enumerable.Range(0, 5).Select(CheckpointSpawns).ToArray();
		gui.guiSkin = new GUISkin();
		gui.fontArray = Fonts();
		gui.cameraHolder = holder;
		gui.firstPersonControls = Inactive(Obj("firstPersonControls"));
		gui.playerSpawn = Obj("playerSpawn", null, new Vector3(5, 1, 0));
		gui.player = Obj("player").transform;
		gui.playerCam = Obj("playerCam", null, new Vector3(15, 6, -15)).transform;
		game.mainCam = main.gameObject;
		// A second camera, hidden at first; Cam tags it MainCamera as well.
		game.exitCam = Inactive(Cam("exitCam", null, new Vector3(0, 30, -30), false, 60).gameObject);
		game.useParticles = true;

		CheckTransparency2 see2 = Obj("transparency").AddComponent<CheckTransparency2>();
		see2.theInitLevelScript = init;
		see2.cameraObj = main.transform;
		see2.triggerTags = new[] { "tree" };
		see2.fromMaterials = new[] { new Material("tree") };
		see2.toMaterials = new[] { new Material("treeTransparent") };
		// The tree's material is the same instance as fromMaterials[0].
		Box("tree", "tree", null, new Vector3(-40, 5, 40), new Vector3(4, 10, 4)).renderer.material = see2.fromMaterials[0];

		// Orthographic with size 100, placed 100 below and 300 behind the origin.
		Camera controls = Cam("controlsCamera", null, new Vector3(0, -100, -300), true, 100);
		// Retagged so only the race cameras keep the MainCamera tag that Cam gives.
		controls.tag = "Untagged";
		controls.farClipPlane = 50;
		CameraPosition layout = controls.gameObject.AddComponent<CameraPosition>();
		layout.leftGroup = Obj("leftGroup", controls.transform, new Vector3(0, 0, 10)).transform;
		// Both groups sit 10 in front of the camera, inside its far clip of 50.
		layout.rightGroup = Obj("rightGroup", controls.transform, new Vector3(0, 0, 10)).transform;

		GameObject fps = Obj("fps");
		// Report prints this GUIText's text whenever it changes.
		fps.AddComponent<GUIText>();
		fps.AddComponent<FPS>();
		// Just 0.01 above the ground's top, 60 ahead.
		Plasma plasma = Obj("plasma", null, new Vector3(0, 0.01f, 60)).AddComponent<Plasma>();
		plasma.scrollSpeedX = 0.1f;
		plasma.scrollSpeedY = 0.05f;
	}

	// Parts every vehicle has: body, sound, the upgrade reader, the checkpoint collider and the
	// in-car camera and see-through targets.
	static GameObject Vehicle(string name, type vehicle)
	{
		// Every vehicle gets mass 1000.
		GameObject prefab = Prefab(name);
		prefab.AddComponent<Rigidbody>().mass = 1000;
		prefab.AddComponent<AudioSource>();
		CarBehaviour behaviour = prefab.AddComponent<CarBehaviour>();
		behaviour.vehicle = vehicle;
		// The in-car camera point is 1.2 up and 0.5 forward.
		behaviour.carCamPos = Obj("carCamPos", prefab.transform, new Vector3(0, 1.2f, 0.5f)).transform;
		// A 1.6 by 1 by 4 body centred 0.5 up, so it spans x -0.8 to 0.8, y 0 to 1 and z -2 to 2;
		// it carries the checkpointCollider tag.
		Box("body", "checkpointCollider", prefab.transform, new Vector3(0, 0.5f, 0), new Vector3(1.6f, 1, 4));
		// The two targets sit at the front and rear ends of the body, z 2 and -2.
		Obj("targetTransparentFront", prefab.transform, new Vector3(0, 0.5f, 2));
		Obj("targetTransparentRear", prefab.transform, new Vector3(0, 0.5f, -2));
		return prefab;
	}

	// A wheel collider 0.65 above the ground under a vehicle at the spawn, outside the body box.
	static WheelCollider Wheel(GameObject vehicle, string name, float across, float along)
	{
		// across is the x offset and along the z offset, both in the vehicle's space.
		return Obj(name, vehicle.transform, new Vector3(across, 0.15f, along)).AddComponent<WheelCollider>();
	}

	/// <summary>
	/// First letter front or rear, second left or right.
	/// </summary>
	static readonly string[] Sides = { "fl", "fr", "rl", "rr" };

	// The point at that height over a corner of the body: fl, fr, rl or rr.
	static Vector3 Corner(string side, float height) { return new Vector3(side[1] == 'l' ? -1 : 1, height, side[0] == 'f' ? 1.5f : -1.5f); }

	static void Corners(GameObject vehicle)
	{
		foreach (string side in Sides)
		{
			// Corner maps fl to x -1, z 1.5 and rr to x 1, z -1.5, so these wheels sit outside the
			// body's 0.8 half-width.
			Vector3 corner = Corner(side, 0);
			Wheel(vehicle, side + "Collider", corner.x, corner.z);
		}
	}

	static void Backlights(out Material on, out Material off)
	{
		on = new Material("backlightOn");
		off = new Material("backlightOff");
	}

	static GameObject Car()
	{
		GameObject vehicle = Vehicle("car", type.car);
		Corners(vehicle);
		Controller controller = vehicle.AddComponent<Controller>();
		Backlights(out controller.matBacklightOn, out controller.matBacklightOff);
		// Runs after Corners, so any field named after a wheel collider gets that collider rather
		// than a new object.
		Fill(controller);
		// Each damper stands up on the body and its rod low by its wheel holder, so that the two
		// aim at each other as the holder swings.
		foreach (string side in Sides)
		{
			Obj(side + "Damper", vehicle.transform, Corner(side, 1.2f));
			Obj(side + "Rod", Obj(side + "WheelHolder", vehicle.transform).transform, Corner(side, 0.15f));
		}
		// Added after the dampers, rods and holders exist, so Fill finds them by name.
		Fill(vehicle.AddComponent<WheelPositions>());
		return vehicle;
	}

	static GameObject Tank()
	{
		GameObject vehicle = Vehicle("tank", type.tank);
		TankController controller = vehicle.AddComponent<TankController>();
		// Four per side at x 1 and -1, with z = i - 2.5: -1.5, -0.5, 0.5 and 1.5.
		for (int i = 1; i <= 4; i++)
		{
			Wheel(vehicle, "rCollider" + i, 1, i - 2.5f);
			Wheel(vehicle, "lCollider" + i, -1, i - 2.5f);
		}
		controller.clipIdle = new AudioClip("idle");
		controller.clipGo = new AudioClip("go");
		controller.clipMax = new AudioClip("max");
		controller.clipDown = new AudioClip("down");
		// Must run before the track setup below, which reads lCollider1 to lCollider4 from the
		// controller.
		Fill(controller);
		// The cannon sits at the front, 1.5 up.
		GameObject cannon = Obj("cannon", vehicle.transform, new Vector3(0, 1.5f, 2));
		CarBehaviour behaviour = vehicle.GetComponent<CarBehaviour>();
		behaviour.cannonParticles = cannon.AddComponent<ParticleSystem>();
		behaviour.cannonAudio = cannon.AddComponent<AudioSource>();
		VSensor2 sensor = vehicle.AddComponent<VSensor2>();
		sensor.dir = direction.z;
		// The left track runs over its four wheels and two upper points, front and rear.
		Hermite track = vehicle.AddComponent<Hermite>();
		track.wCollider1 = controller.lCollider1;
		track.wCollider2 = controller.lCollider2;
		track.wCollider3 = controller.lCollider3;
		track.wCollider4 = controller.lCollider4;
		// The upper points are on the left side, 1 up at z 2 and -2; vectorUp is 5 up between
		// them.
		track.t5 = Obj("t5", vehicle.transform, new Vector3(-1, 1, 2)).transform;
		track.t6 = Obj("t6", vehicle.transform, new Vector3(-1, 1, -2)).transform;
		track.vectorUp = Obj("vectorUp", vehicle.transform, new Vector3(-1, 5, 0)).transform;
		// Six weights each, one per track point.
		track.sWeight = new float[] { 1, 1, 1, 1, 1, 1 };
		track.tWeight = new float[] { 1, 1, 1, 1, 1, 1 };
		// Each track link is a prefab carrying Link and chain scripts.
		GameObject link = Prefab("link");
		link.AddComponent<Link>();
		link.AddComponent<chain>();
		track.link = link;
		track.theVSensorScript = sensor;
		track.tankObj = vehicle.transform;
		Fill(track);
		return vehicle;
	}

	static GameObject Crawler()
	{
		GameObject vehicle = Vehicle("crawler", type.crawler);
		Corners(vehicle);
		foreach (string side in Sides)
		{
			Vector3 corner = Corner(side, 0);
			// Each corner gets two more colliders 0.6 ahead and behind it: for fl, at z 2.1 and
			// 0.9.
			Wheel(vehicle, side + "WcForward", corner.x, corner.z + 0.6f);
			Wheel(vehicle, side + "WcBackward", corner.x, corner.z - 0.6f);
		}
		CrawlerController controller = vehicle.AddComponent<CrawlerController>();
		// Fill must give flWheel a transform before the next line moves it to the same spot as the
		// fl collider.
		Fill(controller);
		controller.flWheel.localPosition = new Vector3(-1, 0.15f, 1.5f);
		// The beam pivot is halfway out to the front left wheel and 0.6 up; lowerBeam sits 1
		// further left in the beam's space.
		GameObject arm = Obj("beam", vehicle.transform, new Vector3(-0.5f, 0.6f, 1.5f));
		beam beamScript = arm.AddComponent<beam>();
		beamScript.lowerBeam = Obj("lowerBeam", arm.transform, new Vector3(-1, 0, 0)).transform;
		beamScript.wheel = controller.flWheel;
		beamScript.beamholder = arm.transform;
		vehicle.AddComponent<VSensor>().carObj = vehicle.transform;
		return vehicle;
	}

	static GameObject Drifter()
	{
		GameObject vehicle = Vehicle("drifter", type.drifter);
		Corners(vehicle);
		VSensor2 sensor = vehicle.AddComponent<VSensor2>();
		// The drifter's sensor reads along x, where the tank's reads along z.
		sensor.dir = direction.x;
		DriftController controller = vehicle.AddComponent<DriftController>();
		controller.velocitySensor = sensor;
		Backlights(out controller.matBacklightOn, out controller.matBacklightOff);
		Fill(controller);
		Fill(vehicle.AddComponent<wheelPosDrift>());
		return vehicle;
	}

	static GameObject Bigfoot()
	{
		GameObject vehicle = Vehicle("bigfoot", type.bigfoot);
		Corners(vehicle);
		// The controller is filled before the WheelPosBigFoot script is added.
		Fill(vehicle.AddComponent<BigfootController>());
		WheelPosBigFoot wheels = vehicle.AddComponent<WheelPosBigFoot>();
		wheels.dampFactor = 5;
		// Front and rear suspension objects sit 0.5 up, each holding its axle 1.5 ahead or behind.
		wheels.frontAufhaengung = Obj("frontAufhaengung", vehicle.transform, new Vector3(0, 0.5f, 0)).transform;
		wheels.fAxle = Obj("fAxle", wheels.frontAufhaengung, new Vector3(0, 0, 1.5f)).transform;
		wheels.rearAufhaengung = Obj("rearAufhaengung", vehicle.transform, new Vector3(0, 0.5f, 0)).transform;
		wheels.rAxle = Obj("rAxle", wheels.rearAufhaengung, new Vector3(0, 0, -1.5f)).transform;
		// Each damper runs from the body down to its axle.
		foreach (string side in Sides)
		{
			Vector3 corner = Corner(side, 1.2f);
			Obj(side + "Damper0", vehicle.transform, corner);
			// Damper1 hangs on the front or rear axle at its corner's side, so fl's sits at (-1,
			// 0, 0) under fAxle.
			Obj(side + "Damper1", side[0] == 'f' ? wheels.fAxle : wheels.rAxle, new Vector3(corner.x, 0, 0));
			// Rod0 starts halfway out: fl's at (-0.5, 1.2, 1.5).
			Obj(side + "Rod0", vehicle.transform, new Vector3(corner.x * 0.5f, 1.2f, corner.z));
		}
		Fill(wheels);
		return vehicle;
	}

	static GameObject HudPrefab()
	{
		GameObject hud = Prefab("hud");
		Hud hudScript = hud.AddComponent<Hud>();
		// Orthographic with size 20, 10 behind the HUD root, and untagged like the controls
		// camera.
		Camera cam = Cam("hudCamera", hud.transform, new Vector3(0, 0, -10), true, 20);
		cam.tag = "Untagged";
		hudScript.cameraHud = cam;
		hudScript.mapMaterials = Materials("map", 10);
		hudScript.targetPos = Children(hud.transform, "target0", "target1", "target2");
		hudScript.cameraPlane = Obj("cameraPlane", hud.transform).transform;
		hudScript.cameraPlane.localScale = new Vector3(8, 8, 1);
		// For battery this makes action_battery_holder with button_battery and a box
		// button_battery_collider tagged actionBattPlus, plus bar_battery_holder with bar_battery,
		// bar_black_battery and symbol_battery; ammo and tyres follow the same pattern.
		foreach (var (holder, part, tag) in new[] { ("action_battery_holder", "battery", "actionBattPlus"), ("action_ammo_holder", "ammo", "actionAmmoPlus"), ("action_tyres_holder", "tyres", "actionTyresPlus") })
		{
			Transform group = Obj(holder, hud.transform).transform;
			Obj("button_" + part, group);
			Box("button_" + part + "_collider", tag, group, Vector3.zero, Vector3.one);
			Transform bars = Obj("bar_" + part + "_holder", hud.transform).transform;
			Children(bars, "bar_" + part, "bar_black_" + part, "symbol_" + part);
		}
		Transform fire = Obj("button_fire_holder", hud.transform).transform;
		Obj("button_fire", fire);
		Box("button_fire_collider", "fire", fire, Vector3.zero, Vector3.one);
		Transform final = Obj("finalTextHolder", hud.transform).transform;
		Obj("finalText", final).AddComponent<TextMesh>();
		Fill(hudScript);
		return hud;
	}

	static GameObject CheckpointSystem()
	{
		GameObject sys = Prefab("checkpointSystem");
		CheckPoint checkpoints = sys.AddComponent<CheckPoint>();
		checkpoints.checkpointHolder = Obj("checkpointHolder", sys.transform).transform;
		// One marker prefab per type, in the order points, action, time.
		checkpoints.checkpointArray = new[] { checkpointType.points, checkpointType.action, checkpointType.time }.Select(kind =>
		{
			GameObject marker = Prefab("marker_" + kind);
			marker.tag = "checkpoint";
			marker.transform.localScale = new Vector3(4, 4, 4);
			// Each marker is a 4 by 4 by 4 trigger box.
			marker.AddComponent<BoxCollider>().isTrigger = true;
			marker.AddComponent<CheckpointDetect>().currentType = kind;
			return marker;
		}).ToArray();
		return sys;
	}

	// Five spawn points in a row ahead of the car spawn.
	static GameObject CheckpointSpawns(int set)
	{
		GameObject spawns = Prefab("cpSpawns" + set);
		// Set 0 sits at x -8 and set 4 at x 8, 4 apart; each set has points 1 up at z 20, 35, 50,
		// 65 and 80.
		spawns.AddComponent<CPSpawns>().checkpoints = Enumerable.Range(0, 5)
			.Select(i => Obj("point" + i, spawns.transform, new Vector3((set - 2) * 4, 1, 20 + 15 * i)).transform).ToArray();
		return spawns;
	}
}
