// The level objects of jobs 23-29 (pickups, switches and moving platforms, obstacles, super rings, hints, the
// portal, colour triggers), made as the game's fields, names and tags ask and added to the kit's first story
// level. Objects stand beside the kit's path (x = 20), so only the contacts a test delivers reach them.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class LevelObjectScene {
	public static readonly Color BlueTint = new Color(0f, 0f, 1f, 1f), RedTint = new Color(1f, 0f, 0f, 1f), YellowTint = new Color(1f, 1f, 0f, 1f);

	public static string Level { get { return LevelNames.GetStoryLevelName(0); } }

	/// <summary>Loads the first story level (the kit's, with the environment's
	/// colours set) plus what build adds, and lets it run half a second.</summary>
	public static void Load(Action build = null) {
		GameScenes.Install();
		Host.Scene(Level, () => {
			GameScenes.BuildLevel();
			EnvironmentController env = Object.FindObjectOfType<EnvironmentController>();
			env.blueTint = env.blueLight = env.blueFog = BlueTint;
			env.redTint = env.redLight = env.redFog = RedTint;
			env.yellowTint = env.yellowLight = env.yellowFog = YellowTint;
			env.whiteFog = Color.white;
			build?.Invoke();
		});
		Host.Start(LevelNames.GetStoryLevelIndex(Level) + 1);
		Idle(0.5f);
	}

	public static GameObject Player { get { return PlayerSingleton.Instance.gameObject; } }

	public static PlayerShooting Shooting { get { return Player.GetComponent<PlayerShooting>(); } }

	/// <summary>Frames with the kit's contacts, so the player stands on the floor.</summary>
	public static void Idle(float seconds) {
		GameScenes.Run(() => false, seconds);
	}

	public static void Enter(GameObject zone) {
		Host.TriggerEnter(zone, Player.GetComponent<Collider>());
	}

	public static void Exit(GameObject zone) {
		Host.TriggerExit(zone, Player.GetComponent<Collider>());
	}

	/// <summary>Into the kit's kill volume; true once a new player stands in the level.</summary>
	public static bool Die() {
		GameObject old = Player;
		Enter(GameObject.Find("Trigger_Respawn"));
		bool respawned = GameScenes.Run(() => PlayerSingleton.Instance != null && Player != old, 5f);
		Idle(0.5f);
		return respawned;
	}

	/// <summary>Through the kit's checkpoint: the object states are saved.</summary>
	public static void ReachCheckpoint() {
		Enter(GameObject.Find("Checkpoint"));
		Idle(0.1f);
	}

	/// <summary>The pause menu's Reload: everything back to the level's start.</summary>
	public static void Reload() {
		GameObject old = Player;
		ReloadManager.Instance.ReloadLevel();
		GameScenes.Run(() => PlayerSingleton.Instance != null && Player != old, 5f);
		Idle(0.5f);
	}

	/// <summary>A shot of the type ("Speedy", "Bouncy", "Sticky") from the player's gun hits target.</summary>
	public static void Shoot(GameObject target, string type) {
		PlayerProjectile[] flying = Object.FindObjectsOfType<PlayerProjectile>();
		Player.GetComponentInChildren<ProjectileManager>().Fire(type, target.transform.position);
		GameObject shot = Object.FindObjectsOfType<PlayerProjectile>().Except(flying).Single().gameObject;
		Host.CollisionEnter(target, shot, Vector3.back);
		Host.CollisionEnter(shot, target, Vector3.forward);
		Idle(0.1f);
	}

	public static GameObject Zone<T>(string name, float z, Action<T> set = null) where T : Component {
		GameObject go = GameScenes.Make(name, null, new Vector3(20f, 1f, z));
		GameScenes.Trigger(go, new Vector3(2f, 2f, 2f));
		T component = go.AddComponent<T>();
		set?.Invoke(component);
		return go;
	}

	public static PowerupPickup Pickup(PowerupPickup.PowerUpType type, float z) {
		GameObject go = Zone<PowerupPickup>(type + "Pickup", z);
		PowerupPickup pickup = go.GetComponent<PowerupPickup>();
		pickup.PowerupType = type;
		pickup.visuals = GameScenes.Make("Visuals", go.transform);
		return pickup;
	}

	/// <summary>A switch: walk-in when no colour is given, else shot by the matching colour.</summary>
	public static Switch Switch(float z, SwitchableObject target, bool blue = false, bool red = false, bool yellow = false) {
		GameObject go = GameScenes.Make("Switch", null, new Vector3(20f, 1f, z));
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		Switch s = go.AddComponent<Switch>();
		s.attachedObject = new[] { target };
		s.blueTrigger = blue;
		s.redTrigger = red;
		s.yellowTrigger = yellow;
		s.blueSwitch = SwitchPiece("BlueSwitch", go);
		s.redSwitch = SwitchPiece("RedSwitch", go);
		s.yellowSwitch = SwitchPiece("YellowSwitch", go);
		return s;
	}

	static GameObject SwitchPiece(string name, GameObject parent) {
		GameObject go = GameScenes.Make(name, parent.transform);
		SwitchPiece piece = go.AddComponent<SwitchPiece>();
		piece.anim = go.AddComponent<Animator>();
		piece.activationParticles = GameScenes.Make("Particles", go.transform).AddComponent<ParticleSystem>();
		return go;
	}

	/// <summary>A platform block (a "Modifiable" PlatformProperties) under a MovingPlatform that goes from its
	/// place to end at 0.5 a step, with its projection shown at the end.</summary>
	public static MovingPlatform MovingPlatform(Vector3 start, Vector3 end) {
		GameObject go = GameScenes.Make("MovingPlatform", null, start);
		MovingPlatform moving = go.AddComponent<MovingPlatform>();
		moving.endPoint = end;
		moving.normalSpeed = 0.5f;
		GameObject block = GameScenes.Make("Platform", go.transform);
		block.tag = "Modifiable";
		block.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 4f);
		block.AddComponent<MeshRenderer>().sharedMaterial = Host.Material("Block");
		block.AddComponent<PlatformProperties>();

		GameObject shown = GameScenes.Make("Projection", null, end);
		shown.AddComponent<MeshRenderer>().sharedMaterial = Host.Material("Projection");
		SwitchPlatformProjection projection = shown.AddComponent<SwitchPlatformProjection>();
		projection.platformTransform = block.transform;
		projection.mesh = shown.GetComponent<MeshRenderer>();
		projection.particles = GameScenes.Make("Particles", shown.transform);
		projection.particles.AddComponent<ParticleSystem>();
		projection.particles.AddComponent<ParticleSystemRenderer>().sharedMaterial = Host.Material("ProjectionParticles");
		GameScenes.Make("Sparks", projection.particles.transform).AddComponent<ParticleSystem>();
		moving.projection = projection;
		return moving;
	}

	/// <summary>An obstacle tagged "Obstacle": its wall (first child) shown by its activation area, struts, and the
	/// start and destroy effects.</summary>
	public static Obstacle Obstacle(Obstacle.obstacleType type, float z, bool randomise = false) {
		GameObject go = GameScenes.Make("Obstacle", null, new Vector3(20f, 1f, z));
		go.tag = "Obstacle";
		GameObject wall = GameScenes.Make("Wall", go.transform);
		wall.AddComponent<BoxCollider>().size = new Vector3(10f, 4f, 1f);
		ObstacleWallBehaviour behaviour = wall.AddComponent<ObstacleWallBehaviour>();
		foreach (string colour in new[] { "blue", "red", "yellow" }) {
			GameScenes.Inspect(behaviour, colour + "ParticleWall", GameScenes.Make(colour + "ParticleWall", wall.transform));
			GameScenes.Inspect(behaviour, colour + "ParticleFlare", GameScenes.Make(colour + "ParticleFlare", wall.transform));
		}
		behaviour.unkillableWallLasers = GameScenes.Make("Lasers", wall.transform);
		Zone<ObstacleActivation>("ActivationArea", z - 5f).transform.SetParent(go.transform);

		Obstacle obstacle = go.AddComponent<Obstacle>();
		obstacle.type = type;
		obstacle.randomise = randomise;
		foreach (string name in new[] { "startSpeedy", "startBouncy", "startSticky", "destroySpeedy", "destroyBouncy", "destroySticky" }) {
			GameObject effect = GameScenes.Make(name, go.transform);
			GameScenes.Make("Particles", effect.transform).AddComponent<ParticleSystem>();
			GameScenes.Inspect(obstacle, name, effect);
		}
		StrutColour strut = go.AddComponent<StrutColour>();
		strut.leftStrut = Strut("LeftStrut", go);
		strut.rightStrut = Strut("RightStrut", go);
		return obstacle;
	}

	static GameObject Strut(string name, GameObject parent) {
		GameObject go = GameScenes.Make(name, parent.transform);
		go.AddComponent<MeshRenderer>().materials = new[] { Host.Material("Frame"), Host.Material("Glow") };
		return go;
	}

	/// <summary>A super ring of type T: its trigger, the ring mesh with its particles, and the burn effect; the
	/// first child is a Ring's bounce target.</summary>
	public static T SuperRing<T>(float z, Vector3? target = null) where T : SuperChargedPower {
		GameObject go = GameScenes.Make(typeof(T).Name, null, new Vector3(20f, 1f, z));
		if (target.HasValue) GameScenes.Make("Target", go.transform, target.Value);
		GameScenes.Trigger(go, new Vector3(4f, 4f, 1f));
		GameObject ring = GameScenes.Make("Ring", go.transform);
		ring.AddComponent<MeshRenderer>().sharedMaterial = Host.Material("Ring");
		ring.AddComponent<ParticleSystem>();
		T power = go.AddComponent<T>();
		power.particleBurn = GameScenes.Make("Burn", go.transform);
		if (power is SuperSticky sticky) {
			sticky.ring = ring.transform;
			sticky.targetRotation = 90;
			GameScenes.Make("RotationHelper").AddComponent<RotationHelper>();
		}
		return power;
	}

	/// <summary>A hint on the hint canvas (made with the first hint: hints slide between x -500 and the centre,
	/// x 0) and its trigger.</summary>
	public static HintSystem Hint(float z, int deathsToShow = 0) {
		GameHintCanvas hints = Object.FindObjectOfType<GameHintCanvas>();
		if (hints == null) {
			hints = GameScenes.Make("GameHintCanvas").AddComponent<GameHintCanvas>();
			hints.transitionInPoint = GameScenes.Make("TransitionIn", hints.transform, new Vector3(-500f, 0f, 0f)).transform;
			hints.centrePoint = GameScenes.Make("Centre", hints.transform).transform;
		}
		GameObject hint = GameScenes.Make("Hint", hints.transform);
		hint.SetActive(false);
		return Zone<HintSystem>("HintTrigger", z, h => {
			h.hintObject = hint;
			GameScenes.Inspect(h, "DeathsToShow", deathsToShow);
		}).GetComponent<HintSystem>();
	}

	/// <summary>The end portal: its suction area beside "EndLevelPortal" and its "Pull Destination".</summary>
	public static PlayerSuction Portal(float z) {
		GameObject portal = GameScenes.Make("Portal", null, new Vector3(20f, 1f, z));
		GameScenes.Make("Pull Destination", GameScenes.Make("EndLevelPortal", portal.transform).transform, new Vector3(20f, 6f, z + 10f));
		PlayerSuction suction = Zone<PlayerSuction>("Suction", z).GetComponent<PlayerSuction>();
		suction.transform.SetParent(portal.transform);
		return suction;
	}

	public static GameObject Checkpoint(float z) {
		return GameScenes.Checkpoint("LaterCheckpoint", new Vector3(20f, 1f, z), new Vector3(2f, 2f, 2f));
	}
}
