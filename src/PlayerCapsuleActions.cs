/*
 * Defines the game's InControl action set: named buttons for jumping, respawning, restarting,
 * skipping, pausing and three fire modes, plus movement and look actions combined into one- and
 * two-axis controls. Default bindings are built in two layers: a fixed keyboard and mouse set,
 * then one of eight controller layouts chosen by an integer stored in PlayerPrefs. Bindings the
 * player saved can then be loaded over those defaults. CreateAndLoadBindings is the usual entry
 * point. SaveBindings and LoadBindings move the serialized set through one PlayerPrefs string, and
 * the look inversion preferences are read once, while the constructor runs.
 */
using InControl;
using UnityEngine;

public class PlayerCapsuleActions : PlayerActionSet 
{	
	/// <summary>
	/// PlayerPrefs key holding the string produced by Save; LoadBindings reads it back from the
	/// same key.
	/// </summary>
	private static readonly string prefsBindingsName = "PlayerCapsuleBindings";
	/// <summary>
	/// PlayerPrefs key holding the selected controller layout number, read by AddControllerBindings
	/// and set to 1 by ResetBindings.
	/// </summary>
	private static readonly string controllerBindingsName = "ControllerLayout";
	/// <summary>
	/// Matches the eight layout cases, AddControllerLayout1 through AddControllerLayout8, handled
	/// in AddControllerBindings; the switch does not read this value, so adding a layout means
	/// changing both.
	/// </summary>
	public static readonly int numControllerLayouts = 8;
	public PlayerAction Jump;
	public PlayerAction Respawn;
	public PlayerAction RestartLevel;
	public PlayerAction SkipLevel;
	public PlayerAction Pause;
	public PlayerAction FireSpeedy;
	public PlayerAction FireBouncy;
	public PlayerAction FireSticky;
	public PlayerAction Forward;
	public PlayerAction Backward;
	/// <summary>
	/// Axis built from Backward and Forward in the constructor: with the default keys, S alone
	/// gives -1 and W alone gives +1.
	/// </summary>
	public PlayerOneAxisAction MoveForwardBack;
	public PlayerAction Right;
	public PlayerAction Left;
	public PlayerOneAxisAction MoveLeftRight;
	
	public PlayerAction LookUp;
	public PlayerAction LookDown;
	public PlayerAction LookLeft;
	public PlayerAction LookRight;
	/// <summary>
	/// Mouse look and controller look are kept as separate axes so PlayerInput can scale each by
	/// its own sensitivity before adding them together.
	/// </summary>
	public PlayerTwoAxisAction MouseLook;
	public PlayerAction ControllerLookUp;
	public PlayerAction ControllerLookDown;
	public PlayerAction ControllerLookLeft;
	public PlayerAction ControllerLookRight;
	public PlayerTwoAxisAction ControllerLook;
	/// <summary>
	/// InControl's Save and Load match saved bindings to actions by the names given here, so
	/// renaming an action leaves a previously saved binding for it unused. Every directional action
	/// must be created before CreateOneAxisPlayerAction or SetupLook combines it.
	/// </summary>
	public PlayerCapsuleActions() 
	{
		Jump = CreatePlayerAction( "Jump" );
		Respawn = CreatePlayerAction( "Respawn" );
		RestartLevel = CreatePlayerAction( "Restart Level" );
		SkipLevel = CreatePlayerAction( "Skip Level" );
		Pause = CreatePlayerAction("Pause");
		FireSpeedy = CreatePlayerAction( "Fire Speedy" );
		FireBouncy = CreatePlayerAction( "Fire Bouncy" );
		FireSticky = CreatePlayerAction( "Fire Sticky" );
		Forward = CreatePlayerAction( "Move Forward" );
		Backward = CreatePlayerAction( "Move Backward" );
		// Negative side first and positive side second: Backward pulls the value toward -1 and
		// Forward toward +1.
		MoveForwardBack = CreateOneAxisPlayerAction( Backward, Forward );
		Right = CreatePlayerAction( "Move Right" );
		Left = CreatePlayerAction( "Move Left" );
		MoveLeftRight = CreateOneAxisPlayerAction( Left, Right );

		LookUp = CreatePlayerAction("Look Up");
		LookDown = CreatePlayerAction("Look Down");
		LookLeft = CreatePlayerAction("Look Left");
		LookRight = CreatePlayerAction("Look Right");
		// Inversion is read from Preferences only here, so a changed invert setting takes effect
		// only once a new PlayerCapsuleActions is built, as PlayerInput.UpdateBindings does.
		MouseLook = SetupLook(LookLeft, LookRight, LookUp, LookDown, Preferences.Preference.MouseInvertVertical, Preferences.Preference.MouseInvertHorizontal);

		ControllerLookUp = CreatePlayerAction("Controller Look Up");
		ControllerLookDown = CreatePlayerAction("Controller Look Down");
		ControllerLookLeft = CreatePlayerAction("Controller Look Left");
		ControllerLookRight = CreatePlayerAction("Controller Look Right");
		// Controller look reads its own pair of invert preferences, so mouse and controller can be
		// inverted independently.
		ControllerLook = SetupLook(ControllerLookLeft, ControllerLookRight, ControllerLookUp, ControllerLookDown, Preferences.Preference.ControllerInvertVertical, Preferences.Preference.ControllerInvertHorizontal);

		ListenOptions = new PlayerBindingListenOptions();
	}

