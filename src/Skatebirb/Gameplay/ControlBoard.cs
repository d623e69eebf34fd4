/*
 * Reads Rewired player 0 every frame and turns the input into skateboard actions on the board
 * taken from ImportantStuff.PlayerSkateboard. These actions are camera orbit and drop-camera
 * toggles, flick gestures from the stick axes, reset points, and the choice among ollie, grind,
 * flip, grab, transfer and bail. The axis properties give other code the same input, and each
 * returns 0 whenever the player can't be resolved or the UI obstructs gameplay. Update works in a
 * fixed order: camera, then flick detection, then board control. This lets the flick timestamps
 * written earlier in a frame be matched against Time.timeSinceLevelLoad later in that frame. Block
 * flags persist between frames and stop a single held Ollie from firing grinds or fliptricks over
 * and over.
 */
using Rewired;
using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Gameplay
{
	/// <summary>
	/// Besides exposing input through the ISkateboardControl properties, its Update calls the
	/// board's trick and movement methods directly.
	/// </summary>
	public class ControlBoard : MonoBehaviour, ISkateboardControl
	{
		/// <summary>
		/// Refreshed at the top of every Update; while it is null the camera and trick sections are
		/// skipped.
		/// </summary>
		private ISkateboardGateway targetBoard;

		[Header("Control")]
		[SerializeField]
		protected float MinHeightForSafeKickflip = 0.5f;

		/// <summary>
		/// Set on every crashed frame and cleared only by a grounded frame that reaches the
		/// grounded branch, so a held Ollie can't fliptrick right after getting back up.
		/// </summary>
		private bool blockOllieFliptrickUntilStable;

		public float SteeringInput
		{
			get
			{
				// Both guards return neutral 0 rather than a stale stick value, so consumers see
				// no steering during menus or before Rewired is ready.
				if (!ValidateReferences())
				{
					return 0;
				}
				if (UIManager.IsGameplayObstructed ())
				{
					return 0;
				}
				return playerInput.GetAxis(Axis.Turning);
			}
		}

		public float TwistInput
		{
			get
			{
				if (!ValidateReferences())
				{
					return 0;
				}
				if (UIManager.IsGameplayObstructed ())
				{
					return 0;
				}

				return playerInput.GetAxis(Axis.Twist);
			}
		}
		
		public float PushingInput
		{
			get
			{
				if (!ValidateReferences())
				{
					return 0;
				}
				if (UIManager.IsGameplayObstructed ())
				{
					return 0;
				}
				float pushInput = playerInput.GetAxis(Axis.Pushing);
				// With HoldingOlliePushes on, holding Ollie counts as a full push unless the stick
				// is pulled back past the push deadzone; e.g. with deadzone 0.2, an axis of -0.1
				// becomes 1 while -0.5 stays -0.5.
				if (OptionsManager.HoldingOlliePushes && pushInput >= -OptionsManager.DeadzonePushing && playerInput.GetButton(Buttons.Ollie))
				{
					pushInput = 1;
				}
				return pushInput;
			}
		}

		public float BalancingInput
		{
			get
			{
				if (!ValidateReferences())
				{
					return 0;
				}
				if (UIManager.IsGameplayObstructed ())
				{
					return 0;
				}
				// Reads the same Pushing axis as PushingInput but without the Ollie override, so
				// it reports the raw stick value.
				return playerInput.GetAxis(Axis.Pushing);
			}
		}
		
		/// <summary>
		/// Fetches Rewired player 0 lazily, on the first call after ReInput.players exists; until
		/// then it returns false, so callers return 0 or skip the frame.
		/// </summary>
		private bool ValidateReferences()
		{
			if (playerInput == null && ReInput.players != null)
			{
				playerInput = ReInput.players.GetPlayer(0);
			}

			if (playerInput == null)
			{
				return false;
			}

			return true;
		}

		private Player playerInput;

		/// <summary>
		/// Time of the last teleport to the reset point; further Reset presses within 0.5 s of it
		/// are ignored.
		/// </summary>
		private float lastResetTime;

		/// <summary>
		/// Last frame on which the UI obstructed gameplay; trick buttons stay suppressed for 0.2 s
		/// after it, so the press that closes a menu doesn't also start a trick.
		/// </summary>
		float lastTimeGameplayObstructed = 0;

		private void Start()
		{
			// Clears the console key when the dev console option is off; Update then closes any
			// open console whenever no key is set.
			if (ReflexCLI.Settings.HasOpenConsoleKey() && !OptionsManager.DevConsole_Enabled)
			{
				ReflexCLI.Settings.ClearOpenConsoleKey();
			}
		}

		[Header("Flick Detection")]
		[SerializeField]
		protected float HardDirDeadzone = 0.7f;
		[SerializeField]
		protected float HardDirInterval = 0.3f;

		/// <summary>
		/// Seconds each direction has been held hard; -1 marks a hold that ran too long or an
		/// obstructed frame, and it blocks counting until the axis returns inside the deadzone and
		/// resets to 0.
		/// </summary>
		float hardUpHeld = 0;
		float hardDownHeld = 0;
		float hardLeftHeld = 0;
		float hardRightHeld = 0;

		/// <summary>
		/// timeSinceLevelLoad of the latest single flick per direction; -1 means none yet.
		/// </summary>
		float lastUpFlick = -1;
		float lastDownFlick = -1;
		float lastLeftFlick = -1;
		float lastRightFlick = -1;

		[SerializeField]
		protected float FlickInterval = 0.3f;

		/// <summary>
		/// Combined gesture times; consumers act only when one equals the current frame's time.
		/// </summary>
		float lastLeftRightFlick = -1;
		float lastRightLeftFlick = -1;

		float lastUpDownFlick = -1;
		float lastDownUpFlick = -1;

        /// <summary>
        /// Set after ollies out of grinds, lips and manuals and by held-ollie flips; the options'
        /// release checks clear them when Ollie is let go.
        /// </summary>
        bool blockOllieGrindUntilRelease;
		bool blockOllieFliptrickUntilRelease;
		bool blockOllieGrindFromHoldUntilRelease;

		/// <summary>
		/// The first unobstructed Update that has a board places it at the level start instead of
		/// reading Reset.
		/// </summary>
		bool hasResetToStart = false;

		/// <summary>
		/// Previous frame's DropCamera option, used to switch the panning camera off on the frame
		/// the option is turned off.
		/// </summary>
		bool wasDropCameraEnabled;

		void Update()
		{
			// Fetched every frame so that a replaced or newly spawned board is picked up.
			targetBoard = Skatebirb.Util.ImportantStuff.PlayerSkateboard;

            // CAMERA
            if (!ReflexCLI.Settings.HasOpenConsoleKey() && ReflexCLI.User.ConsoleStatus.IsConsoleOpen())
			{
				ReflexCLI.User.ConsoleStatus.CloseConsole();
			}
			// The console check runs before the player check, so it also applies on frames when
			// Rewired isn't ready.
			if (!ValidateReferences())
			{
				return;
			}
			if (targetBoard != null && targetBoard.SkateCamera != null)
			{
				float yMod = 1;
				float xMod = 1;
				if (OptionsManager.InvertLookVert)
				{
					yMod = -1;
				}
				if (OptionsManager.InvertLookHoriz)
				{
					xMod = -1;
				}

				// The multipliers zero the look axes but SetOrbitInput is still called, so the
				// camera receives neutral input rather than keeping its last values.
				if (UIManager.IsGameplayObstructed ())
				{
					xMod = yMod = 0;
				}
				// Holding HoldLook switches to a separate axis pair and passes true as the third
				// argument.
				if (playerInput.GetButton(Buttons.HoldLook))
				{
					targetBoard.SkateCamera.SetOrbitInput(playerInput.GetAxis(Axis.HoldLookHoriz) * xMod, playerInput.GetAxis(Axis.HoldLookVert) * yMod, true);
				}
				else
				{
					targetBoard.SkateCamera.SetOrbitInput(playerInput.GetAxis(Axis.LookHoriz) * xMod, playerInput.GetAxis(Axis.LookVert) * yMod, false);
				}
				
				if (playerInput.GetButtonDown(Buttons.DropCamera) && OptionsManager.DropCamera && !UIManager.IsGameplayObstructed ())
				{
					if (OptionsManager.DropCameraFixed)
					{
						// Both toggles receive the negation of IsPanning, so each press flips the
						// drop camera; DropCameraFixed picks which kind.
						targetBoard.SkateCamera.ToggleFixedCamera(!targetBoard.SkateCamera.IsPanning);
					}
					else
					{
						targetBoard.SkateCamera.TogglePanningCamera(!targetBoard.SkateCamera.IsPanning);
					}
				}
				// True only on the frame the option changes, because wasDropCameraEnabled is
				// updated below.
				if (wasDropCameraEnabled && !OptionsManager.DropCamera && targetBoard.SkateCamera.IsPanning)
				{
					targetBoard.SkateCamera.TogglePanningCamera(false);
				}

				// While panning, Screm toggles zoom (the same press also triggers Rider.Screm
				// further down); outside panning, zoom is forced off.
				if (targetBoard.SkateCamera.IsPanning)
				{
					if (playerInput.GetButtonDown(Buttons.Screm))
					{
						targetBoard.SkateCamera.ToggleCameraZoom(!targetBoard.SkateCamera.IsZooming);
					}
				}
				else
				{
					targetBoard.SkateCamera.ToggleCameraZoom(false);
				}
				wasDropCameraEnabled = OptionsManager.DropCamera;
			}

			// FLICK DETECTION
			float pushing = playerInput.GetAxis(Axis.Pushing);
			float steering = playerInput.GetAxis(Axis.Turning);
			if (!UIManager.IsGameplayObstructed ())
			{
				// A counter grows only while it is at least 0, so a -1 counter stays frozen.
				if (pushing > HardDirDeadzone && hardUpHeld >= 0)
				{
					hardUpHeld += Time.deltaTime;
				}
				if (pushing < -HardDirDeadzone && hardDownHeld >= 0)
				{
					hardDownHeld += Time.deltaTime;
				}
				if (steering > HardDirDeadzone && hardRightHeld >= 0)
				{
					hardRightHeld += Time.deltaTime;
				}
				if (steering < -HardDirDeadzone && hardLeftHeld >= 0)
				{
					hardLeftHeld += Time.deltaTime;
				}

				// Release is checked before the interval cap. With deadzone 0.7 and interval 0.3,
				// pushing to 0.9 for 0.2 s and returning to 0.1 records lastUpFlick = now. A 0.35
				// s hold reaches -1 first, so its release records nothing.
				if (Mathf.Abs(pushing) < HardDirDeadzone)
				{
					if (hardUpHeld > 0)
					{
						lastUpFlick = Time.timeSinceLevelLoad;
					}
					if (hardDownHeld > 0)
					{
						lastDownFlick = Time.timeSinceLevelLoad;
					}
					hardUpHeld = hardDownHeld = 0;
				}
				if (Mathf.Abs(steering) < HardDirDeadzone)
				{
					if (hardRightHeld > 0)
					{
						lastRightFlick = Time.timeSinceLevelLoad;
					}
					if (hardLeftHeld > 0)
					{
						lastLeftFlick = Time.timeSinceLevelLoad;
					}
					hardLeftHeld = hardRightHeld = 0;
				}

				if (hardUpHeld >= HardDirInterval)
				{
					hardUpHeld = -1;
				}
				if (hardDownHeld >= HardDirInterval)
				{
					hardDownHeld = -1;
				}
				if (hardRightHeld >= HardDirInterval)
				{
					hardRightHeld = -1;
				}
				if (hardLeftHeld >= HardDirInterval)
				{
					hardLeftHeld = -1;
				}

				// Pairs need the second flick on this frame and the opposite one within
				// FlickInterval; e.g. left at 10.0 and right at 10.2 gives 0.2 < 0.3, so the
				// gesture is set to 10.2. The initial -1 values make the gap at least 1, so no
				// false pair occurs.
				if (lastRightFlick == Time.timeSinceLevelLoad && lastRightFlick - lastLeftFlick < FlickInterval)
				{
					// Left-Right Flick!
					lastLeftRightFlick = Time.timeSinceLevelLoad;
				}
				if (lastLeftFlick == Time.timeSinceLevelLoad && lastLeftFlick - lastRightFlick < FlickInterval)
				{
					// Right-Left Flick!
					lastRightLeftFlick = Time.timeSinceLevelLoad;
				}
				
				if (lastUpFlick == Time.timeSinceLevelLoad && lastUpFlick - lastDownFlick < FlickInterval)
				{
					// Down-Up Flick
					lastDownUpFlick = Time.timeSinceLevelLoad;
				}
				if (lastDownFlick == Time.timeSinceLevelLoad && lastDownFlick - lastUpFlick < FlickInterval)
				{
					// Up-Down Flick
					lastUpDownFlick = Time.timeSinceLevelLoad;
				}
			}
			else
			{
				// Marks every counter -1, so a stick still held when a menu closes isn't read as a
				// flick.
				hardUpHeld = -1;
				hardDownHeld = -1;
				hardLeftHeld = -1;
				hardRightHeld = -1;
			}

			// CONTROL BOARD
			if (UIManager.IsGameplayObstructed() )
			{
				// Returning here skips all board control while obstructed; the timestamp drives
				// the 0.2 s suppression.
				lastTimeGameplayObstructed = Time.timeSinceLevelLoad;
				return;
			}
            if (targetBoard != null)
            {
				// A reset point can only be saved while grounded and not bailed, and during a
				// mission only if that mission allows custom resets.
				if (playerInput.GetButtonDown(Buttons.SetResetPoint) && !targetBoard.RiderBailed && !targetBoard.IsOnAir)
				{
					if (!MissionManager.MissionActive || MissionManager.CurMissionAllowsCustomResets())
					{
						targetBoard.SaveResetPosition();
					}
				}
				if (!hasResetToStart)
				{
					Skatebirb.Levels.ResetPosition.ResetToStart(targetBoard);
					hasResetToStart = true;
				}
				else if (playerInput.GetButtonDown(Buttons.Reset) && lastResetTime + 0.5f < Time.timeSinceLevelLoad)
				{
					// 0.5 s debounce: after a reset at 12.0, the next press is accepted only after
					// 12.5.
					targetBoard.TeleportToResetPosition();
					lastResetTime = Time.timeSinceLevelLoad;
				}
			}
			if (targetBoard == null)
			{
				return;
			}
			if (playerInput.GetButtonDown(Buttons.Screm))
			{
				// Screm is handled before the crash check, so it also works while crashed.
				targetBoard.Rider.Screm();
			}
			if (!targetBoard.Rider.IsCrashed)
			{
				bool ollie = playerInput.GetButton(Buttons.Ollie);
				bool olliePressed = playerInput.GetButtonDown(Buttons.Ollie);
				bool ollieReleased = playerInput.GetButtonUp(Buttons.Ollie);
				bool grab = playerInput.GetButton(Buttons.Grab);
				bool grabPressed = playerInput.GetButtonDown(Buttons.Grab);
				bool grabReleased = playerInput.GetButtonUp(Buttons.Grab);
				bool flip = playerInput.GetButton(Buttons.Flip);
				bool flipPressed = playerInput.GetButtonDown(Buttons.Flip);
				bool flipReleased = playerInput.GetButtonUp(Buttons.Flip);
				bool grind = playerInput.GetButton(Buttons.Grind);
				bool grindPressed = playerInput.GetButtonDown(Buttons.Grind);
				bool grindReleased = playerInput.GetButtonUp(Buttons.Grind);
				bool transfer = playerInput.GetButton(Buttons.Transfer);
				bool transferPressed = playerInput.GetButtonDown(Buttons.Transfer);
				bool bailPressed = playerInput.GetButtonDown(Buttons.Bail);
				// A null ramp means flat ground; ground grabs and manual gestures below require
				// it.
				RampZone curRamp = targetBoard.Movement.CurRamp;

				if (Time.timeSinceLevelLoad - lastTimeGameplayObstructed < 0.2f)
				{
					ollie = false;
					olliePressed = false;
					ollieReleased = false;
					grab = false;
					grabPressed = false;
					grabReleased = false;
					flip = false;
					flipPressed = false;
					flipReleased = false;
					grind = false;
				}

				// Letting go of Ollie lifts the hold-based blocks for the enabled options.
				if (OptionsManager.OllieAlsoGrinds)
				{
					if (blockOllieGrindUntilRelease && !ollie)
					{
						blockOllieGrindUntilRelease = false;
					}
					if (blockOllieGrindFromHoldUntilRelease && !ollie)
					{
						blockOllieGrindFromHoldUntilRelease = false;
					}
				}
				if (OptionsManager.OllieAlsoFliptricks)
				{
					if (blockOllieFliptrickUntilRelease && !ollie)
					{
						blockOllieFliptrickUntilRelease = false;
					}
				}
				// True when any grindable or lippable element is near; it is only computed under
				// OllieAlsoGrinds.
				bool closeToGrindable = false;
				if (OptionsManager.OllieAlsoGrinds)
				{
					if (Skatebirb.Util.ImportantStuff.TrickableElements.GetNearestGrindable(targetBoard) != null)
					{
						closeToGrindable = true;
					}
				}
				if (OptionsManager.OllieAlsoGrinds)
				{
					if (Skatebirb.Util.ImportantStuff.TrickableElements.GetNearestLippable(targetBoard) != null)
					{
						closeToGrindable = true;
					}
				}
				// A held Ollie becomes Grind near a rail or lip, or while falling when no
				// ollie-out block is set, and a non-grind trick in progress is force-stopped so
				// the grind can start. The grounded branch sets the from-hold block every frame,
				// so an Ollie held since the ground needs a fresh press near a rail (next branch).
				if (OptionsManager.OllieAlsoGrinds && ollie && !blockOllieGrindFromHoldUntilRelease &&
					((closeToGrindable || (!blockOllieGrindUntilRelease && targetBoard.Velocity.y < 0))))
				{
					grind = true;
					if (closeToGrindable && targetBoard.Trick.IsPlayingTrick() && !targetBoard.Trick.IsPlayingGrind() && !targetBoard.Trick.IsPlayingLip())
					{
						targetBoard.Trick.ForceStop();
					}
				}
				else if (OptionsManager.OllieAlsoGrinds && olliePressed && closeToGrindable && blockOllieGrindFromHoldUntilRelease)
				{
					grind = true;
					if (closeToGrindable && targetBoard.Trick.IsPlayingTrick() && !targetBoard.Trick.IsPlayingGrind() && !targetBoard.Trick.IsPlayingLip())
					{
						targetBoard.Trick.ForceStop();
					}
				}

				// Holding Ollie above the safe height synthesizes a Flip press and blocks
				// ollie-grinding until release; in vert the ollie inputs are cleared so the ollie
				// logic below doesn't also react.
				if (OptionsManager.OllieAlsoFliptricks && !blockOllieFliptrickUntilRelease && !blockOllieFliptrickUntilStable && ollie && targetBoard.HeightOffGround > MinHeightForSafeKickflip)
				{
					flipPressed = true;
					blockOllieGrindUntilRelease = true;
					if (targetBoard.Movement.IsInVert)
					{
						ollie = false;
						olliePressed = false;
						ollieReleased = false;
					}
				}

				// PreparingToOllie is true while Ollie is held on the ground or when no air ollie
				// is available.
				if (ollie || olliePressed)
				{
					if (!targetBoard.IsOnAir || !CanAirOllie())
					{
						targetBoard.Rider.PreparingToOllie = true;

						if (targetBoard.Trick.IsPlayingGrind())
						{
							targetBoard.Trick.PreparingToOllieFromGrind(steering);
						}
					}
					else
					{
						targetBoard.Rider.PreparingToOllie = false;
					}
				}
				else
				{
					targetBoard.Rider.PreparingToOllie = false;
				}

				float pushingInput = pushing;
				float turningInput = steering;

				// Releasing Grab or Flip ends held tricks before any branch runs.
				if (grabReleased || flipReleased)
				{
					targetBoard.Trick.CancelHeldTricks();
				}

				// With OllieAlsoGrinds, holding Ollie is what keeps the grind, so exit happens on
				// press; otherwise it happens on release. Both paths return and reset the
				// air-ollie count, so one air ollie is available after leaving the rail.
				if (targetBoard.Trick.IsPlayingGrind() || targetBoard.Trick.IsPlayingLip())
				{
					if (OptionsManager.OllieAlsoGrinds)
					{
						if (olliePressed)
						{
							if (targetBoard.Trick.IsPlayingGrind())
							{
								targetBoard.Trick.OllieFromGrind(steering);
							}
							else
							{
								targetBoard.Movement.OllieOutOfLip();
							}
                            blockOllieFliptrickUntilRelease = true;
                            blockOllieGrindUntilRelease = true;
                        }
                        
					}
					else if (ollieReleased)
					{
						if (targetBoard.Trick.IsPlayingGrind())
						{
							targetBoard.Trick.OllieFromGrind(steering);
						}
						else
						{
							targetBoard.Movement.OllieOutOfLip();
						}
					}
					
					airOlliesSinceGrounded = 0;
					return;
				}
				if (targetBoard.Trick.IsPlayingManual())
				{
					
					// Releasing Ollie during a manual stops it and pops straight into an Ollie.
					if (ollieReleased)
					{
						targetBoard.Trick.ForceStop();
						targetBoard.Trick.Play("Ollie");
                        blockOllieFliptrickUntilRelease = true;
                        blockOllieGrindUntilRelease = true;
                    }
					airOlliesSinceGrounded = 0;
					return;
				}

				// Grounded: these checks form an if/else chain, so at most one of ollie release,
				// grind, grab, bail or flip release acts per frame.
				if (!targetBoard.IsOnAir)
				{
					blockOllieFliptrickUntilStable = false;
					blockOllieGrindUntilRelease = false;
					blockOllieFliptrickUntilRelease = false;
					airOlliesSinceGrounded = 0;
					blockOllieGrindFromHoldUntilRelease = true;
                    if (ollieReleased)
                    {
						// OllieIntoVert gets the first chance; only when it returns false is a
						// normal Ollie played.
						if (!targetBoard.Movement.OllieIntoVert())
						{
							targetBoard.Trick.Play("Ollie");
							if (OptionsManager.Debug_RampOllies)
							{
								Debug.Log("Normal ollie");
							}
							targetBoard.Movement.IgnoreVertsUntilStable();
						}
					}
					else if (grind)
					{
						targetBoard.AttemptToLipOrGrind();
					}
					else if (grabPressed)
					{
						if (curRamp == null)
						{
							targetBoard.AttemptToGrab("Grab Monch");
						}
					}
					else if (bailPressed)
					{
						targetBoard.Bail();
					}
					else if (flipReleased)
					{
						// Releasing Flip at near standstill (|LocalSpeed| < 2) reverses the
						// rolling direction at target speed 3 instead of doing a trick.
						if (Mathf.Abs(targetBoard.LocalSpeed) < 2)
						{
							targetBoard.Movement.SetRollingBackward(!targetBoard.Movement.RollingBackward);
							targetBoard.Movement.SetTargetSpeed(3);
						}
					}

					// Down then up within FlickInterval plays Manual, and up then down plays Nose
					// Manual; each timestamp is set to -1 after use.
					if (lastUpDownFlick == Time.timeSinceLevelLoad && curRamp == null)
					{
						// Nose Manual
						targetBoard.Trick.Play("Nose Manual");
						lastUpDownFlick = -1;
					}
					else if (lastDownUpFlick == Time.timeSinceLevelLoad && curRamp == null)
					{
						// Manual
						targetBoard.Trick.Play("Manual");
						lastDownUpFlick = -1;
					}
				}
				else
				{
					bool doingTrick = false;

					if (grind || ollie)
					{
						if (grind && !ollie)
						{
							doingTrick = targetBoard.AttemptToLipOrGrind();
						}
						else if (ollie && !grind)
						{
							// Ollie alone uses the full CanAirOllie check, while Ollie with Grind
							// (below) tries the grind first and checks only the air-ollie count
							// plus vert direction.
							if (olliePressed && CanAirOllie())
							{
								targetBoard.Movement.FlattenBoardInAir();
								targetBoard.Movement.IgnoreVertsUntilStable();
								targetBoard.Trick.Play("Air Ollie");
								airOlliesSinceGrounded++;
								doingTrick = true;
							}
						}
						else
						{
							doingTrick = targetBoard.AttemptToLipOrGrind();

							if (!doingTrick)
							{
								if (!targetBoard.Movement.IsInVert || targetBoard.Movement.AverageVelocity.y > 0)
								{
									if (olliePressed && airOlliesSinceGrounded < MaxAirOllies)
									{
										targetBoard.Movement.FlattenBoardInAir();
										targetBoard.Movement.IgnoreVertsUntilStable();
										targetBoard.Trick.Play("Air Ollie");
										airOlliesSinceGrounded++;
										doingTrick = true;
									}
								}
							}
						}						
					}

					if (flipPressed && !doingTrick)
					{
						// Threshold ±0.3 on each axis picks from a 3×3 table; e.g. steering -0.5
						// with pushing 0.6 gives Hardflip, and neutral on both gives Kickflip.
						if (turningInput <= -0.3f)
						{
							if (pushingInput <= -0.3f)
							{
								targetBoard.AttemptToFliptrick("Varial Kickflip");
							}
							else if (pushingInput >= 0.3f)
							{
								targetBoard.AttemptToFliptrick("Hardflip");
							}
							else
							{
								targetBoard.AttemptToFliptrick("Kickflip");
							}
						}
						else if (turningInput >= 0.3f)
						{
							if (pushingInput <= -0.3f)
							{
								targetBoard.AttemptToFliptrick("Varial Heelflip");
							}
							else if (pushingInput >= 0.3f)
							{
								targetBoard.AttemptToFliptrick("Inward Heelflip");
							}
							else
							{
								targetBoard.AttemptToFliptrick("Heelflip");
							}
						}
						else
						{
							if (pushingInput <= -0.3f)
							{
								targetBoard.AttemptToFliptrick("Pop Shuvit");
							}
							else if (pushingInput >= 0.3f)
							{
								targetBoard.AttemptToFliptrick("Impossible");
							}
							else
							{
								targetBoard.AttemptToFliptrick("Kickflip");
							}
						}
					}
					else if (!targetBoard.Trick.IsPlayingTrick() && grab)
					{
						// Steering is tested before pushing, so a diagonal picks Nose or Tail;
						// neutral and forward both give Grab Mindy.
						if (turningInput <= -0.3f)
						{
							targetBoard.AttemptToGrab("Grab Nose");
						}
						else if (turningInput >= 0.3f)
						{
							targetBoard.AttemptToGrab("Grab Tail");
						}
						else if (pushingInput <= -0.3f)
						{
							targetBoard.AttemptToGrab("Grab Squirrel");
						}
						else if (pushingInput >= 0.3f)
						{
							targetBoard.AttemptToGrab("Grab Mindy");
						}
						else
						{
							targetBoard.AttemptToGrab("Grab Mindy");
						}
					}
					else if (transfer || transferPressed)
					{
						// In vert, a press transfers and holding calls TransferFromVert(true);
						// outside vert, a press only flattens the board.
						if (targetBoard.Movement.IsInVert)
						{
							if (transferPressed)
							{
								targetBoard.Movement.TransferFromVert();
							}
							else
							{
								targetBoard.Movement.TransferFromVert(true);
							}
						}
						else if (transferPressed)
						{
							targetBoard.Movement.FlattenBoardInAir();
						}
					}
					else if (bailPressed)
					{
						targetBoard.Bail();
					}
				}
			}
			else
			{
				// Crashed: both blocks are set so that a held Ollie after getting up doesn't trick
				// at once; an Ollie press more than 1 s after LastBailedTime gets the rider up.
				blockOllieFliptrickUntilStable = true;
				blockOllieGrindUntilRelease = true;
				airOlliesSinceGrounded = 0;
				if (playerInput.GetButtonDown(Buttons.Ollie) && targetBoard.LastBailedTime + 1 < Time.timeSinceLevelLoad)
				{
					targetBoard.GetBackUp();
				}
			}
		}

		/// <summary>
		/// Counted against MaxAirOllies (1) and reset on every grounded, grinding, manual or
		/// crashed frame.
		/// </summary>
		private int airOlliesSinceGrounded;
		private const float MaxAirOllies = 1;
		private const float MinGroundDisForFallingAirOllie = 1.5f;
		private const float AirOllieDelayFromGrounded = 0.05f;
		/// <summary>
		/// Fails when the air ollie is used up, when descending in vert, within 0.05 s of leaving
		/// the ground, or when falling below 1.5 height; e.g. falling at height 1.0 gives false,
		/// while rising at 1.0 passes.
		/// </summary>
		private bool CanAirOllie()
		{
			if (airOlliesSinceGrounded >= MaxAirOllies)
			{
				return false;
			}
			if (targetBoard.Movement.IsInVert && targetBoard.Movement.AverageVelocity.y < 0)
			{
				return false;
			}
			if (targetBoard.Movement.TimeSinceGrounded < AirOllieDelayFromGrounded)
			{
				return false;
			}
			if (targetBoard.Movement.AverageVelocity.y < 0 && targetBoard.HeightOffGround < MinGroundDisForFallingAirOllie)
            {
				return false;
            }
			return true;
		}
		private const float SteeringPushDeadzone = 0.2f;
		private const float SteeringPushFromStoppedDeadzone = 0.5f;

		#region Button/Axis Classes

		/// <summary>
		/// Action names passed to Rewired GetAxis; Turning reads the action named "Steering".
		/// </summary>
		public class Axis
		{
			public const string Turning = "Steering";
			public const string Pushing = "Pushing";
			public const string LookHoriz = "LookHoriz";
			public const string LookVert = "LookVert";
			public const string HoldLookHoriz = "HoldLookHoriz";
			public const string HoldLookVert = "HoldLookVert";
			public const string Twist = "Twist";
		}

		/// <summary>
		/// Action names passed to Rewired GetButton, GetButtonDown and GetButtonUp.
		/// </summary>
		public class Buttons
		{
			public const string Ollie = "Ollie";
			public const string Flip = "Flip";
			public const string Grind = "Grind";
			public const string Grab = "Grab";

			public const string Screm = "Screm";
			public const string Transfer = "Transfer";
			public const string Bail = "Bail";

			public const string Reset = "Reset";
			public const string SetResetPoint = "SetResetPoint";
			public const string HoldLook = "HoldLook";
			public const string DropCamera = "DropCamera";

			public const string Menu = "Menu";
			public const string NextTrack = "NextTrack";
			public const string PrevTrack = "PrevTrack";
		}
		#endregion
	}
}
