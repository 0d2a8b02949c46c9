/*
 * Play tests for jobs 16 to 22 in the kit's first story level. Each test builds that level through
 * PlayScene.Start, directly or through a helper, sometimes with extra platforms, walls or a pit.
 * It then feeds keys, mouse axes, controller input and contacts through Host and runs frames. Its
 * assertions cover the player's transform, rigidbody, movement and shooting state, and often
 * Host.Errors. GameTest gives every test a fresh world and data folder, so statics and saved times
 * start empty. Preferences are always set before PlayScene.Start in the tests that use them.
 */
using System;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests : GameTest {
	static void LookWithoutSmoothing(float sensitivity) {
		Preferences.SetFloatPreference(Preferences.Preference.MouseSensitivity, sensitivity);
		Preferences.SetBoolPreference(Preferences.Preference.LookSmoothing, false);
	}

	/// <summary>
	/// Drops y so jumps and falls don't count: a velocity of (3, -9, 4) gives 5.
	/// </summary>
	static float HorizontalSpeed() {
		Vector3 v = PlayScene.Body.velocity;
		return new Vector2(v.x, v.z).magnitude;
	}

	// 16. Move and look

	[Fact]
	public void Job16_MoveAndLook_TheMouseTurnsThePlayerAndWMovesItThatWayUpToTheSpeedCap() {
		// With sensitivity 2 and Mouse X at 1 for 15 frames, the test expects 2 × 15 = 30 degrees
		// of yaw.
		LookWithoutSmoothing(2f);
		PlayScene.Start();

		// PlayScene.Mouse runs 15 × 0.02 = 0.3 s of frames and then zeroes the axis, so turning
		// has ended before W is held.
		PlayScene.Mouse("Mouse X", 1f, 15);
		Vector3 from = PlayScene.Player.transform.position;
		// 0.6 s is 30 frames of 0.02 s, each followed by the kit's contacts, so the player walks
		// on the floor.
		PlayScene.Hold(KeyCode.W, 0.6f);
		Vector3 moved = PlayScene.Player.transform.position - from;

		Assert.Equal(30f, PlayScene.Player.transform.eulerAngles.y, 3);
		// Atan2(x, z) gives the heading measured from +z toward +x, so it should match the
		// 30-degree yaw within a degree.
		Assert.InRange(Math.Atan2(moved.x, moved.z) * 180 / Math.PI, 29, 31);
		Assert.InRange(HorizontalSpeed(), 11f, 13f);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Without invert, mouse up ends at -90; with invert it ends at +90. The first and third rows
	/// differ only in smoothing.
	/// </summary>
	[Theory]
	[InlineData(false, true, -90f)]
	[InlineData(true, true, 90f)]
	[InlineData(false, false, -90f)]
	public void Job16_Look_MouseUpPitchesUpOrDownWhenInvertedAndStopsAtTheClamp(bool invert, bool smoothing, float pitch) {
		Preferences.SetBoolPreference(Preferences.Preference.MouseInvertVertical, invert);
		Preferences.SetBoolPreference(Preferences.Preference.LookSmoothing, smoothing);
		PlayScene.Start();

		// 50 frames of input plus 0.5 s more run well past the clamp, so the pitch must sit
		// exactly at ±90 to one decimal.
		PlayScene.Mouse("Mouse Y", 1f, 50);
		PlayScene.Run(0.5f);

		Assert.Equal(pitch, PlayScene.Player.GetComponentInChildren<MouseLook>().currentXRotation, 1);
	}

	[Fact]
	public void Job16_SpeedCap_RisesAtOnceOnASpeedyFloorAndFallsTwoPerSecondAfter() {
		// Assigned inside the build callback, which runs while Start loads the scene.
		PlatformProperties speedy = null;
		PlayScene.Start(() => {
			// A 10 by 10 speedy floor with its top at y 0, centred at x 20, so Teleport to (20, 1,
			// 0) stands the player on it.
			speedy = PlayScene.Platform("Floor", new Vector3(20f, -0.5f, 0f), new Vector3(10f, 1f, 10f));
			speedy.speedy = true;
		});
		PlayScene.Teleport(new Vector3(20f, 1f, 0f));
		Assert.Equal(PlayScene.Movement.speedyMaxSpeed, PlayScene.Movement.currentMaxSpeed);

		// Teleport runs 0.1 s itself, so 1.1 s pass off the speedy floor: at two per second, 2.2
		// below speedyMaxSpeed.
		PlayScene.Teleport(new Vector3(0f, 1f, 0f));
		PlayScene.Run(1f);

		Assert.Equal(PlayScene.Movement.speedyMaxSpeed - 2.2f, PlayScene.Movement.currentMaxSpeed, 1);
	}

	[Fact]
	public void Job16_Walking_BobsTheCameraAndStandingStillSettlesIt() {
		PlayScene.Start();
		Transform camera = PlayScene.Player.GetComponentInChildren<Camera>().transform;
		float rest = camera.localPosition.y;

		Host.Key(KeyCode.W, true);
		// Host.Until runs frames until the bob exceeds half a unit or one second passes.
		Assert.True(Host.Until(() => camera.localPosition.y > rest + 0.5f, 1f));
		Host.Key(KeyCode.W, false);
		Host.Frames(2);

		// After only two frames without W, the camera must be back at exactly its resting height.
		Assert.Equal(rest, camera.localPosition.y);
	}

	// A hill's collider reports a steep part under the player after a flat one: the downhill force follows it.
	[Fact]
	public void Job16_SlopeForce_FollowsTheSlopeUnderfootWhileOnTheSameHill() {
		GameObject hill = null;
		PlayScene.Start(() => {
			hill = GameScenes.Make("Hill", null, new Vector3(20f, -0.5f, 0f));
			hill.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
		});
		// Added at runtime to the spawned player, so only this test's player has it.
		PlayScene.Player.AddComponent<SlopeAdjustment>();
		PlayScene.Player.transform.position = new Vector3(20f, 1f, 0f);

		// Host.Frames is used, not PlayScene.Run, so no kit floor contacts reach the player: only
		// these two, a flat contact and then a steep normal of about 45 degrees.
		Host.CollisionEnter(PlayScene.Player, hill, Vector3.up);
		Host.CollisionStay(PlayScene.Player, hill, new Vector3(0f, 0.7f, 0.71f));
		Host.Frames(10);

		Assert.True(PlayScene.Body.velocity.y < -10f);
	}

	// 17. Jump

	[Fact]
	public void Job17_Jump_SpaceLiftsThePlayerOffTheFloorAndItLandsAgain() {
		PlayScene.Start();

		// Space is held for 5 frames; 0.4 s after the press the player must be airborne at 3 to 5
		// units up.
		PlayScene.Hold(KeyCode.Space, 0.1f);
		PlayScene.Run(0.3f);
		Assert.False(PlayScene.Movement.grounded);
		Assert.InRange(PlayScene.Player.transform.position.y, 3f, 5f);

		PlayScene.Run(1.5f);
		Assert.True(PlayScene.Movement.grounded);
		Assert.Equal(GameScenes.StartPosition.y, PlayScene.Player.transform.position.y, 1);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Walked off then jump after 3 frames: jumps. After 15 frames: no jump. Jumped off first: no
	/// second jump.
	/// </summary>
	[Theory]
	[InlineData(false, 0.06f, true)]
	[InlineData(false, 0.3f, false)]
	[InlineData(true, 0.06f, false)]
	public void Job17_JumpInTheAir_OnlyWithinCoyoteTimeAfterWalkingOffAndNeverTwice(bool jumpedOff, float after, bool jumps) {
		PlayScene.Start();
		PlayScene.Teleport(new Vector3(0f, 1f, GameScenes.GapStartZ - 1f));
		if (jumpedOff) Host.Tap(KeyCode.Space);
		// The shift moves the player past the gap's start without running frames, so it leaves the
		// floor by walking off. When jumpedOff is set, it jumped first, while still on the floor.
		PlayScene.Player.transform.position += new Vector3(0f, 0f, 2f);
		PlayScene.Run(after);

		float before = PlayScene.Body.velocity.y;
		Host.Tap(KeyCode.Space);

		// A jump is judged by the rise in vertical speed across the tap, so any falling speed
		// beforehand doesn't matter.
		Assert.Equal(jumps, PlayScene.Body.velocity.y - before > 5f);
	}

	// In the air, a platform's reach pulls the player in, unless the player jumped from that platform.
	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void Job17_InTheAir_APlatformPullsThePlayerUnlessItJumpedFromIt(bool jumpedFromIt, bool pulled) {
		PlatformProperties from = null, other = null;
		PlayScene.Start(() => {
			from = PlayScene.Platform("Floor", new Vector3(20f, -0.5f, 0f), new Vector3(10f, 1f, 10f));
			other = PlayScene.Platform("Ledge", new Vector3(20f, 3f, 0f), Vector3.one);
		});
		// The reach trigger is a child of the player. This first TriggerStay, while the player
		// stands on the floor, reports the platform it will jump from.
		GameObject reach = GameScenes.Make("PlatformReach", PlayScene.Player.transform);
		reach.AddComponent<ForceToPlatform>();
		PlayScene.Teleport(new Vector3(20f, 1f, 0f));
		Host.TriggerStay(reach, from.GetComponent<Collider>());

		Host.Tap(KeyCode.Space);
		PlayScene.Run(0.2f);
		// Moving 3 along x puts both platforms, centred at x 20, on the player's -x side, so a
		// pull shows as x velocity below -0.5.
		PlayScene.Player.transform.position += new Vector3(3f, 0f, 0f);
		Collider passed = (jumpedFromIt ? from : other).GetComponent<Collider>();
		// The overlap is reported before each of 10 frames, as physics reports stays every step.
		for (int i = 0; i < 10; i++) {
			Host.TriggerStay(reach, passed);
			Host.Frames(1);
		}

		Assert.Equal(pulled, PlayScene.Body.velocity.x < -0.5f);
	}

	/// <summary>The player, in the air beside a sticky wall, touches it.</summary>
	static void StickToWall() {
		ModifiableWall wall = null;
		// The wall runs along z 5 to 15 at x 3. The player at (2, 4, 10) is in the air beside its
		// middle, and the contact normal points back toward the player.
		PlayScene.Start(() => wall = PlayScene.StickyWall(3f, 5f, 15f));
		PlayScene.Teleport(new Vector3(2f, 4f, 10f));
		Host.CollisionEnter(PlayScene.Player, wall.gameObject, Vector3.left);
	}

	[Fact]
	public void Job17_StickyWallJump_SpacePushesThePlayerOffAndAwayFromTheWall() {
		StickToWall();
		PlayScene.Run(0.2f);

		Host.Tap(KeyCode.Space);

		// Pushed away from the wall toward -x and upward.
		Assert.InRange(PlayScene.Body.velocity.x, -12f, -5f);
		Assert.InRange(PlayScene.Body.velocity.y, 5f, 12f);
	}

	// 18. Shoot

	static PlayerProjectile ShotInFlight() {
		// Pooled shots at rest keep zero velocity, so only a moving one counts; SingleOrDefault
		// throws if two move at once.
		return Object.FindObjectsOfType<PlayerProjectile>().SingleOrDefault(p => p.GetComponent<Rigidbody>().velocity != Vector3.zero);
	}

	[Fact]
	public void Job18_Shoot_FireSpeedySelectsThePowerAndLaunchesAPooledShotAtTheAimedPoint() {
		// The wall's near face is at z 20, so the aim point is on that face at camera height,
		// straight ahead.
		PlayScene.Start(() => PlayScene.Platform("Wall", new Vector3(0f, 5f, 20.5f), new Vector3(10f, 10f, 1f)));
		Transform muzzle = PlayScene.Player.GetComponentInChildren<ProjectileManager>().transform;
		// The muzzle is offset from the camera, so the direction check tells a shot aimed at the
		// hit point from one fired straight forward.
		muzzle.localPosition = new Vector3(0.4f, -0.3f, 0.5f);
		PlayScene.Shooting.EnablePower("Speedy");
		PlayScene.Shooting.EnablePower("Bouncy");

		Host.Tap(KeyCode.Mouse0);
		Assert.True(Host.Until(() => ShotInFlight() != null, 1f));

		Vector3 aimed = new Vector3(0f, PlayScene.Player.GetComponentInChildren<Camera>().transform.position.y, 20f);
		PlayerProjectile shot = ShotInFlight();
		Assert.Equal(PlayerShooting.firingMode.Speedy, PlayScene.Shooting.GetCurrentFiringMode());
		Assert.Equal(PlayerProjectile.ProjectileType.Speedy, shot.type);
		Vector3 toAim = (aimed - muzzle.position).normalized;
		// A dot product of 1 between unit vectors, to three decimals, means the shot flies
		// straight at the aimed point.
		Assert.Equal(1f, Vector3.Dot(shot.GetComponent<Rigidbody>().velocity.normalized, toAim), 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job18_APowerNotOwnedDoesNotFire() {
		PlayScene.Start();
		// Only Bouncy is owned, so Mouse0 must fire nothing and leave the mode on bouncy.
		PlayScene.Shooting.EnablePower("Bouncy");

		Host.Tap(KeyCode.Mouse0);
		PlayScene.Run(0.2f);

		Assert.Null(ShotInFlight());
		Assert.Equal(PlayerShooting.firingMode.bouncy, PlayScene.Shooting.GetCurrentFiringMode());
	}

	[Fact]
	public void Job18_ThePoolHoldsThreeShotsInFlightAndDropsAFourth() {
		PlayScene.Start();
		PlayScene.Shooting.EnablePower("Speedy");

		for (int i = 0; i < 4; i++) Host.Tap(KeyCode.Mouse0);
		PlayScene.Run(0.2f);

		// This counts every pooled shot, moving or not: four taps leave three.
		Assert.Equal(3, Object.FindObjectsOfType<PlayerProjectile>().Length);
	}

	// 19. Powered platforms

	static PlatformProperties ShootTheFloorAhead(KeyCode key, string power, bool locked = false) {
		// By the rate job 16 expects (sensitivity times frames), Mouse Y at -1 for 6 frames at
		// sensitivity 5 pitches the view 30 degrees down. That aims at the floor, which spans z -5
		// to 30.
		LookWithoutSmoothing(5f);
		PlatformProperties floor = null;
		PlayScene.Start(() => {
			floor = PlayScene.Platform("Floor", new Vector3(20f, -0.5f, 12.5f), new Vector3(10f, 1f, 35f));
			floor.Locked = locked;
		});
		PlayScene.Teleport(new Vector3(20f, 1f, 0f));
		PlayScene.Shooting.EnablePower(power);
		PlayScene.Mouse("Mouse Y", -1f, 6);
		Host.Tap(key);
		// PlayScene.Run's shot contacts deliver the hit to the floor during these 0.3 s.
		PlayScene.Run(0.3f);
		return floor;
	}

	[Fact]
	public void Job19_PoweredPlatforms_ASpeedyShotFloorSpeedsThePlayerUp() {
		PlatformProperties floor = ShootTheFloorAhead(KeyCode.Mouse0, "Speedy");
		Assert.Equal("speedy", floor.PlatformType());

		PlayScene.Hold(KeyCode.W, 1f);

		Assert.True(PlayScene.Movement.onSpeedy);
		Assert.InRange(HorizontalSpeed(), PlayScene.Movement.maxSpeed + 6f, PlayScene.Movement.speedyMaxSpeed + 2f);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(KeyCode.Mouse1, "Bouncy", false, "bouncy")]
	[InlineData(KeyCode.LeftShift, "Sticky", false, "sticky")]
	[InlineData(KeyCode.Mouse1, "Bouncy", true, "none")]
	public void Job19_AShotPowersThePlatformItHitsUnlessLocked(KeyCode key, string power, bool locked, string type) {
		Assert.Equal(type, ShootTheFloorAhead(key, power, locked).PlatformType());
	}

	[Theory]
	[InlineData(false, -0.6f, 0.8f)]
	[InlineData(true, 0f, 1f)]
	public void Job19_BounceOnContact_GoesAlongTheNormalOrStraightUpOffARamp(bool ramp, float x, float y) {
		PlatformProperties bouncer = null;
		PlayScene.Start(() => {
			bouncer = PlayScene.Platform("Bouncer", new Vector3(30f, 0f, 0f), Vector3.one);
			bouncer.bouncy = true;
			bouncer.ramp = ramp;
		});

		Host.CollisionEnter(PlayScene.Player, bouncer.gameObject, new Vector3(-0.6f, 0.8f, 0f));
		Host.Frames(1);

		Assert.Equal(1f, Vector3.Dot(PlayScene.Body.velocity.normalized, new Vector3(x, y, 0f)), 2);
		Assert.InRange(PlayScene.Body.velocity.magnitude, 15f, 20f);
	}

	/// <summary>
	/// Without landing, the doubled cap still holds 1.5 s after the bounce. Landing on the kit's
	/// Floor at 0.2 s ends it by 0.5 s.
	/// </summary>
	[Theory]
	[InlineData(false, 1.5f, true)]
	[InlineData(true, 0.5f, false)]
	public void Job19_BounceSpeedOffASuperchargedPlatformLastsTwoSecondsOrEndsOnLandingOnPlainGround(bool lands, float after, bool fast) {
		PlatformProperties bouncer = null;
		PlayScene.Start(() => {
			bouncer = PlayScene.Platform("Bouncer", new Vector3(30f, 0f, 0f), Vector3.one);
			bouncer.bouncy = bouncer.superCharged = true;
		});

		Host.CollisionEnter(PlayScene.Player, bouncer.gameObject, Vector3.up);
		PlayScene.Run(0.2f);
		if (lands) Host.CollisionEnter(PlayScene.Player, GameObject.Find("Floor"), Vector3.up);
		// Subtracting the 0.2 s already run makes the check happen at `after` seconds from the
		// bounce.
		PlayScene.Run(after - 0.2f);

		Assert.Equal(fast, PlayScene.Movement.currentMaxSpeed == 2 * PlayScene.Movement.speedyMaxSpeed);
	}

	[Fact]
	public void Job19_AnObstaclePushesThePlayerBack() {
		GameObject obstacle = null;
		PlayScene.Start(() => {
			obstacle = new GameObject("Obstacle");
			var part = new GameObject("Part");
			part.transform.SetParent(obstacle.transform);
			part.AddComponent<BoxCollider>();
			part.AddComponent<ObstacleEffect>();
		});
		GameObject touched = obstacle.transform.GetChild(0).gameObject;

		Host.CollisionEnter(PlayScene.Player, touched, Vector3.back);
		// Both sides of the contact are reported, as physics calls each collider's handler.
		Host.CollisionEnter(touched, PlayScene.Player, Vector3.forward);
		// The touched part is the child, but the recorded collider is expected to be its parent.
		Assert.Same(obstacle, FilterController.wallBoxCollider);
		Host.Frames(1);

		Assert.InRange(PlayScene.Body.velocity.z, -50f, -30f);
	}

	[Fact]
	public void Job19_StickyWall_HoldsThePlayerUpAndWMovesItAlongTheWall() {
		StickToWall();
		float y = PlayScene.Player.transform.position.y;
		PlayScene.Run(0.5f);
		Assert.True(PlayScene.Movement.onSticky);
		// Over 0.5 s the wall holds the player at the same height to two decimals, against
		// gravity.
		Assert.Equal(y, PlayScene.Player.transform.position.y, 2);

		PlayScene.Hold(KeyCode.W, 0.5f);

		// Starting at z 10, half a second of W must move the player 2 to 10 units along the wall
		// without losing height.
		Assert.InRange(PlayScene.Player.transform.position.z, 12f, 20f);
		Assert.True(PlayScene.Player.transform.position.y >= y);
	}

	// 20. Checkpoints and respawn

	static PlatformProperties StartWithAWallAhead(bool sticky = false) {
		PlatformProperties wall = null;
		PlayScene.Start(() => {
			wall = PlayScene.Platform("Wall", new Vector3(0f, 5f, 20.5f), new Vector3(10f, 10f, 1f));
			wall.sticky = sticky;
		});
		return wall;
	}

	/// <summary>
	/// 0.3 s of frames lets the shot reach the wall 20 units ahead.
	/// </summary>
	static void Shoot(KeyCode key) {
		Host.Tap(key);
		PlayScene.Run(0.3f);
	}

	/// <summary>Runs until a new player has replaced the one there is now; false when none has after five seconds.</summary>
	static bool Respawned() {
		// Compares against the player at call time, so this must be called right after the death
		// is triggered.
		GameObject old = PlayScene.Player;
		return GameScenes.Run(() => PlayerSingleton.Instance != null && PlayScene.Player != old, 5f);
	}

	[Fact]
	public void Job20_Respawn_RPutsANewPlayerAtTheCheckpointWithItsSavedPowersAndRestoresTheLevel() {
		PlatformProperties wall = StartWithAWallAhead();
		PlayScene.Shooting.EnablePower("Speedy");
		// Walking 1.2 s from the start passes the kit's checkpoint; its active particles must be
		// on.
		PlayScene.Hold(KeyCode.W, 1.2f);
		Assert.True(GameObject.Find("Checkpoint").GetComponent<CheckpointParticles>().active.activeSelf);
		Shoot(KeyCode.Mouse0);
		Assert.Equal("speedy", wall.PlatformType());

		Host.Tap(KeyCode.R);
		Assert.True(Respawned());

		Assert.Equal(new Vector3(0f, 1f, GameScenes.CheckpointZ), PlayScene.Player.transform.position);
		Assert.True(PlayScene.Shooting.hasSpeedy);
		Assert.Equal("none", wall.PlatformType());
		Assert.Equal(1, Object.FindObjectOfType<GameInstantiator>().Deaths);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Job20_AFallKeepsWhatTheCheckpointSavedAndLosesWhatCameAfter(bool beforeCheckpoint) {
		// When beforeCheckpoint is set, Bouncy and its shot come before the checkpoint is reached.
		// Otherwise the checkpoint is reached first, and the second visit is expected not to save
		// again.
		PlatformProperties wall = StartWithAWallAhead();
		PlayScene.Shooting.EnablePower("Speedy");
		if (!beforeCheckpoint) PlayScene.Teleport(new Vector3(0f, 1f, GameScenes.CheckpointZ));
		PlayScene.Shooting.EnablePower("Bouncy");
		Shoot(KeyCode.Mouse1);
		PlayScene.Teleport(new Vector3(0f, 1f, GameScenes.CheckpointZ));

		// The middle of the gap drops the player into the kill volume.
		PlayScene.Teleport(new Vector3(0f, 1f, (GameScenes.GapStartZ + GameScenes.GapEndZ) / 2f));
		Assert.True(Respawned());
		PlayScene.Run(0.1f);

		Assert.Equal(beforeCheckpoint, PlayScene.Shooting.hasBouncy);
		Assert.Equal(beforeCheckpoint ? "bouncy" : "none", wall.PlatformType());
		// The firing mode is restored as saved: bouncy when it was saved, else Speedy.
		Assert.Equal(beforeCheckpoint ? PlayerShooting.firingMode.bouncy : PlayerShooting.firingMode.Speedy, PlayScene.Shooting.GetCurrentFiringMode());
	}

	// 21. Restart

	// A wall that starts sticky is sticky again.
	[Theory]
	[InlineData(false, "none")]
	[InlineData(true, "sticky")]
	public void Job21_Restart_BackspaceTakesAllBackToTheLevelStart(bool startsSticky, string type) {
		PlatformProperties wall = StartWithAWallAhead(startsSticky);
		PlayScene.Shooting.EnablePower("Speedy");
		Shoot(KeyCode.Mouse0);
		PlayScene.Teleport(new Vector3(0f, 1f, GameScenes.CheckpointZ));
		PlayScene.Teleport(new Vector3(0f, 1f, 15f));

		Host.Tap(KeyCode.Backspace);
		Assert.True(Respawned());

		Assert.Equal(GameScenes.StartPosition, PlayScene.Player.transform.position);
		Assert.Equal(type, wall.PlatformType());
		// A restart clears the checkpoint: its particles are off and the active position is back
		// at the start.
		Assert.False(GameObject.Find("Checkpoint").GetComponent<CheckpointParticles>().active.activeSelf);
		Assert.Equal(GameScenes.StartPosition, Checkpoint.GetActivePos());
		Assert.Equal(1, TriggerRespawn.numRestarts);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job21_RestartWhileAnotherKillVolumeRespawns_RebuildsThePlayerOnceAtTheStart() {
		GameObject pit = null;
		PlayScene.Start(() => {
			pit = GameScenes.Make("Pit", null, new Vector3(20f, -10f, 0f));
			GameScenes.Trigger(pit, new Vector3(10f, 2f, 10f));
			pit.AddComponent<TriggerRespawn>().playerPrefab = GameScenes.PlayerPrefab;
		});
		PlayScene.Teleport(new Vector3(0f, 1f, 15f));

		// The player enters the pit and two frames run, so the Backspace lands while that respawn
		// is under way. One death and a player at the start are expected, not two rebuilds.
		Host.TriggerEnter(pit, PlayScene.Player.GetComponent<Collider>());
		Host.Frames(2);
		Host.Tap(KeyCode.Backspace);
		PlayScene.Run(3f);

		Assert.Equal(1, Object.FindObjectOfType<GameInstantiator>().Deaths);
		Assert.Equal(GameScenes.StartPosition, PlayScene.Player.transform.position);
	}

	[Fact]
	public void Job21_PauseMenuReload_ResumesAndTakesThePlayerBackToTheStart() {
		PlayScene.Start();
		// Built after Start, as PauseMenu looks up the level's Pause.
		PlayScene.PauseMenu();
		PlayScene.Teleport(new Vector3(0f, 1f, 15f));
		Host.Tap(KeyCode.Escape);

		// Clicked while paused; the click goes through Host, so Press's active, enabled and
		// interactable checks apply.
		Host.Click(GameObject.Find("Reload").GetComponent<Button>());

		Assert.False(Pause.paused);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Respawned());
		Assert.Equal(GameScenes.StartPosition, PlayScene.Player.transform.position);
	}

	[Theory]
	[InlineData(KeyCode.R)]
	[InlineData(KeyCode.Backspace)]
	[InlineData(KeyCode.Escape)]
	public void Job20to22_OnceTheEndingHasStarted_RespawnRestartAndPauseAreRefused(KeyCode key) {
		PlayScene.Start();
		GameObject player = PlayScene.Player;
		PlayScene.Teleport(new Vector3(0f, 1f, GameScenes.EndZ));
		Assert.True(EnvironmentController.Instance.endingSequenceActived);

		Host.Tap(key);
		PlayScene.Run(1f);

		Assert.Same(player, PlayScene.Player);
		Assert.False(Pause.paused);
	}

	// 22. Pause

	[Fact]
	public void Job22_Pause_EscapeStopsTimeAndShowsThePauseMenuAndEscapeResumes() {
		PlayScene.Start();
		PlayScene.PauseMenu();
		GameObject menu = Object.FindObjectOfType<Pause>().PauseObject;

		Host.Tap(KeyCode.Escape);
		float z = PlayScene.Player.transform.position.z;
		// With timeScale 0, holding W for 0.5 s must not move the player.
		PlayScene.Hold(KeyCode.W, 0.5f);

		Assert.Equal(0f, Time.timeScale);
		Assert.True(menu.activeSelf);
		Assert.Equal(z, PlayScene.Player.transform.position.z);
		Assert.Equal(LevelNames.GetStoryLevelName(0), GameObject.Find("LevelName").GetComponent<Text>().text);
		// The data folder is fresh, so no best time exists.
		Assert.Equal("No Time Set", GameObject.Find("BestTime").GetComponent<Text>().text);

		Host.Tap(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(menu.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job22_Resume_ReReadsTheBindingsAndThePromptsFollowTheDeviceUsed() {
		PlayScene.Start();
		// A controller Command press pauses and marks device input as the one in use.
		Press(InputControlType.Command);
		Assert.True(Pause.paused);
		Assert.Equal(BindingSourceType.DeviceBindingSource, PlayerInput.inputType);
		// Jump is rebound to J while paused: the actions listen, J is tapped, the bindings are
		// saved and the object is destroyed.
		PlayerCapsuleActions actions = PlayerCapsuleActions.CreateAndLoadBindings();
		actions.Jump.ListenForBinding();
		Host.Tap(KeyCode.J);
		actions.SaveBindings();
		actions.Destroy();

		// Resuming re-reads the saved bindings, so J now jumps and the input type switches to
		// keys.
		Press(InputControlType.Command);
		Assert.False(Pause.paused);
		PlayScene.Run(0.1f);
		Host.Tap(KeyCode.J);

		Assert.True(PlayScene.Body.velocity.y > 5f);
		Assert.Equal(BindingSourceType.KeyBindingSource, PlayerInput.inputType);
	}

	/// <summary>
	/// One frame down and one up, so the control is seen both pressed and released.
	/// </summary>
	static void Press(InputControlType control) {
		Host.Control(control, 1f);
		Host.Frames(1);
		Host.Control(control, 0f);
		Host.Frames(1);
	}

	[Fact]
	public void Job22_PauseMenuMenu_ReturnsToTheMainMenu() {
		PlayScene.Start();
		PlayScene.PauseMenu();
		Host.Tap(KeyCode.Escape);

		// PlayScene.PauseMenu wires this button to UnpauseGame before ReturnToMenu, so the load,
		// which waits on scaled time, runs with time resumed.
		Host.Click(GameObject.Find("Menu").GetComponent<Button>());

		// Allows up to 10 s of frames for the menu scene to load.
		Assert.True(GameScenes.Run(() => GameScenes.Loaded("Menu"), 10f));
		Assert.Equal(1f, Time.timeScale);
	}
}