	/// <summary>
	/// Builds a two-axis action from four directional actions, swapping a pair when its invert
	/// preference is true. CreateTwoAxisPlayerAction takes negative X, positive X, negative Y and
	/// positive Y in that order. With vertical inversion on, moving the mouse up still drives
	/// LookUp, but LookUp now feeds the negative Y side, so Y comes out negative instead of
	/// positive. Both preferences count as false when unset.
	/// </summary>
	PlayerTwoAxisAction SetupLook(PlayerAction Left, PlayerAction Right, PlayerAction Up, PlayerAction Down, Preferences.Preference VerticalInvert, Preferences.Preference HorizontalInvert)
    {
		PlayerAction upAction = Up;
		PlayerAction downAction = Down;
		if(Preferences.GetBool(VerticalInvert, false))
        {
			upAction = Down;
			downAction = Up;
        }
		PlayerAction leftAction = Left;
		PlayerAction rightAction = Right;
		if (Preferences.GetBool(HorizontalInvert, false))
		{
			leftAction = Right;
			rightAction = Left;
		}
		// Argument order is left, right, down, up, matching the negative and positive sides of
		// each axis.
		return CreateTwoAxisPlayerAction(leftAction, rightAction, downAction, upAction);
	}

	/// <summary>
	/// Layers the player's saved bindings over freshly built defaults; if nothing was saved, the
	/// defaults stand.
	/// </summary>
	public static PlayerCapsuleActions CreateAndLoadBindings() 
	{
		PlayerCapsuleActions capsuleActions = CreateWithDefaultBindings();
		capsuleActions.LoadBindings();
        return capsuleActions;
	}

	/// <summary>
	/// Serializes every action's current bindings into one string and stores it under
	/// prefsBindingsName, replacing any earlier save.
	/// </summary>
	public void SaveBindings() 
	{
		string playerActionSetData = Save();
		PlayerPrefs.SetString( prefsBindingsName, playerActionSetData );
	}

	public void LoadBindings() 
	{
		// With no saved key, the bindings are left unchanged.
		if( PlayerPrefs.HasKey( prefsBindingsName ) ) 
		{
			string playerActionSetData = PlayerPrefs.GetString( prefsBindingsName );
			Load( playerActionSetData );
		}
	}

	/// <summary>
	/// base.Reset returns each action to the default bindings already added to this instance, which
	/// came from whatever layout was selected when it was built. Storing 1 only changes which
	/// layout CreateWithDefaultBindings picks the next time a set is created.
	/// </summary>
	public void ResetBindings() 
	{
		base.Reset();
		PlayerPrefs.SetInt( controllerBindingsName, 1 );
	}

	/// <summary>
	/// Builds a set with keyboard and mouse defaults plus one controller layout, so each action can
	/// hold both kinds of binding at once. Saved rebinds are not read here; CreateAndLoadBindings
	/// adds those.
	/// </summary>
	public static PlayerCapsuleActions CreateWithDefaultBindings() 
	{
		PlayerCapsuleActions capsuleActions = new PlayerCapsuleActions();
		capsuleActions = AddKeyboardBindings( capsuleActions );
		capsuleActions = AddControllerBindings( capsuleActions );

		return capsuleActions;
	}

