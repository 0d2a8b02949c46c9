/*
 * Reads the action set each frame and forwards it. Movement axes go to movement, gun sway and head
 * bob; button presses go to jumping, firing, respawn, restart and pause; look axes go to the
 * camera in LateUpdate. In menu scenes it does nothing per frame. The action set is built in Start
 * and rebuilt by UpdateBindings, which also rereads sensitivities and inversion, and device
 * changes are published through the static inputType.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;

public class PlayerInput : MonoBehaviour 
{
	[SerializeField]
	private PlayerMovement playerMovement;
	[SerializeField]
	private PlayerShooting playerShooting;
	[SerializeField]
	private MouseLook mouseLook;
	[SerializeField]
	private GunSway gunSway;
	[SerializeField]
	private CameraHeadBob cameraHeadBob;

	public static BindingSourceType inputType { get; protected set; }
	private InputDevice device;
	private PlayerCapsuleActions characterActions;
	private string PlayerInputSaveData;
	/// <summary>
	/// True from an unpausing press until the next running frame; a Jump press on that frame is
	/// ignored.
	/// </summary>
	private bool currentlyResuming;
	private float mouseSensitivity = Preferences.defaultMouseSensitivity;
	private float controllerSensitivity = Preferences.defaultControllerSensitivity;

	void Start () 
	{
		// Missing references disable the component only outside menu scenes; in menus the action
		// set is still created.
		if (playerMovement == null || playerShooting == null
			|| mouseLook == null || gunSway == null || cameraHeadBob == null)
		{
			if(!InMenu())
			{
				Debug.LogError("PlayerInput.cs - playerMovement is " + playerMovement + " | playerShooting is "
				+ playerShooting + " | mouseLook is " + mouseLook + " | gunSway is " + gunSway + " | cameraHeadBob is " + cameraHeadBob);
				enabled = false;
			}
		}

		CreateCharacterActions();
	}

	private void ActiveDeviceChanged(BindingSourceType newDevice)
	{
		inputType = newDevice;
		if (PlayerControlsUpdateManager.instance != null && PlayerControlsUpdateManager.instance.OnInputTypeChanged != null)
		{
			PlayerControlsUpdateManager.instance.OnInputTypeChanged();
		}
	}

	private void OnDestroy()
	{
		if (characterActions != null)
		{
			characterActions.Destroy();
		}
	}

	private void CreateCharacterActions()
	{
		characterActions = PlayerCapsuleActions.CreateAndLoadBindings();
		// The handler is attached to this particular action set, so UpdateBindings must subscribe
		// again on the new one, which this method does.
		characterActions.OnLastInputTypeChanged += obj => ActiveDeviceChanged(obj);
		mouseSensitivity = Preferences.GetFloat(Preferences.Preference.MouseSensitivity, Preferences.defaultMouseSensitivity);
		controllerSensitivity = Preferences.GetFloat(Preferences.Preference.ControllerSensitivity, Preferences.defaultControllerSensitivity);
		if (mouseLook != null)
		{
			mouseLook.UpdateMouseSmoothing();
		}
	}

	public void UpdateBindings()
	{
		// The old set is destroyed before a new one is built with freshly loaded bindings and
		// preferences.
		characterActions.Destroy();
		CreateCharacterActions();
	}

	void Update () 
	{
		if (InMenu()) { return; }
		// Gameplay input is skipped while time is stopped; the pause check sits outside this block
		// so unpausing still works.
		if (Time.timeScale != 0)
		{
			// Jump
			if (characterActions.Jump.WasPressed)
			{
				// Returning here skips the rest of this Update, including clearing
				// currentlyResuming and the pause check.
				if (currentlyResuming) { return; }
				playerMovement.JumpIfPossible();
			}
		
			// Forward and Backward and Left and Right
			playerMovement.ForwardBackward = characterActions.MoveForwardBack.Value;
			playerMovement.LeftRight = characterActions.MoveLeftRight.Value;
			playerMovement.ForwardBackMovementExists = characterActions.MoveForwardBack.State;

			// Gun sway
			gunSway.horizontal = characterActions.MoveLeftRight.Value;
			gunSway.vertical = characterActions.MoveForwardBack.Value;

			// Fire
			if (characterActions.FireSpeedy.WasPressed)
            {
				// The else-if chain allows one shot per frame, with speedy ahead of bouncy and
				// bouncy ahead of sticky.
				playerShooting.PlayerInputFireSpeedy();
			}
            else if (characterActions.FireBouncy.WasPressed)
            {
				playerShooting.PlayerInputFireBouncy();
			}
			else if (characterActions.FireSticky.WasPressed)
            {
				playerShooting.PlayerInputFireSticky();
			}

			// Respawn
			if (characterActions.Respawn.WasPressed)
            {
				Reset playerReset = FindObjectOfType<Reset>();
                if (playerReset != null)
                {
                    playerReset.RespawnIfPossible();
                }
            }

			// Restart Level
			if (characterActions.RestartLevel.WasPressed)
			{
				LevelChanger levelChanger = FindObjectOfType<LevelChanger>();
				if (levelChanger != null)
				{
					levelChanger.RestartLevel();
				}
			}

			// Skip Level
			if (characterActions.SkipLevel.WasPressed && GameDebug.isDebug)
			{
				LevelChanger levelChanger = FindObjectOfType<LevelChanger>();
				if (levelChanger != null)
				{
					levelChanger.SkipLevel();
				}
			}
			
			// CameraHeadBob
			cameraHeadBob.horizontal = characterActions.MoveLeftRight.Value;
			cameraHeadBob.vertical = characterActions.MoveForwardBack.Value;

            if (currentlyResuming)
            {
				currentlyResuming = false;
            }
		}

		if (characterActions.Pause.WasReleased && PlayerControls.ControlsEnabled)
		{
			Pause pause = FindObjectOfType<Pause>();
			if (pause != null)
			{
				// Read before toggling: true means this release is unpausing, which arms the Jump
				// guard for the next running frame.
				currentlyResuming = Pause.paused;
				pause.TogglePause();
			}
		}
	} 

	bool InMenu()
	{
		string currentScene = SceneManager.GetActiveScene().name;
		return currentScene == "Menu" || currentScene == "ScoreScreen" || currentScene == "ScoreScreenSpeedrun";
	}

	void LateUpdate()
	{
		if (InMenu()) { return; }
		// Mouse and controller contributions are scaled separately and summed; for example, mouse
		// X 0.5 at sensitivity 2 plus controller X 0.25 at sensitivity 4 gives a horizontal input
		// of 2.
		if (Time.timeScale != 0)
		{
			// MouseLook :)
			mouseLook.SetRotation(characterActions.MouseLook.X * mouseSensitivity + characterActions.ControllerLook.X * controllerSensitivity,
				characterActions.MouseLook.Y * mouseSensitivity + characterActions.ControllerLook.Y * controllerSensitivity);
		}
	}
}
