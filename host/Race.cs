using System.Linq;
using UnityEngine;
using static Build;

// The race on map 0..9 (levels 10..19): the level object, cameras, the five vehicle prefabs in
// the order of the type enum, the HUD and checkpoint prefabs and the scenery the cameras check.
static partial class Scenes
{
	static void Race(int map)
	{
		Box("ground", "ground", null, new Vector3(0, -0.5f, 0), new Vector3(1000, 1, 1000));
		Transform spawn = Obj("carSpawn", null, new Vector3(0, 0.5f, 0)).transform;

		GameObject holder = Obj("cameraHolder", null, new Vector3(0, 22, -39.5f));
		Camera main = Cam("Main Camera", holder.transform, Vector3.zero, false, 60);
		holder.AddComponent<cameraController>();
		holder.AddComponent<SmoothFollow>().enabled = false;
		holder.AddComponent<SmoothLookAt>().enabled = false;
		if (map == 2)
		{
			CheckTransparency see = holder.AddComponent<CheckTransparency>();
			see.cameraObj = main.transform;
			see.colliderArray = new[] { Box("house", "house", null, new Vector3(40, 5, 40), new Vector3(10, 10, 10)) };
			see.blendArray_0 = new[] { Obj("houseBlend", null, new Vector3(40, 11, 40)) };
			see.matDiffuse = see.colliderArray[0].renderer.sharedMaterial = new Material("houseDiffuse");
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
		init.checkpoints = Enumerable.Range(0, 5).Select(CheckpointSpawns).ToArray();
		gui.guiSkin = new GUISkin();
		gui.fontArray = Fonts();
		gui.cameraHolder = holder;
		gui.firstPersonControls = Inactive(Obj("firstPersonControls"));
		gui.playerSpawn = Obj("playerSpawn", null, new Vector3(5, 1, 0));
		gui.player = Obj("player").transform;
		gui.playerCam = Obj("playerCam", null, new Vector3(15, 6, -15)).transform;
		game.mainCam = main.gameObject;
		game.exitCam = Inactive(Cam("exitCam", null, new Vector3(0, 30, -30), false, 60).gameObject);
		game.useParticles = true;

		CheckTransparency2 see2 = Obj("transparency").AddComponent<CheckTransparency2>();
		see2.theInitLevelScript = init;
		see2.cameraObj = main.transform;
		see2.triggerTags = new[] { "tree" };
		see2.fromMaterials = new[] { new Material("tree") };
		see2.toMaterials = new[] { new Material("treeTransparent") };
		Box("tree", "tree", null, new Vector3(-40, 5, 40), new Vector3(4, 10, 4)).renderer.material = see2.fromMaterials[0];

		Camera controls = Cam("controlsCamera", null, new Vector3(0, -100, -300), true, 100);
		controls.tag = "Untagged";
		controls.farClipPlane = 50;
		CameraPosition layout = controls.gameObject.AddComponent<CameraPosition>();
		layout.leftGroup = Obj("leftGroup", controls.transform, new Vector3(0, 0, 10)).transform;
		layout.rightGroup = Obj("rightGroup", controls.transform, new Vector3(0, 0, 10)).transform;

		GameObject fps = Obj("fps");
		fps.AddComponent<GUIText>();
		fps.AddComponent<FPS>();
		Plasma plasma = Obj("plasma", null, new Vector3(0, 0.01f, 60)).AddComponent<Plasma>();
		plasma.scrollSpeedX = 0.1f;
		plasma.scrollSpeedY = 0.05f;
	}

	// Parts every vehicle has: body, sound, the upgrade reader, the checkpoint collider and the
	// in-car camera and see-through targets.
	static GameObject Vehicle(string name, type vehicle)
	{
		GameObject v = Prefab(name);
		v.AddComponent<Rigidbody>().mass = 1000;
		v.AddComponent<AudioSource>();
		CarBehaviour behaviour = v.AddComponent<CarBehaviour>();
		behaviour.vehicle = vehicle;
		behaviour.carCamPos = Obj("carCamPos", v.transform, new Vector3(0, 1.2f, 0.5f)).transform;
		Box("body", "checkpointCollider", v.transform, new Vector3(0, 0.5f, 0), new Vector3(1.6f, 1, 4));
		Obj("targetTransparentFront", v.transform, new Vector3(0, 0.5f, 2));
		Obj("targetTransparentRear", v.transform, new Vector3(0, 0.5f, -2));
		return v;
	}

	// A wheel collider 0.65 above the ground under a vehicle at the spawn, outside the body box.
	static WheelCollider Wheel(GameObject v, string name, float x, float z)
	{
		return Obj(name, v.transform, new Vector3(x, 0.15f, z)).AddComponent<WheelCollider>();
	}

	static void Corners(GameObject v)
	{
		Wheel(v, "flCollider", -1, 1.5f);
		Wheel(v, "frCollider", 1, 1.5f);
		Wheel(v, "rlCollider", -1, -1.5f);
		Wheel(v, "rrCollider", 1, -1.5f);
	}

	static void Backlights(out Material on, out Material off)
	{
		on = new Material("backlightOn");
		off = new Material("backlightOff");
	}

	static GameObject Car()
	{
		GameObject v = Vehicle("car", type.car);
		Corners(v);
		Controller c = v.AddComponent<Controller>();
		Backlights(out c.matBacklightOn, out c.matBacklightOff);
		Fill(c);
		Fill(v.AddComponent<WheelPositions>());
		return v;
	}

	static GameObject Tank()
	{
		GameObject v = Vehicle("tank", type.tank);
		TankController c = v.AddComponent<TankController>();
		for (int i = 1; i <= 4; i++)
		{
			Wheel(v, "rCollider" + i, 1, i - 2.5f);
			Wheel(v, "lCollider" + i, -1, i - 2.5f);
		}
		c.clipIdle = new AudioClip("idle");
		c.clipGo = new AudioClip("go");
		c.clipMax = new AudioClip("max");
		c.clipDown = new AudioClip("down");
		Fill(c);
		GameObject cannon = Obj("cannon", v.transform, new Vector3(0, 1.5f, 2));
		CarBehaviour behaviour = v.GetComponent<CarBehaviour>();
		behaviour.cannonParticles = cannon.AddComponent<ParticleSystem>();
		behaviour.cannonAudio = cannon.AddComponent<AudioSource>();
		VSensor2 sensor = v.AddComponent<VSensor2>();
		sensor.dir = direction.z;
		// The left track runs over its four wheels and two upper points, front and rear.
		Hermite track = v.AddComponent<Hermite>();
		track.wCollider1 = c.lCollider1;
		track.wCollider2 = c.lCollider2;
		track.wCollider3 = c.lCollider3;
		track.wCollider4 = c.lCollider4;
		track.t5 = Obj("t5", v.transform, new Vector3(-1, 1, 2)).transform;
		track.t6 = Obj("t6", v.transform, new Vector3(-1, 1, -2)).transform;
		track.vectorUp = Obj("vectorUp", v.transform, new Vector3(-1, 5, 0)).transform;
		track.sWeight = new float[] { 1, 1, 1, 1, 1, 1 };
		track.tWeight = new float[] { 1, 1, 1, 1, 1, 1 };
		GameObject link = Prefab("link");
		link.AddComponent<Link>();
		link.AddComponent<chain>();
		track.link = link;
		track.theVSensorScript = sensor;
		track.tankObj = v.transform;
		Fill(track);
		return v;
	}

	static GameObject Crawler()
	{
		GameObject v = Vehicle("crawler", type.crawler);
		Corners(v);
		foreach (string corner in new[] { "fl", "fr", "rl", "rr" })
		{
			float x = corner[1] == 'l' ? -1 : 1, z = corner[0] == 'f' ? 1.5f : -1.5f;
			Wheel(v, corner + "WcForward", x, z + 0.6f);
			Wheel(v, corner + "WcBackward", x, z - 0.6f);
		}
		CrawlerController c = v.AddComponent<CrawlerController>();
		Fill(c);
		c.flWheel.localPosition = new Vector3(-1, 0.15f, 1.5f);
		GameObject arm = Obj("beam", v.transform, new Vector3(-0.5f, 0.6f, 1.5f));
		beam b = arm.AddComponent<beam>();
		b.lowerBeam = Obj("lowerBeam", arm.transform, new Vector3(-1, 0, 0)).transform;
		b.wheel = c.flWheel;
		b.beamholder = arm.transform;
		v.AddComponent<VSensor>().carObj = v.transform;
		return v;
	}

	static GameObject Drifter()
	{
		GameObject v = Vehicle("drifter", type.drifter);
		Corners(v);
		VSensor2 sensor = v.AddComponent<VSensor2>();
		sensor.dir = direction.x;
		DriftController c = v.AddComponent<DriftController>();
		c.velocitySensor = sensor;
		Backlights(out c.matBacklightOn, out c.matBacklightOff);
		Fill(c);
		Fill(v.AddComponent<wheelPosDrift>());
		return v;
	}

	static GameObject Bigfoot()
	{
		GameObject v = Vehicle("bigfoot", type.bigfoot);
		Corners(v);
		Fill(v.AddComponent<BigfootController>());
		WheelPosBigFoot w = v.AddComponent<WheelPosBigFoot>();
		w.dampFactor = 5;
		w.frontAufhaengung = Obj("frontAufhaengung", v.transform, new Vector3(0, 0.5f, 0)).transform;
		w.fAxle = Obj("fAxle", w.frontAufhaengung, new Vector3(0, 0, 1.5f)).transform;
		w.rearAufhaengung = Obj("rearAufhaengung", v.transform, new Vector3(0, 0.5f, 0)).transform;
		w.rAxle = Obj("rAxle", w.rearAufhaengung, new Vector3(0, 0, -1.5f)).transform;
		// Each damper runs from the body down to its axle.
		foreach (string side in new[] { "fl", "fr", "rl", "rr" })
		{
			float x = side[1] == 'l' ? -1 : 1, z = side[0] == 'f' ? 1.5f : -1.5f;
			Obj(side + "Damper0", v.transform, new Vector3(x, 1.2f, z));
			Obj(side + "Damper1", side[0] == 'f' ? w.fAxle : w.rAxle, new Vector3(x, 0, 0));
			Obj(side + "Rod0", v.transform, new Vector3(x * 0.5f, 1.2f, z));
		}
		Fill(w);
		return v;
	}

	static GameObject HudPrefab()
	{
		GameObject hud = Prefab("hud");
		Hud h = hud.AddComponent<Hud>();
		Camera cam = Cam("hudCamera", hud.transform, new Vector3(0, 0, -10), true, 20);
		cam.tag = "Untagged";
		h.cameraHud = cam;
		h.mapMaterials = Materials("map", 10);
		h.targetPos = Children(hud.transform, "target0", "target1", "target2");
		h.cameraPlane = Obj("cameraPlane", hud.transform).transform;
		h.cameraPlane.localScale = new Vector3(8, 8, 1);
		foreach (var (holder, part, tag) in new[] { ("action_battery_holder", "battery", "actionBattPlus"), ("action_ammo_holder", "ammo", "actionAmmoPlus"), ("action_tyres_holder", "tyres", "actionTyresPlus") })
		{
			Transform g = Obj(holder, hud.transform).transform;
			Obj("button_" + part, g);
			Box("button_" + part + "_collider", tag, g, Vector3.zero, Vector3.one);
			Transform bars = Obj("bar_" + part + "_holder", hud.transform).transform;
			Children(bars, "bar_" + part, "bar_black_" + part, "symbol_" + part);
		}
		Transform fire = Obj("button_fire_holder", hud.transform).transform;
		Obj("button_fire", fire);
		Box("button_fire_collider", "fire", fire, Vector3.zero, Vector3.one);
		Transform final = Obj("finalTextHolder", hud.transform).transform;
		Obj("finalText", final).AddComponent<TextMesh>();
		Fill(h);
		return hud;
	}

	static GameObject CheckpointSystem()
	{
		GameObject sys = Prefab("checkpointSystem");
		CheckPoint c = sys.AddComponent<CheckPoint>();
		c.checkpointHolder = Obj("checkpointHolder", sys.transform).transform;
		c.checkpointArray = new[] { checkpointType.points, checkpointType.action, checkpointType.time }.Select(t =>
		{
			GameObject marker = Prefab("marker_" + t);
			marker.tag = "checkpoint";
			marker.transform.localScale = new Vector3(4, 4, 4);
			marker.AddComponent<BoxCollider>().isTrigger = true;
			marker.AddComponent<CheckpointDetect>().currentType = t;
			return marker;
		}).ToArray();
		return sys;
	}

	// Five spawn points in a row ahead of the car spawn.
	static GameObject CheckpointSpawns(int set)
	{
		GameObject spawns = Prefab("cpSpawns" + set);
		spawns.AddComponent<CPSpawns>().checkpoints = Enumerable.Range(0, 5)
			.Select(i => Obj("point" + i, spawns.transform, new Vector3((set - 2) * 4, 1, 20 + 15 * i)).transform).ToArray();
		return spawns;
	}
}