	/// <summary>
	/// Keyboard and mouse defaults are added the same way whatever controller layout is chosen.
	/// Mouse axes are bound to the look directions so their movement reaches MouseLook.
	/// RestartLevel and SkipLevel get bindings only here, none in any controller layout.
	/// </summary>
	public static PlayerCapsuleActions AddKeyboardBindings( PlayerCapsuleActions playerCapsuleActions )
	{
		playerCapsuleActions.Jump.AddDefaultBinding( Key.Space );

		playerCapsuleActions.Respawn.AddDefaultBinding( Key.R );

		playerCapsuleActions.RestartLevel.AddDefaultBinding(Key.Backspace);

		playerCapsuleActions.SkipLevel.AddDefaultBinding(Key.Return);

		playerCapsuleActions.Pause.AddDefaultBinding(Key.Escape);

		playerCapsuleActions.FireSpeedy.AddDefaultBinding( Mouse.LeftButton );

		playerCapsuleActions.FireBouncy.AddDefaultBinding( Mouse.RightButton );

		// Either Shift key fires sticky; adding two defaults gives the action two bindings.
		playerCapsuleActions.FireSticky.AddDefaultBinding( Key.LeftShift );
		playerCapsuleActions.FireSticky.AddDefaultBinding( Key.RightShift );

		playerCapsuleActions.Forward.AddDefaultBinding( Key.W );

		playerCapsuleActions.Backward.AddDefaultBinding( Key.S );

		playerCapsuleActions.Right.AddDefaultBinding( Key.D );

		playerCapsuleActions.Left.AddDefaultBinding( Key.A );

		playerCapsuleActions.LookLeft.AddDefaultBinding( Mouse.NegativeX );

		playerCapsuleActions.LookRight.AddDefaultBinding( Mouse.PositiveX );

		playerCapsuleActions.LookUp.AddDefaultBinding( Mouse.PositiveY );

		playerCapsuleActions.LookDown.AddDefaultBinding( Mouse.NegativeY );

		return playerCapsuleActions;
	}

    /// <summary>
    /// Picks a layout from the stored number: 1 through 8 call the matching method, and any other
    /// stored value, or no stored value, falls back to layout 1. For example, a stored 6 binds Jump
    /// to both triggers and the three fire modes to face buttons. The layout methods modify and
    /// return the same instance they are given, so their return values are not needed here.
    /// </summary>
    public static PlayerCapsuleActions AddControllerBindings(PlayerCapsuleActions playerCapsuleActions)
    {
		if (PlayerPrefs.HasKey(controllerBindingsName))
        {
			switch(PlayerPrefs.GetInt(controllerBindingsName))
            {
				case 1:
					AddControllerLayout1(playerCapsuleActions);
					break;
				case 2:
					AddControllerLayout2(playerCapsuleActions);
					break;
				case 3:
					AddControllerLayout3(playerCapsuleActions);
					break;
				case 4:
					AddControllerLayout4(playerCapsuleActions);
					break;
				case 5:
					AddControllerLayout5(playerCapsuleActions);
					break;
				case 6:
					AddControllerLayout6(playerCapsuleActions);
					break;
				case 7:
					AddControllerLayout7(playerCapsuleActions);
					break;
				case 8:
					AddControllerLayout8(playerCapsuleActions);
					break;
				default:
					AddControllerLayout1(playerCapsuleActions);
					break;
			}
        } else
        {
			AddControllerLayout1(playerCapsuleActions);
		}
		return playerCapsuleActions;
    }

	/// <summary>
	/// Default layout: Action1 jumps, Action3 respawns, the right trigger fires speedy, the left
	/// trigger fires bouncy and either bumper fires sticky. All eight layouts share the same stick
	/// movement and look bindings and use Command for pause; they differ only in the jump, respawn
	/// and fire buttons.
	/// </summary>
	public static PlayerCapsuleActions AddControllerLayout1(PlayerCapsuleActions playerCapsuleActions)
	{
		playerCapsuleActions.Forward.AddDefaultBinding(InputControlType.LeftStickUp);

		playerCapsuleActions.Backward.AddDefaultBinding(InputControlType.LeftStickDown);

		playerCapsuleActions.Right.AddDefaultBinding(InputControlType.LeftStickRight);

		playerCapsuleActions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);

