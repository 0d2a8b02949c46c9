/*
 * Tests for the level objects: pickups and gun zones, switches and moving platforms, obstacles,
 * super rings, hints, the ending sequence and portal, and environment colours. Each test builds
 * its objects in the callback passed to LevelObjectScene.Load, which runs inside the level's scene
 * setup, so fields set there are in place before the objects first update. It then drives the
 * player with trigger contacts, shots and timed frames and asserts on the resulting object state.
 * Several tests also check that Host.Errors stays empty, so any error the game logs during the run
 * fails them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using S = LevelObjectScene;

/// <summary>Jobs 23-29: the level's objects in the kit's first story level.</summary>
public class LevelObjectTests : GameTest {
	/// <summary>
	/// The platform travels 10 units along z, from z 20 to z 30, at x 20 beside the kit's path. A
	/// switch at z 5 therefore never touches it except through a contact the test delivers.
	/// </summary>
	static readonly Vector3 PlatformStart = new Vector3(20f, 0f, 20f), PlatformEnd = new Vector3(20f, 0f, 30f);

	/// <summary>
	/// Projection colours the platform projection is expected to show for each switch colour.
	/// Blue's green channel is 100/255, about 0.39, while the environment's BlueTint has green 0. A
	/// matching blue projection therefore comes from the projection's own colour and not from the
	/// environment tint.
	/// </summary>
	static readonly Dictionary<string, Color> ProjectionTints = new Dictionary<string, Color> {
		{ "blue", new Color(0f, 100f / 255f, 1f, 1f) },
		{ "red", new Color(1f, 0f, 0f, 1f) },
		{ "yellow", new Color(1f, 1f, 0f, 1f) }
	};

	/// <summary>
	/// LevelObjectScene.Obstacle makes the wall as the obstacle's first child. If that order
	/// changes, index 0 returns another child and every obstacle assertion reads the wrong object.
	/// </summary>
	static GameObject Wall(Obstacle obstacle) {
		return obstacle.transform.GetChild(0).gameObject;
	}

	/// <summary>
	/// Finds the kit level's floor by name and reads its renderer material, where the environment
	/// writes _Tint and _EmissionStrength. Returns null if no object named "Floor" exists, and the
	/// following GetComponent call then throws.
	/// </summary>
	static Material Floor() {
		return GameObject.Find("Floor").GetComponent<Renderer>().material;
	}

	/// <summary>
	/// The gun is hidden first, then the pickup at z 4 grants Speedy and lights its blue icon. The
	/// mode stays clear until the gun pickup at z 6 shows the gun, selects Speedy and destroys
	/// itself. The Unity null check on gun detects that destroyed object.
	/// </summary>
	[Fact]
	public void Job23_PickupsGiveThePowerItsIconAndTheGun_RemovePowersAndHideGunTakeThem() {
		GameObject hide = null, gun = null, remove = null;
		PowerupPickup pickup = null;
		S.Load(() => {
			hide = S.Zone<HideGun>("HideGun", 2f);
			pickup = S.Pickup(PowerupPickup.PowerUpType.Speedy, 4f);
			gun = S.Zone<GunPickUp>("GunPickUp", 6f);
			remove = S.Zone<RemovePowers>("RemovePowers", 8f);
		});
		// Read once and reused: the player is not replaced in this test, so the same
		// PlayerShooting instance is asserted on throughout.
		PlayerShooting shooting = S.Shooting;
		GameObject blueIcon = ManagePowerUpUIElements.Instance.blueUI;
		Assert.False(blueIcon.activeSelf);

		S.Enter(hide);
		Assert.False(shooting.gun.activeSelf);

		S.Enter(pickup.gameObject);
		S.Idle(0.1f);
		Assert.True(shooting.hasSpeedy);
		Assert.True(blueIcon.activeSelf);
		Assert.False(pickup.visuals.activeSelf);
		Assert.Equal(PlayerShooting.firingMode.clear, shooting.GetCurrentFiringMode());

		S.Enter(gun);
		S.Idle(0.1f);
		Assert.True(shooting.gun.activeSelf);
		Assert.Equal(PlayerShooting.firingMode.Speedy, shooting.GetCurrentFiringMode());
		Assert.True(gun == null);

		S.Enter(remove);
		Assert.False(shooting.hasSpeedy);
		Assert.False(blueIcon.activeSelf);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Every child of the power-up UI is checked, not just the expected one. The named icon must be
	/// both active and have its Image enabled, and every other icon must fail one of those checks.
	/// The FilterController's powerString must equal the enum name, for example "Speedy".
	/// </summary>
	[Theory]
	[InlineData(PowerupPickup.PowerUpType.Speedy, "Blue", PlayerShooting.firingMode.Speedy)]
	[InlineData(PowerupPickup.PowerUpType.Bouncy, "Red", PlayerShooting.firingMode.bouncy)]
	[InlineData(PowerupPickup.PowerUpType.Sticky, "Yellow", PlayerShooting.firingMode.sticky)]
	public void Job23_EachPickupGivesItsOwnPowerIconAndScreenColour(PowerupPickup.PowerUpType type, string icon, PlayerShooting.firingMode mode) {
		PowerupPickup pickup = null;
		S.Load(() => pickup = S.Pickup(type, 4f));
		S.Enter(pickup.gameObject);
		S.Idle(0.1f);
		Assert.Equal(mode, S.Shooting.GetCurrentFiringMode());
		foreach (Transform each in ManagePowerUpUIElements.Instance.transform) {
			Assert.Equal(each.name == icon, each.gameObject.activeSelf && each.GetComponent<Image>().enabled);
		}
		Assert.Equal(type.ToString(), S.Player.GetComponentInChildren<FilterController>().powerString);
	}

	// 23. The gun's zones and pickups: only the player sets them off, and each leaves the gun ready for the next.

	[Fact]
	public void Job23_HideGunWaitsForThePlayer_AnotherColliderLeavesTheGunShown() {
		// The crate's contact is delivered to the zone directly, bypassing S.Enter. The gun must
		// stay shown until the player's own collider enters.
		GameObject hide = null, crate = null;
		S.Load(() => {
			hide = S.Zone<HideGun>("HideGun", 2f);
			crate = GameScenes.Make("Crate", null, new Vector3(20f, 1f, 2f));
			crate.AddComponent<BoxCollider>();
		});
		Host.TriggerEnter(hide, crate.GetComponent<Collider>());
		Assert.True(S.Shooting.gun.activeSelf);

		S.Enter(hide);
		Assert.False(S.Shooting.gun.activeSelf);
	}

	/// <summary>
	/// Both pickups are Speedy, so the second one re-adds a power the player already had once.
	/// blueGlow being off after RemovePowers and on again afterwards shows that the glow follows
	/// the power each time.
	/// </summary>
	[Fact]
	public void Job23_APowerPickedUpAgainAfterRemovePowersIsSelectedAgain() {
		PowerupPickup first = null, again = null;
		GameObject remove = null;
		S.Load(() => {
			first = S.Pickup(PowerupPickup.PowerUpType.Speedy, 4f);
			remove = S.Zone<RemovePowers>("RemovePowers", 6f);
			again = S.Pickup(PowerupPickup.PowerUpType.Speedy, 8f);
		});
		S.Enter(first.gameObject);
		S.Enter(remove);
		Assert.False(S.Shooting.blueGlow.activeSelf);

		S.Enter(again.gameObject);
		S.Idle(0.1f);
		Assert.Equal(PlayerShooting.firingMode.Speedy, S.Shooting.GetCurrentFiringMode());
		Assert.True(S.Shooting.blueGlow.activeSelf);
	}

	[Fact]
	public void Job23_AGunThatStartsHiddenIsShownByItsPickUpAndFires() {
		// The gun is hidden inside the build callback, so it is already inactive when the level
		// starts. EnablePower then grants Speedy without a pickup. After the gun pickup, one tap
		// of Mouse0 must leave exactly one PlayerProjectile in the scene.
		GameObject pickUp = null;
		S.Load(() => {
			Object.FindObjectOfType<PlayerShooting>().gun.SetActive(false);
			pickUp = S.Zone<GunPickUp>("GunPickUp", 6f);
		});
		S.Shooting.EnablePower("Speedy");

		S.Enter(pickUp);
		Host.Tap(KeyCode.Mouse0);
		S.Idle(0.1f);

		Assert.True(S.Shooting.gun.activeSelf);
		Assert.Single(Object.FindObjectsOfType<PlayerProjectile>());
		Assert.Empty(Host.Errors);
	}

	// With three blooms set, each all-powers arch passed plays all three to their end.
	[Fact]
	public void Job23_EachAllPowersArchPlaysItsThreeBlooms() {
		// Two All pickups at z 4 and z 8, each given its own parent tagged "AllPowers", which is
		// the parent tag the arch case is expected to key on.
		PowerupPickup[] arches = new PowerupPickup[2];
		S.Load(() => {
			for (int i = 0; i < 2; i++) {
				arches[i] = S.Pickup(PowerupPickup.PowerUpType.All, 4f * i + 4f);
				arches[i].transform.SetParent(GameScenes.Make("Arch").transform);
				arches[i].transform.parent.tag = "AllPowers";
			}
		});
		FilterController filters = S.Player.GetComponentInChildren<FilterController>();
		// Set after Load, so the flag is already in place when each arch is entered. For each
		// arch, bloom must be on one frame after entry, and collidedAllPower must clear within 2
		// seconds, meaning the three blooms have finished.
		filters.threeAllPowerBloom = true;
		foreach (PowerupPickup arch in arches) {
			S.Enter(arch.gameObject);
			Host.Frames(1);
			Assert.True(filters.bloom.enabled);
			Assert.True(GameScenes.Run(() => !filters.collidedAllPower, 2f));
		}
	}

	// The tutorial's start-up hexagon goes on opening past 0.8, where the level counts as started, and switches off at 1.
	[Fact]
	public void TutorialStartUpHexagonOpensFullyThenSwitchesOff() {
		// Runs without S.Load, because the tutorial level is not a story level. Only the tutorial
		// scene is registered, and Host.Start is called without an index.
		GameScenes.Install();
		Host.SetScenes("Tutorial_Level_1");
		Host.Scene("Tutorial_Level_1", GameScenes.BuildLevel);
		Host.Start();
		CameraFilterPack_AAA_SuperHexagon hexagon = S.Player.GetComponentInChildren<CameraFilterPack_AAA_SuperHexagon>();

		// startUpComplete must become true within 3 seconds, and the hexagon must switch off
		// within 1 second after that. Its final Radius must be in the range 1 to 1.1, showing it
		// opened fully before it was disabled.
		Assert.True(GameScenes.Run(() => S.Player.GetComponentInChildren<FilterController>().startUpComplete, 3f));
		Assert.True(GameScenes.Run(() => !hexagon.enabled, 1f));
		Assert.InRange(hexagon.Radius, 1f, 1.1f);
	}

	// The platform's ends are world points, also under a parent that stands elsewhere.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Job24_SwitchMovesItsPlatformAndShowsItsProjection_TriggerSwitchSendsItBack(bool underParent) {
		// The Holder sits at x 5. If the platform's ends were read as local positions under it,
		// the platform would stop at x 25 instead of x 20, and the position comparisons would
		// fail.
		MovingPlatform platform = null;
		Switch button = null;
		GameObject again = null;
		S.Load(() => {
			platform = S.MovingPlatform(PlatformStart, PlatformEnd);
			if (underParent) platform.transform.SetParent(GameScenes.Make("Holder", null, new Vector3(5f, 0f, 0f)).transform);
			button = S.Switch(5f, platform);
			again = S.Zone<TriggerSwitch>("TriggerSwitch", 8f, t => t.attachedObjects = new SwitchableObject[] { platform });
		});
		// The projection is shown in blue before any switch is pressed. After the walk-in switch
		// is entered, the platform must reach PlatformEnd within 2 seconds, the projection must
		// hide, and the switch's collider must turn off so it cannot be entered again.
		SwitchPlatformProjection projection = platform.projection;
		Assert.True(projection.mesh.enabled);
		Assert.Equal(ProjectionTints["blue"], projection.mesh.material.GetColor("_Color"));

		S.Enter(button.gameObject);
		Assert.True(GameScenes.Run(() => platform.transform.position == PlatformEnd, 2f));
		Assert.False(projection.mesh.enabled);
		Assert.False(button.GetComponent<BoxCollider>().enabled);

		// The TriggerSwitch lists the same platform in attachedObjects, and entering it must bring
		// the platform back to PlatformStart.
		S.Enter(again);
		Assert.True(GameScenes.Run(() => platform.transform.position == PlatformStart, 2f));
		Assert.Empty(Host.Errors);
	}

	// Blue takes the speedy shot, red the bouncy one, yellow the sticky one.
	[Theory]
	[InlineData("blue", "Speedy", true)]
	[InlineData("blue", "Bouncy", false)]
	[InlineData("red", "Bouncy", true)]
	[InlineData("red", "Sticky", false)]
	[InlineData("yellow", "Sticky", true)]
	[InlineData("yellow", "Speedy", false)]
	public void Job24_ColouredSwitchTakesOnlyTheMatchingShot(string colour, string shot, bool triggers) {
		// Each colour is tested with its matching shot and with one non-matching shot. After 1
		// second the platform must be at PlatformEnd only in the matching case, and must still be
		// at PlatformStart otherwise.
		MovingPlatform platform = null;
		Switch button = null;
		S.Load(() => {
			platform = S.MovingPlatform(PlatformStart, PlatformEnd);
			button = S.Switch(5f, platform, colour == "blue", colour == "red", colour == "yellow");
		});
		// A coloured switch must keep a solid collider so that the shot collides with it. The
		// projection must take that colour's tint from ProjectionTints.
		Assert.False(button.GetComponent<BoxCollider>().isTrigger);
		Assert.Equal(ProjectionTints[colour], platform.projection.mesh.material.GetColor("_Color"));

		S.Shoot(button.gameObject, shot);
		S.Idle(1f);
		Assert.Equal(triggers ? PlatformEnd : PlatformStart, platform.transform.position);
	}

	[Fact]
	public void Job24_TimedSwitchSendsThePlatformBackAfterItsTime() {
		// The switch has deactivateTime 3. At 2.5 seconds the platform must still be at its end.
		// Within the next 1.5 seconds, so by 4 seconds in, it must be back at its start, which
		// leaves time for the 10-unit return after the 3-second timer.
		MovingPlatform platform = null;
		Switch button = null;
		S.Load(() => {
			platform = S.MovingPlatform(PlatformStart, PlatformEnd);
			button = S.Switch(5f, platform);
			button.isTimed = true;
			button.deactivateTime = 3f;
		});
		S.Enter(button.gameObject);
		S.Idle(2.5f);
		Assert.Equal(PlatformEnd, platform.transform.position);
		Assert.True(GameScenes.Run(() => platform.transform.position == PlatformStart, 1.5f));
	}

	[Fact]
	public void Job25_ObstacleShownByItsAreaDiesOnlyToTheMatchingShot() {
		// The speedy obstacle's wall starts hidden and appears when the player enters the
		// ActivationArea, which sits 5 units before it at z 15. A Sticky shot leaves the wall's
		// collider on. A Speedy shot turns the collider off, shows destroySpeedy and turns the
		// left strut's Glow material (index 1) black.
		Obstacle obstacle = null;
		S.Load(() => obstacle = S.Obstacle(Obstacle.obstacleType.speedy, 20f));
		GameObject wall = Wall(obstacle);
		Assert.False(wall.activeSelf);

		S.Enter(obstacle.transform.Find("ActivationArea").gameObject);
		Assert.True(wall.activeSelf);

		S.Shoot(wall, "Sticky");
		Assert.True(wall.GetComponent<BoxCollider>().enabled);

		S.Shoot(wall, "Speedy");
		Assert.False(wall.GetComponent<BoxCollider>().enabled);
		Assert.True(obstacle.destroySpeedy.activeSelf);
		Assert.Equal(Color.black, obstacle.GetComponent<StrutColour>().leftStrut.GetComponent<Renderer>().materials[1].GetColor("_EmissionColor"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(Obstacle.obstacleType.bouncy, "Bouncy", true)]
	[InlineData(Obstacle.obstacleType.bouncy, "Speedy", false)]
	[InlineData(Obstacle.obstacleType.sticky, "Sticky", true)]
	[InlineData(Obstacle.obstacleType.sticky, "Bouncy", false)]
	[InlineData(Obstacle.obstacleType.unkillable, "Speedy", false)]
	public void Job25_WallDiesOnlyToItsOwnColour_UnkillableIsAlwaysShown(Obstacle.obstacleType type, string shot, bool dies) {
		// Only the unkillable type's wall is expected to be active before the area is entered.
		// After one shot, the collider must be off exactly when dies is true.
		Obstacle obstacle = null;
		S.Load(() => obstacle = S.Obstacle(type, 20f));
		GameObject wall = Wall(obstacle);
		Assert.Equal(type == Obstacle.obstacleType.unkillable, wall.activeSelf);

		S.Enter(obstacle.transform.Find("ActivationArea").gameObject);
		S.Shoot(wall, shot);
		Assert.Equal(dies, !wall.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void Job25_RandomisedObstacleTakesThePreviousColourDuringItsGracePeriod() {
		// Randomise is on. After entering the area the type must change to bouncy within 2.1
		// seconds, yet a Speedy shot still destroys the wall and plays destroyBouncy. During the
		// grace period the previous colour counts, while the effect shown is the new type's.
		Obstacle obstacle = null;
		S.Load(() => obstacle = S.Obstacle(Obstacle.obstacleType.speedy, 20f, true));
		S.Enter(obstacle.transform.Find("ActivationArea").gameObject);
		Assert.True(GameScenes.Run(() => obstacle.type == Obstacle.obstacleType.bouncy, 2.1f));

		S.Shoot(Wall(obstacle), "Speedy");
		Assert.False(Wall(obstacle).GetComponent<BoxCollider>().enabled);
		Assert.True(obstacle.destroyBouncy.activeSelf);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Job25_MovingObstacleTurnsBackOrStopsAtItsTarget(bool stopOnArrival) {
		// The block starts at x 40, z 0, with speed 5 and xAxis set, and the target zone is at z
		// 5. Entering the target with the player sets the block moving until its z reaches 5. The
		// block's own contact with the target is then delivered by hand.
		MovingObstacle block = null;
		GameObject target = null;
		S.Load(() => {
			block = GameScenes.Make("MovingBlock", null, new Vector3(40f, 1f, 0f)).AddComponent<MovingObstacle>();
			block.gameObject.AddComponent<BoxCollider>();
			block.xAxis = true;
			block.speed = 5f;
			target = S.Zone<MovingTarget>("Target", 5f, t => t.stopOnArrival = stopOnArrival);
		});
		S.Enter(target);
		Assert.True(GameScenes.Run(() => block.transform.position.z >= 5f, 2f));
		Host.TriggerEnter(target, block.GetComponent<Collider>());
		// With speed 5, 0.5 seconds covers 2.5 units. A block that turned back must therefore be
		// more than 2 units below the z it had on arrival, while a block with stopOnArrival must
		// keep that z exactly.
		float z = block.transform.position.z;
		S.Idle(0.5f);
		if (stopOnArrival) Assert.Equal(z, block.transform.position.z);
		else Assert.True(block.transform.position.z < z - 2f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job25_UnkillableObstaclePlaysOnlyWhileThePlayerIsNear() {
		// The controller starts at z 50, near enough for its piece to play: the animator is on,
		// the Reverse flag is set from reverseAnimation, and the lasers are shown. Moving the
		// controller to z 200 must switch the animator and lasers off within 0.3 seconds.
		UnkillableObstacleBehaviour piece = null;
		S.Load(() => {
			GameObject controller = GameScenes.Make("UnkillableObstacle", null, new Vector3(0f, 1f, 50f));
			controller.AddComponent<UnkillableObstacleController>();
			GameObject go = GameScenes.Make("Piece", controller.transform);
			go.AddComponent<Animator>();
			piece = go.AddComponent<UnkillableObstacleBehaviour>();
			piece.reverseAnimation = true;
			piece.particles = new[] { GameScenes.Make("Lasers", go.transform) };
		});
		Assert.True(piece.GetComponent<Animator>().enabled);
		Assert.True(Host.AnimatorFlag(piece.GetComponent<Animator>(), "Reverse"));
		Assert.True(piece.particles[0].activeSelf);

		piece.transform.parent.position = new Vector3(0f, 1f, 200f);
		S.Idle(0.3f);
		Assert.False(piece.GetComponent<Animator>().enabled);
		Assert.False(piece.particles[0].activeSelf);
	}

	[Fact]
	public void Job26_SuperRingsBoostThePlayerAndComeBackOnRespawn() {
		// Three rings at z 20, 25 and 30. The Ring's bounce target is placed 10 units straight
		// above it, at (20, 11, 25).
		SuperSpeedy speedy = null;
		Ring ring = null;
		SuperSticky sticky = null;
		S.Load(() => {
			speedy = S.SuperRing<SuperSpeedy>(20f);
			ring = S.SuperRing<Ring>(25f, new Vector3(20f, 11f, 25f));
			sticky = S.SuperRing<SuperSticky>(30f);
		});
		PlayerMovement movement = S.Player.GetComponent<PlayerMovement>();
		S.Enter(speedy.gameObject);
		Host.Frames(1);
		// Passing the speedy ring must double the player's maximum speed relative to
		// speedyMaxSpeed and disable the ring's collider, so it can be used only once per life.
		Assert.Equal(movement.speedyMaxSpeed * 2f, movement.currentMaxSpeed);
		Assert.False(speedy.GetComponent<BoxCollider>().enabled);

		S.Enter(ring.gameObject);
		Host.Frames(2);
		// Because the target lies straight up, the bounce velocity must be almost entirely
		// vertical: y above 100, and x and z below 0.01. bounceSpeed must clear again within 1.6
		// seconds.
		Vector3 velocity = S.Player.GetComponent<Rigidbody>().velocity;
		Assert.True(velocity.y > 100f && Mathf.Abs(velocity.x) < 0.01f && Mathf.Abs(velocity.z) < 0.01f);
		Assert.True(S.Player.GetComponent<AlterSpeed>().bounceSpeed);
		S.Idle(1.6f);
		Assert.False(S.Player.GetComponent<AlterSpeed>().bounceSpeed);

		S.Enter(sticky.gameObject);
		S.Idle(1f);
		// SuperRing sets targetRotation to 90. The player's gravity must then turn 90 degrees,
		// leaving almost no vertical component.
		Assert.Equal(90, S.Player.GetComponent<PlayerGravity>().zRotation);
		Assert.True(Mathf.Abs(Physics.gravity.normalized.y) < 0.01f);

		// A death must re-enable all three rings' colliders and restore downward gravity.
		Assert.True(S.Die());
		Assert.True(speedy.GetComponent<BoxCollider>().enabled && ring.GetComponent<BoxCollider>().enabled && sticky.GetComponent<BoxCollider>().enabled);
		Assert.True(Physics.gravity.normalized.y < -0.99f);
		Assert.Empty(Host.Errors);
	}

	// A ring stood with its right axis along the way: its turn is a roll, to the wall CalculateSlope reads for its rotation.
	[Theory]
	[InlineData(SuperSticky.Direction.Left, -90, -20f)]
	[InlineData(SuperSticky.Direction.Right, 90, 20f)]
	public void Job26_StickyRingsTurnThePlayerToTheSideOfTheirRotation(SuperSticky.Direction direction, int rotation, float gravityX) {
		// The ring is turned -90 degrees about y. Left with -90 must pull gravity to x = -20, and
		// Right with 90 to x = +20, compared to 2 decimal places.
		SuperSticky sticky = null;
		S.Load(() => {
			sticky = S.SuperRing<SuperSticky>(30f);
			sticky.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
			sticky.rotationDirection = direction;
			sticky.targetRotation = rotation;
		});
		S.Enter(sticky.gameObject);
		S.Idle(1f);
		Assert.Equal(gravityX, Physics.gravity.x, 2);
	}

	// What the player used and a checkpoint then saved stays used after a death; the pause menu's Reload brings all back.
	// The platform stops at its end, and goes again from its start once reset.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Job23To26_RespawnKeepsWhatTheCheckpointSaved_ReloadResetsAll(bool checkpointAfterUse) {
		// Each object is used once: the pickup, the walk-in switch (the platform is set to stop at
		// its end), the obstacle killed with a Speedy shot, and the speedy ring. The kit's
		// checkpoint is reached afterwards only in the true case.
		PowerupPickup pickup = null;
		Switch button = null;
		MovingPlatform platform = null;
		Obstacle obstacle = null;
		SuperSpeedy ring = null;
		S.Load(() => {
			pickup = S.Pickup(PowerupPickup.PowerUpType.Speedy, 3f);
			platform = S.MovingPlatform(PlatformStart, PlatformEnd);
			platform.stopAtDestination = true;
			button = S.Switch(5f, platform);
			obstacle = S.Obstacle(Obstacle.obstacleType.speedy, 20f);
			ring = S.SuperRing<SuperSpeedy>(30f);
		});
		S.Enter(pickup.gameObject);
		S.Enter(button.gameObject);
		S.Enter(obstacle.transform.Find("ActivationArea").gameObject);
		S.Shoot(Wall(obstacle), "Speedy");
		S.Enter(ring.gameObject);
		S.Idle(1f);
		if (checkpointAfterUse) S.ReachCheckpoint();

		Assert.True(S.Die());
		// With the checkpoint reached after use, the death must keep every used state. Without it,
		// the death must restore each object to how the level began.
		bool kept = checkpointAfterUse;
		Assert.Equal(kept, S.Shooting.hasSpeedy);
		Assert.Equal(kept, !pickup.visuals.activeSelf);
		Assert.Equal(kept, !button.GetComponent<BoxCollider>().enabled);
		Assert.Equal(kept ? PlatformEnd : PlatformStart, platform.transform.position);
		Assert.Equal(kept, !Wall(obstacle).GetComponent<BoxCollider>().enabled);
		Assert.Equal(kept, !ring.GetComponent<BoxCollider>().enabled);

		// Reload must restore everything whichever case ran. The wall must again be hidden with
		// its collider on, and entering the switch must send the platform from its start to its
		// end once more.
		S.Reload();
		Assert.True(pickup.visuals.activeSelf);
		Assert.True(button.GetComponent<BoxCollider>().enabled);
		Assert.Equal(PlatformStart, platform.transform.position);
		Assert.False(Wall(obstacle).activeSelf);
		Assert.True(Wall(obstacle).GetComponent<BoxCollider>().enabled);
		Assert.True(ring.GetComponent<BoxCollider>().enabled);
		S.Enter(button.gameObject);
		Assert.True(GameScenes.Run(() => platform.transform.position == PlatformEnd, 2f));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job27_HintSlidesInOnEnterAndOutAfterThePlayerLeaves() {
		// The hint starts at the canvas's TransitionIn point, x -500. Within 0.6 seconds of entry
		// it must be shown at the centre, (0, 0, 0).
		HintSystem hints = null;
		S.Load(() => hints = S.Hint(20f));
		GameObject hint = hints.hintObject;
		Assert.Equal(-500f, hint.transform.position.x);

		S.Enter(hints.gameObject);
		S.Idle(0.6f);
		Assert.True(hint.activeSelf);
		Assert.Equal(Vector3.zero, hint.transform.position);

		// After the player leaves, the hint must still be shown at 3.5 seconds and must be hidden,
		// back at x -500, by 4.6 seconds.
		S.Exit(hints.gameObject);
		S.Idle(3.5f);
		Assert.True(hint.activeSelf);
		S.Idle(1.1f);
		Assert.False(hint.activeSelf);
		Assert.Equal(-500f, hint.transform.position.x);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job27_HintNeedingADeathShowsOnlyAfterOne_ARespawnHidesIt() {
		// The hint needs one death, so the first entry shows nothing. After a respawn the same
		// entry shows it, and the next death must hide it again.
		HintSystem hints = null;
		S.Load(() => hints = S.Hint(20f, 1));
		S.Enter(hints.gameObject);
		S.Idle(0.6f);
		Assert.False(hints.hintObject.activeSelf);

		S.Exit(hints.gameObject);
		Assert.True(S.Die());
		S.Enter(hints.gameObject);
		S.Idle(0.6f);
		Assert.True(hints.hintObject.activeSelf);

		Assert.True(S.Die());
		Assert.False(hints.hintObject.activeSelf);
	}

	[Fact]
	public void Job28_EndingSequenceValidatesTheScoreKeepsSplitsRecordsProgressAndGoesOn() {
		// A SectorTrigger with triggerId 1 at z 40 is entered before the ending, so its split is
		// recorded under sector 1.
		GameObject sector = null;
		S.Load(() => {
			sector = S.Zone<SectorTrigger>("Sector", 40f, t => t.triggerId = 1);
			GameScenes.Progress();
		});
		EndLevelScoring scoring = Object.FindObjectOfType<EndLevelScoring>();
		S.Enter(sector);
		S.Enter(GameObject.Find("EndingSequence"));
		S.Idle(0.1f);
		Assert.True(EnvironmentController.Instance.endingSequenceActived);
		Assert.True(GameObject.Find("EndingSequence").transform.Find("Walls").gameObject.activeSelf);
		// While the ending plays, pausing, respawning and reloading must all be off.
		Assert.False(Pause.allowPaused || Reset.Instance.AllowRespawn || Object.FindObjectOfType<LevelChanger>().allowReload);

		// The score screen must load within 60 seconds. The score must be valid and the level
		// unlocked in progress. After ActuallySaveSplitTimes, the saved sector ids for this level
		// must be exactly [1].
		Assert.True(GameScenes.Run(() => SceneManager.GetActiveScene().name == "ScoreScreen", 60f));
		Assert.True(scoring.validScore);
		Assert.True(PlayerProgressManager.Instance.CheckLevelUnlocked(LevelNames.GetStoryLevelIndex(S.Level)));
		scoring.ActuallySaveSplitTimes();
		Assert.Equal(new[] { 1 }, SQLInterface.LoadSectorTimes(S.Level).Select(s => s.sectorId));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job28_ADeathDuringTheEndingSequenceStillEndsTheLevel() {
		// A death 1 second into the ending must still respawn the player, and the level must still
		// reach the score screen.
		S.Load();
		S.Enter(GameObject.Find("EndingSequence"));
		S.Idle(1f);
		Assert.True(S.Die());
		Assert.True(GameScenes.Run(() => SceneManager.GetActiveScene().name == "ScoreScreen", 60f));
	}

	[Fact]
	public void Job28_WithoutALoadingManagerTheLevelManagerLoadsTheNextLevel() {
		// Once LoadingManager is destroyed, the ending must still change scenes; the test expects
		// the active scene's build index to become 2.
		S.Load();
		Object.Destroy(GameObject.Find("LoadingManager"));
		S.Enter(GameObject.Find("EndingSequence"));
		Assert.True(GameScenes.Run(() => SceneManager.GetActiveScene().buildIndex == 2, 60f));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job28_PortalPullsThePlayerWhileInside() {
		// The Pull Destination sits 5 units up and 10 units beyond the portal. While the player is
		// inside the portal zone, their velocity must point within about 26 degrees of it, since a
		// dot product above 0.9 means an angle under acos(0.9). onPortalPull must follow entry and
		// exit.
		PlayerSuction suction = null;
		S.Load(() => suction = S.Portal(70f));
		FilterController filters = S.Player.GetComponentInChildren<FilterController>();
		Vector3 toPortal = GameObject.Find("Pull Destination").transform.position - S.Player.transform.position;
		S.Enter(suction.gameObject);
		S.Idle(0.1f);
		Assert.True(filters.onPortalPull);
		Assert.True(Vector3.Dot(S.Player.GetComponent<Rigidbody>().velocity.normalized, toPortal.normalized) > 0.9f);

		S.Exit(suction.gameObject);
		Assert.False(filters.onPortalPull);
	}

	[Fact]
	public void Job28_PortalLightPulsesBetweenItsLeastAndMostBrightness() {
		// Both portal meshes share one "Portal" material. The pulse runs between brightness 1 and
		// 2 at speed 1, and the arms' emission red channel is sampled every frame for 2 seconds.
		EndPortalLighting lighting = null;
		S.Load(() => {
			lighting = S.Portal(70f).gameObject.AddComponent<EndPortalLighting>();
			lighting.portalCircle = GameScenes.Make("Circle", lighting.transform);
			lighting.portalArms = GameScenes.Make("Arms", lighting.transform);
			lighting.portalCircle.AddComponent<MeshRenderer>().sharedMaterial = lighting.portalArms.AddComponent<MeshRenderer>().sharedMaterial = Host.Material("Portal");
			lighting.minBrightness = 1f;
			lighting.maxBrightness = 2f;
			lighting.emissionSpeed = 1f;
		});
		List<float> seen = new List<float>();
		GameScenes.Run(() => { seen.Add(lighting.portalArms.GetComponent<Renderer>().material.GetColor("_EmissionColor").r); return false; }, 2f);
		// The expected values are mapped to gamma space, so 1 stays 1 and 2 becomes about 1.35,
		// and are compared to one decimal place.
		Assert.Equal(Mathf.LinearToGammaSpace(1f), seen.Min(), 1);
		Assert.Equal(Mathf.LinearToGammaSpace(2f), seen.Max(), 1);
	}

	[Fact]
	public void Job29_ColourTriggerAndCheckpointsChangeTheEnvironmentColourAndGlow() {
		// The colour trigger at z 5 switches to red. The kit's checkpoint keeps red with no glow,
		// while the later checkpoint at z 20 moves to yellow. Its emission must start above 2 and
		// fall below 1 within another 1.5 seconds.
		GameObject trigger = null, secondCheckpoint = null;
		S.Load(() => {
			trigger = S.Zone<EnvironmentColorChangeTrigger>("ColourChange", 5f, t => GameScenes.Inspect(t, "switchColor", EnvironmentController.EnvironmentColor.red));
			secondCheckpoint = S.Checkpoint(20f);
		});
		Light light = GameObject.Find("Lamp").GetComponentInChildren<Light>();
		Assert.Equal(S.BlueTint, Floor().GetColor("_Tint"));

		S.Enter(trigger);
		Assert.Equal(S.RedTint, Floor().GetColor("_Tint"));
		Assert.Equal(S.RedTint, RenderSettings.fogColor);
		Assert.Equal(S.RedTint, light.color);

		S.ReachCheckpoint();
		S.Idle(0.3f);
		Assert.Equal(S.RedTint, Floor().GetColor("_Tint"));
		Assert.Equal(0f, Floor().GetFloat("_EmissionStrength"));

		S.Enter(secondCheckpoint);
		S.Idle(0.3f);
		Assert.Equal(S.YellowTint, Floor().GetColor("_Tint"));
		Assert.True(Floor().GetFloat("_EmissionStrength") > 2f);
		S.Idle(1.5f);
		Assert.True(Floor().GetFloat("_EmissionStrength") < 1f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job29_AWhiteFirstColourTintsTheLevelWhite() {
		// initColor is set in the build callback, before the environment first applies its colour,
		// so the floor must start white instead of BlueTint.
		S.Load(() => Object.FindObjectOfType<EnvironmentController>().initColor = EnvironmentController.EnvironmentColor.white);
		Assert.Equal(Color.white, Floor().GetColor("_Tint"));
	}

	// The repeating glow turns to the next colour on its pulses, and goes on after a death and after a reload.
	[Fact]
	public void Job29_RepeatingGlowGoesOnAfterADeathAndAReload() {
		// The first pass runs after a death and the second after a reload. Each pass must see the
		// floor tint change within 2.6 seconds, so the glow's timer keeps running through both.
		S.Load(() => Object.FindObjectOfType<EnvironmentController>().repeatingGlow = true);
		foreach (System.Action restart in new System.Action[] { () => Assert.True(S.Die()), S.Reload }) {
			restart();
			Color before = Floor().GetColor("_Tint");
			S.Idle(2.6f);
			Assert.NotEqual(before, Floor().GetColor("_Tint"));
		}
	}

	[Fact]
	public void Job29_ReloadGoesBackToTheFirstColourAndTheNextCheckpointOnlyArms() {
		// From blue, the kit's checkpoint followed by the later one moves the level to red. After
		// Reload the level is blue again, and entering the later checkpoint alone must leave it
		// blue.
		GameObject secondCheckpoint = null;
		S.Load(() => secondCheckpoint = S.Checkpoint(20f));
		S.ReachCheckpoint();
		S.Enter(secondCheckpoint);
		Assert.Equal(S.RedTint, Floor().GetColor("_Tint"));

		S.Reload();
		Assert.Equal(S.BlueTint, Floor().GetColor("_Tint"));
		S.Enter(secondCheckpoint);
		Assert.Equal(S.BlueTint, Floor().GetColor("_Tint"));
	}

	// After a reload the drained colour is the level's own again.
	[Fact]
	public void Job29_CheckpointDrainFadesTheNewColourToWhite_ARespawnFinishesIt() {
		// With drain on, the later checkpoint fades the new red toward white. At 2.5 seconds red
		// is 1 and green lies between 0.2 and 0.8, partway from red (1, 0, 0) to white (1, 1, 1).
		GameObject secondCheckpoint = null;
		S.Load(() => {
			secondCheckpoint = S.Checkpoint(20f);
			Object.FindObjectOfType<EnvironmentController>().checkpointDrain = true;
		});
		S.ReachCheckpoint();
		S.Enter(secondCheckpoint);
		S.Idle(2.5f);
		Color halfway = Floor().GetColor("_Tint");
		Assert.True(halfway.r == 1f && halfway.g > 0.2f && halfway.g < 0.8f);

		// A death must finish the drain at once, leaving both the floor and the fog white.
		Assert.True(S.Die());
		Assert.Equal(Color.white, Floor().GetColor("_Tint"));
		Assert.Equal(Color.white, RenderSettings.fogColor);

		// After Reload, the same checkpoint route must give plain red again, without the leftover
		// white.
		S.Reload();
		S.ReachCheckpoint();
		S.Enter(secondCheckpoint);
		Assert.Equal(S.RedTint, Floor().GetColor("_Tint"));
	}
}