		playerCapsuleActions.ControllerLookLeft.AddDefaultBinding(InputControlType.RightStickLeft);

		playerCapsuleActions.ControllerLookRight.AddDefaultBinding(InputControlType.RightStickRight);

		playerCapsuleActions.ControllerLookUp.AddDefaultBinding(InputControlType.RightStickUp);

		playerCapsuleActions.ControllerLookDown.AddDefaultBinding(InputControlType.RightStickDown);

		playerCapsuleActions.Jump.AddDefaultBinding(InputControlType.Action1);

		playerCapsuleActions.Respawn.AddDefaultBinding(InputControlType.Action3);

		playerCapsuleActions.Pause.AddDefaultBinding(InputControlType.Command);

		playerCapsuleActions.FireSpeedy.AddDefaultBinding(InputControlType.RightTrigger);

		playerCapsuleActions.FireBouncy.AddDefaultBinding(InputControlType.LeftTrigger);

		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.LeftBumper);
		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.RightBumper);

		return playerCapsuleActions;
	}

	/// <summary>
	/// Same as layout 1, except Jump uses Action2 and Respawn uses Action4.
	/// </summary>
	public static PlayerCapsuleActions AddControllerLayout2(PlayerCapsuleActions playerCapsuleActions)
	{
		playerCapsuleActions.Forward.AddDefaultBinding(InputControlType.LeftStickUp);

		playerCapsuleActions.Backward.AddDefaultBinding(InputControlType.LeftStickDown);

		playerCapsuleActions.Right.AddDefaultBinding(InputControlType.LeftStickRight);

		playerCapsuleActions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);

		playerCapsuleActions.ControllerLookLeft.AddDefaultBinding(InputControlType.RightStickLeft);

		playerCapsuleActions.ControllerLookRight.AddDefaultBinding(InputControlType.RightStickRight);

		playerCapsuleActions.ControllerLookUp.AddDefaultBinding(InputControlType.RightStickUp);

		playerCapsuleActions.ControllerLookDown.AddDefaultBinding(InputControlType.RightStickDown);

		playerCapsuleActions.Jump.AddDefaultBinding(InputControlType.Action2);

		playerCapsuleActions.Respawn.AddDefaultBinding(InputControlType.Action4);

		playerCapsuleActions.Pause.AddDefaultBinding(InputControlType.Command);

		playerCapsuleActions.FireSpeedy.AddDefaultBinding(InputControlType.RightTrigger);

		playerCapsuleActions.FireBouncy.AddDefaultBinding(InputControlType.LeftTrigger);

		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.LeftBumper);
		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.RightBumper);

		return playerCapsuleActions;
	}

	/// <summary>
	/// Same as layout 1 with the triggers swapped: the left trigger fires speedy and the right
	/// trigger fires bouncy.
	/// </summary>
	public static PlayerCapsuleActions AddControllerLayout3(PlayerCapsuleActions playerCapsuleActions)
	{
		playerCapsuleActions.Forward.AddDefaultBinding(InputControlType.LeftStickUp);

		playerCapsuleActions.Backward.AddDefaultBinding(InputControlType.LeftStickDown);

		playerCapsuleActions.Right.AddDefaultBinding(InputControlType.LeftStickRight);

		playerCapsuleActions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);

		playerCapsuleActions.ControllerLookLeft.AddDefaultBinding(InputControlType.RightStickLeft);

		playerCapsuleActions.ControllerLookRight.AddDefaultBinding(InputControlType.RightStickRight);

		playerCapsuleActions.ControllerLookUp.AddDefaultBinding(InputControlType.RightStickUp);

		playerCapsuleActions.ControllerLookDown.AddDefaultBinding(InputControlType.RightStickDown);

		playerCapsuleActions.Jump.AddDefaultBinding(InputControlType.Action1);

		playerCapsuleActions.Respawn.AddDefaultBinding(InputControlType.Action3);

		playerCapsuleActions.Pause.AddDefaultBinding(InputControlType.Command);

		playerCapsuleActions.FireSpeedy.AddDefaultBinding(InputControlType.LeftTrigger);

		playerCapsuleActions.FireBouncy.AddDefaultBinding(InputControlType.RightTrigger);

		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.LeftBumper);
		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.RightBumper);

		return playerCapsuleActions;
	}

	/// <summary>
	/// Moves Jump to the left bumper, which leaves only the right bumper for sticky fire; the
	/// triggers fire speedy and bouncy as in layout 1.
	/// </summary>
	public static PlayerCapsuleActions AddControllerLayout4(PlayerCapsuleActions playerCapsuleActions)
	{
		playerCapsuleActions.Forward.AddDefaultBinding(InputControlType.LeftStickUp);

		playerCapsuleActions.Backward.AddDefaultBinding(InputControlType.LeftStickDown);

		playerCapsuleActions.Right.AddDefaultBinding(InputControlType.LeftStickRight);

		playerCapsuleActions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);

		playerCapsuleActions.ControllerLookLeft.AddDefaultBinding(InputControlType.RightStickLeft);

		playerCapsuleActions.ControllerLookRight.AddDefaultBinding(InputControlType.RightStickRight);

		playerCapsuleActions.ControllerLookUp.AddDefaultBinding(InputControlType.RightStickUp);

		playerCapsuleActions.ControllerLookDown.AddDefaultBinding(InputControlType.RightStickDown);

		playerCapsuleActions.Jump.AddDefaultBinding(InputControlType.LeftBumper);

		playerCapsuleActions.Respawn.AddDefaultBinding(InputControlType.Action3);

		playerCapsuleActions.Pause.AddDefaultBinding(InputControlType.Command);

		playerCapsuleActions.FireSpeedy.AddDefaultBinding(InputControlType.RightTrigger);

		playerCapsuleActions.FireBouncy.AddDefaultBinding(InputControlType.LeftTrigger);

		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.RightBumper);

		return playerCapsuleActions;
	}

	/// <summary>
	/// Bumpers fire speedy and bouncy and either trigger fires sticky, the reverse of layout 1's
	/// shoulder assignments.
	/// </summary>
	public static PlayerCapsuleActions AddControllerLayout5(PlayerCapsuleActions playerCapsuleActions)
	{
		playerCapsuleActions.Forward.AddDefaultBinding(InputControlType.LeftStickUp);

		playerCapsuleActions.Backward.AddDefaultBinding(InputControlType.LeftStickDown);

		playerCapsuleActions.Right.AddDefaultBinding(InputControlType.LeftStickRight);

		playerCapsuleActions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);

		playerCapsuleActions.ControllerLookLeft.AddDefaultBinding(InputControlType.RightStickLeft);

		playerCapsuleActions.ControllerLookRight.AddDefaultBinding(InputControlType.RightStickRight);

		playerCapsuleActions.ControllerLookUp.AddDefaultBinding(InputControlType.RightStickUp);

		playerCapsuleActions.ControllerLookDown.AddDefaultBinding(InputControlType.RightStickDown);

		playerCapsuleActions.Jump.AddDefaultBinding(InputControlType.Action1);

		playerCapsuleActions.Respawn.AddDefaultBinding(InputControlType.Action3);

		playerCapsuleActions.Pause.AddDefaultBinding(InputControlType.Command);

		playerCapsuleActions.FireSpeedy.AddDefaultBinding(InputControlType.LeftBumper);

		playerCapsuleActions.FireBouncy.AddDefaultBinding(InputControlType.RightBumper);

		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.LeftTrigger);
		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.RightTrigger);

		return playerCapsuleActions;
	}

	/// <summary>
	/// Jump is on either trigger and Respawn on the right bumper, with the three fire modes on face
	/// buttons: Action3 speedy, Action2 bouncy, Action4 sticky.
	/// </summary>
	public static PlayerCapsuleActions AddControllerLayout6(PlayerCapsuleActions playerCapsuleActions)
	{
		playerCapsuleActions.Forward.AddDefaultBinding(InputControlType.LeftStickUp);

		playerCapsuleActions.Backward.AddDefaultBinding(InputControlType.LeftStickDown);

		playerCapsuleActions.Right.AddDefaultBinding(InputControlType.LeftStickRight);

		playerCapsuleActions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);

		playerCapsuleActions.ControllerLookLeft.AddDefaultBinding(InputControlType.RightStickLeft);

		playerCapsuleActions.ControllerLookRight.AddDefaultBinding(InputControlType.RightStickRight);

		playerCapsuleActions.ControllerLookUp.AddDefaultBinding(InputControlType.RightStickUp);

		playerCapsuleActions.ControllerLookDown.AddDefaultBinding(InputControlType.RightStickDown);

		playerCapsuleActions.Jump.AddDefaultBinding(InputControlType.LeftTrigger);
		playerCapsuleActions.Jump.AddDefaultBinding(InputControlType.RightTrigger);

		playerCapsuleActions.Respawn.AddDefaultBinding(InputControlType.RightBumper);

		playerCapsuleActions.Pause.AddDefaultBinding(InputControlType.Command);

		playerCapsuleActions.FireSpeedy.AddDefaultBinding(InputControlType.Action3);

		playerCapsuleActions.FireBouncy.AddDefaultBinding(InputControlType.Action2);

		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.Action4);

		return playerCapsuleActions;
	}

	/// <summary>
	/// Same fire buttons and Respawn as layout 6, but Jump is back on Action1.
	/// </summary>
	public static PlayerCapsuleActions AddControllerLayout7(PlayerCapsuleActions playerCapsuleActions)
	{
		playerCapsuleActions.Forward.AddDefaultBinding(InputControlType.LeftStickUp);

		playerCapsuleActions.Backward.AddDefaultBinding(InputControlType.LeftStickDown);

		playerCapsuleActions.Right.AddDefaultBinding(InputControlType.LeftStickRight);

		playerCapsuleActions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);

		playerCapsuleActions.ControllerLookLeft.AddDefaultBinding(InputControlType.RightStickLeft);

		playerCapsuleActions.ControllerLookRight.AddDefaultBinding(InputControlType.RightStickRight);

		playerCapsuleActions.ControllerLookUp.AddDefaultBinding(InputControlType.RightStickUp);

		playerCapsuleActions.ControllerLookDown.AddDefaultBinding(InputControlType.RightStickDown);

		playerCapsuleActions.Jump.AddDefaultBinding(InputControlType.Action1);

		playerCapsuleActions.Respawn.AddDefaultBinding(InputControlType.RightBumper);

		playerCapsuleActions.Pause.AddDefaultBinding(InputControlType.Command);

		playerCapsuleActions.FireSpeedy.AddDefaultBinding(InputControlType.Action3);

		playerCapsuleActions.FireBouncy.AddDefaultBinding(InputControlType.Action2);

		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.Action4);

		return playerCapsuleActions;
	}

	/// <summary>
	/// Same fire buttons as layout 6, with Jump on the left bumper and Respawn on the right bumper.
	/// </summary>
	public static PlayerCapsuleActions AddControllerLayout8(PlayerCapsuleActions playerCapsuleActions)
	{
		playerCapsuleActions.Forward.AddDefaultBinding(InputControlType.LeftStickUp);

		playerCapsuleActions.Backward.AddDefaultBinding(InputControlType.LeftStickDown);

		playerCapsuleActions.Right.AddDefaultBinding(InputControlType.LeftStickRight);

		playerCapsuleActions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);

		playerCapsuleActions.ControllerLookLeft.AddDefaultBinding(InputControlType.RightStickLeft);

		playerCapsuleActions.ControllerLookRight.AddDefaultBinding(InputControlType.RightStickRight);

		playerCapsuleActions.ControllerLookUp.AddDefaultBinding(InputControlType.RightStickUp);

		playerCapsuleActions.ControllerLookDown.AddDefaultBinding(InputControlType.RightStickDown);

		playerCapsuleActions.Jump.AddDefaultBinding(InputControlType.LeftBumper);

		playerCapsuleActions.Respawn.AddDefaultBinding(InputControlType.RightBumper);

		playerCapsuleActions.Pause.AddDefaultBinding(InputControlType.Command);

		playerCapsuleActions.FireSpeedy.AddDefaultBinding(InputControlType.Action3);

		playerCapsuleActions.FireBouncy.AddDefaultBinding(InputControlType.Action2);

		playerCapsuleActions.FireSticky.AddDefaultBinding(InputControlType.Action4);
		return playerCapsuleActions;
	}
}
