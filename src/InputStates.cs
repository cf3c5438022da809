/*
 * Tracks the keyboard and four gamepads from frame to frame and answers input questions: did a key
 * or button go down this frame, is it held, and did a direction fire, with auto-repeat.
 * updateStates must run once per frame before any query, because every "was" check compares the
 * current snapshot with the one from the previous call. StartPlayerIndex limits the unqualified
 * queries to one pad, or opens them to all four when it equals PAD_INDEX_PLAYER_NONE; the keyboard
 * acts as player one. The directional checks keep millisecond timers per pad and per direction,
 * and the query calls themselves advance those timers, so how often and in what order they run
 * each frame decides when repeats fire.
 */
namespace LaserLogic
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    public class InputStates
    {
        /// <summary>
        /// Keyboard snapshot from the previous updateStates call. wasKeyPressed compares it with
        /// currKeyboardState to find keys that went down this frame.
        /// </summary>
        private KeyboardState prevKeyboardState;
        private KeyboardState currKeyboardState;

        /// <summary>
        /// Gamepad snapshots, one slot per pad, indexed by the PAD_INDEX_PLAYER_1 to
        /// PAD_INDEX_PLAYER_4 values. Only 0 to 3 are valid indexes, which is why the padIndex
        /// overloads turn away NONE and AI before they reach these arrays.
        /// </summary>
        private GamePadState[] prevGamePadState;
        private GamePadState[] currGamePadState;

        /// <summary>
        /// Auto-repeat timers laid out as [pad][direction], with direction slots 0 left, 1 right, 2
        /// up and 3 down. Each holds the milliseconds the direction has been held since it last
        /// fired.
        /// </summary>
        private double[][] leftThumbstickMS;
        private double[][] rightThumbstickMS;
        private double[][] dpadMS;

        ////////// private members //////////
        private int startPlayerIndex = PAD_INDEX_PLAYER_NONE;

        ////////// public properties //////////
        public int StartPlayerIndex
        {
            // When this is PAD_INDEX_PLAYER_NONE, the unqualified queries scan all four pads. Any
            // other value is used directly as the pad array index, so it should be 0 to 3.
            get { return this.startPlayerIndex; }
            set { this.startPlayerIndex = value; }
        }

        ////////// public constants //////////
        public static int PAD_INDEX_PLAYER_1 = 0;
        public static int PAD_INDEX_PLAYER_2 = 1;
        public static int PAD_INDEX_PLAYER_3 = 2;
        public static int PAD_INDEX_PLAYER_4 = 3;
        /// <summary>
        /// AI and NONE are negative, so they never match a pad slot. The padIndex overloads return
        /// false for both instead of reading a pad.
        /// </summary>
        public static int PAD_INDEX_PLAYER_AI = -2;
        public static int PAD_INDEX_PLAYER_NONE = -999;

        /// <summary>
        /// Passed to every GamePadState button check in this class, including D-pad and face-button
        /// checks, not only thumbstick directions.
        /// </summary>
        public static float THUMBSTICK_TOLERANCE = 0.8f;

        ////////// private constants //////////
        private static int REPEAT_EVENT_MS = 200;

        // the keyboard is player one's pad: the keys that stand for its buttons
        private static Dictionary<Buttons, Keys> BUTTON_KEYS = new Dictionary<Buttons, Keys> {
            { Buttons.A, Keys.A }, { Buttons.B, Keys.B }, { Buttons.X, Keys.X }, { Buttons.Y, Keys.Y },
            { Buttons.Start, Keys.S }, { Buttons.Back, Keys.Escape } };

        /// <summary>
        /// Allocates snapshot arrays for four pads, plus a four-slot timer row per pad for each
        /// stick and for the D-pad. All timers start at zero, and the snapshots stay default
        /// structs until updateStates runs.
        /// </summary>
        public InputStates()
        {
            this.prevGamePadState = new GamePadState[4];
            this.currGamePadState = new GamePadState[4];

            this.leftThumbstickMS = new double[4][];
            this.rightThumbstickMS = new double[4][];
            this.dpadMS = new double[4][];

            for (int i = 0; i < this.leftThumbstickMS.Length; i++)
            {
                this.leftThumbstickMS[i] = new double[4];
                this.rightThumbstickMS[i] = new double[4];
                this.dpadMS[i] = new double[4];
            }
        }

        /// <summary>
        /// Call once per frame before any query. Calling it twice in one frame makes the previous
        /// snapshot a copy of an almost identical poll, and presses made between the two polls
        /// would never show as edges.
        /// </summary>
        public void updateStates()
        {
            this.prevKeyboardState = this.currKeyboardState;
            this.currKeyboardState = Keyboard.GetState();

            // All four slots are shifted before any pad is polled, so every previous state comes
            // from the same frame.
            for (int i = 0; i < this.prevGamePadState.Length; i++)
            {
                this.prevGamePadState[i] = this.currGamePadState[i];
            }

            // Slot order follows PlayerIndex One to Four, so an array index equals
            // (int)PlayerIndex. That is what the padIndexes documentation further down relies on.
            this.currGamePadState[0] = GamePad.GetState(PlayerIndex.One);
            this.currGamePadState[1] = GamePad.GetState(PlayerIndex.Two);
            this.currGamePadState[2] = GamePad.GetState(PlayerIndex.Three);
            this.currGamePadState[3] = GamePad.GetState(PlayerIndex.Four);

        }

        ////////// keyboard methods //////////
        public bool wasKeyPressed(Keys key)
        {
            // True only on the first frame the key is down: down in this snapshot and up in the
            // previous one. Holding the key gives one true, then false until it is released and
            // pressed again.
            return (this.currKeyboardState.IsKeyDown(key) &&
                this.prevKeyboardState.IsKeyUp(key));
        }

        public bool isKeyDown(Keys key)
        {
            return this.currKeyboardState.IsKeyDown(key);
        }

        /// <summary>
        /// The keyboard counts as player one's pad. Keyboard input is accepted when no start player
        /// is chosen or when player one is, and the unqualified queries ignore it for any other
        /// start player.
        /// </summary>
        private bool isKeyboardStartPlayer()
        {
            return this.startPlayerIndex == PAD_INDEX_PLAYER_NONE || this.startPlayerIndex == PAD_INDEX_PLAYER_1;
        }

        ////////// gamepad methods //////////



        #region isButtonDown
        public bool isButtonDown(Buttons button)
        {
            // if the StartPlayerIndex was set, then check if that player's button was down 
            if (this.startPlayerIndex != PAD_INDEX_PLAYER_NONE)
            {
                // The chosen pad is the only one consulted, so buttons held on other pads are
                // ignored. The keyboard is not checked here either.
                return this.isButtonDown(button, this.startPlayerIndex);
            }

            // With no start player, any pad holding the button counts. Pads are tried from player
            // one to four, stopping at the first hit.
            if (this.isButtonDown(button, PAD_INDEX_PLAYER_1))
            {
                return true;
            }
            if (this.isButtonDown(button, PAD_INDEX_PLAYER_2))
            {
                return true;
            }
            if (this.isButtonDown(button, PAD_INDEX_PLAYER_3))
            {
                return true;
            }
            if (this.isButtonDown(button, PAD_INDEX_PLAYER_4))
            {
                return true;
            }
            
            return false;
        }

        public bool isButtonDown(Buttons button, int index)
        {
            // Level check on the current snapshot only, so it stays true every frame the button is
            // held.
            return this.currGamePadState[index].IsButtonDown(button, THUMBSTICK_TOLERANCE);
        }
        #endregion

        #region wasButtonPressed
        public bool wasButtonPressed(Buttons button)
        {
            // if the StartPlayerIndex was set, then check if that player pressed button 
            if (this.startPlayerIndex != PAD_INDEX_PLAYER_NONE)
            {
                // A chosen start player's fresh press is the only one that counts. Presses on
                // other pads in the same frame are ignored.
                return this.wasButtonPressed(button, this.startPlayerIndex);
            }

            // StartPlayerIndex not specified -> check if any PlayerIndex pressed button
            return this.wasButtonPressed_ByAny(button);
        }

        /// <summary>
        /// Ignores StartPlayerIndex completely. Returns true if any of the four pads has a fresh
        /// press this frame, checking pads in player order and stopping at the first.
        /// </summary>
        public bool wasButtonPressed_ByAny(Buttons button)
        {
            if (this.wasButtonPressed(button, PAD_INDEX_PLAYER_1))
            {
                return true;
            }
            if (this.wasButtonPressed(button, PAD_INDEX_PLAYER_2))
            {
                return true;
            }
            if (this.wasButtonPressed(button, PAD_INDEX_PLAYER_3))
            {
                return true;
            }
            if (this.wasButtonPressed(button, PAD_INDEX_PLAYER_4))
            {
                return true;
            }

            return false;
        }

        public bool wasButtonPressed(Buttons button, int index)
        {
            // Edge check: the button is down in this frame's snapshot and up in the previous one,
            // with the same tolerance on both.
            return (this.currGamePadState[index].IsButtonDown(button, THUMBSTICK_TOLERANCE) &&
                this.prevGamePadState[index].IsButtonUp(button, THUMBSTICK_TOLERANCE));
        }
        
        /// <summary>
        /// Reports which player freshly pressed the button and ignores StartPlayerIndex. Player one
        /// is checked first, so if players one and three press in the same frame the result is
        /// PAD_INDEX_PLAYER_1. Player one also wins when the matching key in BUTTON_KEYS was
        /// pressed; buttons with no mapped key are read from the pads only. No press gives
        /// PAD_INDEX_PLAYER_NONE.
        /// </summary>
        public int whoPressedButton(Buttons button)
        {
            if (this.wasButtonPressed(button, PAD_INDEX_PLAYER_1) ||
                (BUTTON_KEYS.ContainsKey(button) && this.wasKeyPressed(BUTTON_KEYS[button])))
            {
                return PAD_INDEX_PLAYER_1;
            }
            if (this.wasButtonPressed(button, PAD_INDEX_PLAYER_2))
            {
                return PAD_INDEX_PLAYER_2;
            }
            if (this.wasButtonPressed(button, PAD_INDEX_PLAYER_3))
            {
                return PAD_INDEX_PLAYER_3;
            }
            if (this.wasButtonPressed(button, PAD_INDEX_PLAYER_4))
            {
                return PAD_INDEX_PLAYER_4;
            }

            return PAD_INDEX_PLAYER_NONE;
        }
        #endregion

        #region wasLeftThumbstickMovement
        /// <summary>
        /// Each per-pad call may reset or advance a timer. When an earlier pad fires, the later
        /// pads are not called, so their timers do not advance this frame.
        /// </summary>
        public bool wasLeftThumbstickMovement(Buttons button, GameTime gt)
        {
            // if the StartPlayerIndex was set, then check if that player wasLeftThumbstickMovement
            if (this.startPlayerIndex != PAD_INDEX_PLAYER_NONE)
            {
                return this.wasLeftThumbstickMovement(button, gt, this.startPlayerIndex);
            }

            // StartPlayerIndex not specified -> check if any player wasLeftThumbstickMovement
            if (this.wasLeftThumbstickMovement(button, gt, PAD_INDEX_PLAYER_1))
            {
                return true;
            }
            if (this.wasLeftThumbstickMovement(button, gt, PAD_INDEX_PLAYER_2))
            {
                return true;
            }
            if (this.wasLeftThumbstickMovement(button, gt, PAD_INDEX_PLAYER_3))
            {
                return true;
            }
            if (this.wasLeftThumbstickMovement(button, gt, PAD_INDEX_PLAYER_4))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns a held stick direction into repeated events. It returns true on the frame the
        /// direction is first pushed, then true again each time more than REPEAT_EVENT_MS of held
        /// time has built up. At a steady 16.67 ms per frame, the push frame fires and zeros the
        /// timer, each later frame adds 16.67, and the twelfth held frame reaches about 200.0004
        /// ms, which is over 200, so it fires and zeros the timer again.
        /// </summary>
        public bool wasLeftThumbstickMovement(Buttons button, GameTime gt, int index)
        {
            // Slot 0 is left. Any button other than right, up or down, including a button from
            // another control, also lands in slot 0 and shares left's timer.
            int msIndex = 0;
            if (button == Buttons.LeftThumbstickRight) { msIndex = 1; }
            if (button == Buttons.LeftThumbstickUp) { msIndex = 2; }
            if (button == Buttons.LeftThumbstickDown) { msIndex = 3; }

            // A released direction returns false without clearing its timer. The next fresh press
            // zeros the timer anyway.
            if (this.currGamePadState[index].IsButtonDown(button, THUMBSTICK_TOLERANCE))
            {
                if (this.prevGamePadState[index].IsButtonUp(button, THUMBSTICK_TOLERANCE))
                {
                    this.leftThumbstickMS[index][msIndex] = 0;
                    return true;
                }
                else
                {
                    // The timer only grows when this method is called for this direction. Calling
                    // it twice in a frame adds the elapsed time twice, and frames with no call add
                    // nothing.
                    this.leftThumbstickMS[index][msIndex] += gt.ElapsedGameTime.TotalMilliseconds;
                    if (this.leftThumbstickMS[index][msIndex] > REPEAT_EVENT_MS)
                    {
                        // Resetting to zero instead of subtracting the threshold drops any
                        // overshoot. The gap between repeats is therefore the first whole number
                        // of frames whose summed time passes 200 ms.
                        this.leftThumbstickMS[index][msIndex] = 0;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region wasRightThumbstickMovement
        /// <summary>
        /// Same dispatch as the left-stick version, driving its own timers in rightThumbstickMS. A
        /// hit on an earlier pad again leaves later pads' timers where they were.
        /// </summary>
        public bool wasRightThumbstickMovement(Buttons button, GameTime gt)
        {
            // if the StartPlayerIndex was set, then check if that player wasRightThumbstickMovement
            if (this.startPlayerIndex != PAD_INDEX_PLAYER_NONE)
            {
                return this.wasRightThumbstickMovement(button, gt, this.startPlayerIndex);
            }

            // StartPlayerIndex not specified -> check if any player wasRightThumbstickMovement
            if (this.wasRightThumbstickMovement(button, gt, PAD_INDEX_PLAYER_1))
            {
                return true;
            }
            if (this.wasRightThumbstickMovement(button, gt, PAD_INDEX_PLAYER_2))
            {
                return true;
            }
            if (this.wasRightThumbstickMovement(button, gt, PAD_INDEX_PLAYER_3))
            {
                return true;
            }
            if (this.wasRightThumbstickMovement(button, gt, PAD_INDEX_PLAYER_4))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same repeat rule as the left stick, using rightThumbstickMS. Right, up and down take
        /// slots 1 to 3, and every other button shares slot 0.
        /// </summary>
        public bool wasRightThumbstickMovement(Buttons button, GameTime gt, int index)
        {
            int msIndex = 0;
            if (button == Buttons.RightThumbstickRight) { msIndex = 1; }
            if (button == Buttons.RightThumbstickUp) { msIndex = 2; }
            if (button == Buttons.RightThumbstickDown) { msIndex = 3; }

            if (this.currGamePadState[index].IsButtonDown(button, THUMBSTICK_TOLERANCE))
            {
                if (this.prevGamePadState[index].IsButtonUp(button, THUMBSTICK_TOLERANCE))
                {
                    this.rightThumbstickMS[index][msIndex] = 0;
                    return true;
                }
                else
                {
                    this.rightThumbstickMS[index][msIndex] += gt.ElapsedGameTime.TotalMilliseconds;
                    if (this.rightThumbstickMS[index][msIndex] > REPEAT_EVENT_MS)
                    {
                        this.rightThumbstickMS[index][msIndex] = 0;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region wasDPadMovement
        /// <summary>
        /// Same dispatch as the stick versions, driving the timers in dpadMS.
        /// </summary>
        public bool wasDPadMovement(Buttons button, GameTime gt)
        {
            // if the StartPlayerIndex was set, then check if that player wasDPadMovement
            if (this.startPlayerIndex != PAD_INDEX_PLAYER_NONE)
            {
                return this.wasDPadMovement(button, gt, this.startPlayerIndex);
            }

            // StartPlayerIndex not specified -> check if any player wasDPadMovement
            if (this.wasDPadMovement(button, gt, PAD_INDEX_PLAYER_1))
            {
                return true;
            }
            if (this.wasDPadMovement(button, gt, PAD_INDEX_PLAYER_2))
            {
                return true;
            }
            if (this.wasDPadMovement(button, gt, PAD_INDEX_PLAYER_3))
            {
                return true;
            }
            if (this.wasDPadMovement(button, gt, PAD_INDEX_PLAYER_4))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same repeat rule for the D-pad. It fires on the press frame, then each time held time
        /// exceeds REPEAT_EVENT_MS, using the timers in dpadMS.
        /// </summary>
        public bool wasDPadMovement(Buttons button, GameTime gt, int index)
        {
            int msIndex = 0;
            if (button == Buttons.DPadRight) { msIndex = 1; }
            if (button == Buttons.DPadUp) { msIndex = 2; }
            if (button == Buttons.DPadDown) { msIndex = 3; }

            if (this.currGamePadState[index].IsButtonDown(button, THUMBSTICK_TOLERANCE))
            {
                if (this.prevGamePadState[index].IsButtonUp(button, THUMBSTICK_TOLERANCE))
                {
                    this.dpadMS[index][msIndex] = 0;
                    return true;
                }
                else
                {
                    this.dpadMS[index][msIndex] += gt.ElapsedGameTime.TotalMilliseconds;
                    if (this.dpadMS[index][msIndex] > REPEAT_EVENT_MS)
                    {
                        this.dpadMS[index][msIndex] = 0;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region wasDirectionKDLR (KeyboardGamepadDpad LeftThumbstick RightThumbstick)
        /// <summary>
        /// Checks if a gamepad button directional event/movement occurred.
        /// Button directional events repeat at REPEAT_EVENT_MS.
        /// If the StartPlayerIndex was set, then check if that player pressed button, otherwise check by any Player
        /// </summary>
        /// <param name="key">A Microsoft.Xna.Framework.Input.Keys value.</param>
        /// <param name="dpadButton">Dpad button value.</param>
        /// <param name="leftThumbstickButton">Left Thumbstick button value.</param>
        /// <param name="rightThumbstickButton">Right Thumbstick button value.</param>
        /// <param name="gt">GameTime for repeat event calculations.</param>
        /// <returns>True if a directional event occurred, otherwise false.</returns>
        public bool wasDirectionKDLR(Keys key, Buttons dpadButton, Buttons leftThumbstickButton, Buttons rightThumbstickButton, GameTime gt)
        {    
            // The || chain short-circuits in the order D-pad, left stick, right stick, key. Once
            // the D-pad fires, the stick checks do not run and their timers do not advance this
            // frame. The key branch is a plain edge with no repeat, so a held arrow key fires only
            // once.
            return this.wasDPadMovement(dpadButton, gt) || 
                this.wasLeftThumbstickMovement(leftThumbstickButton, gt) || 
                this.wasRightThumbstickMovement(rightThumbstickButton, gt) ||
                (this.isKeyboardStartPlayer() && this.wasKeyPressed(key));
        }

        /// <summary>
        /// Same as wasDirectionKDLR except that check does not include RightThumbstick.
        /// </summary>
        /// <param name="key">A Microsoft.Xna.Framework.Input.Keys value.</param>
        /// <param name="dpadButton">Dpad button value.</param>
        /// <param name="leftThumbstickButton">Left Thumbstick button value.</param>
        /// <param name="gt">GameTime for repeat event calculations.</param>
        /// <returns>True if a directional event occurred, otherwise false.</returns>
        public bool wasDirectionKDL(Keys key, Buttons dpadButton, Buttons leftThumbstickButton, GameTime gt)
        {
            // Same as the four-input version, except the right stick is never called, so its
            // timers are left untouched.
            return this.wasDPadMovement(dpadButton, gt) ||
                this.wasLeftThumbstickMovement(leftThumbstickButton, gt) ||
                (this.isKeyboardStartPlayer() && this.wasKeyPressed(key));
        }

        /// <summary>
        /// Same as wasDirectionKDLR except that it will ignore StartPlayerIndex and check only with that specified PlayerIndex.
        /// </summary>
        /// <param name="key">A Microsoft.Xna.Framework.Input.Keys value.</param>
        /// <param name="dpadButton">Dpad button value.</param>
        /// <param name="leftThumbstickButton">Left Thumbstick button value.</param>
        /// <param name="rightThumbstickButton">Right Thumbstick button value.</param>
        /// <param name="gt">GameTime for repeat event calculations.</param>
        /// <param name="padIndex">Specify which player to check.</param>
        /// <returns>True if a directional event occurred, otherwise false.</returns>
        public bool wasDirectionKDLR(Keys key, Buttons dpadButton, Buttons leftThumbstickButton, Buttons rightThumbstickButton, GameTime gt, int padIndex)
        {
            // NONE and AI are answered false before any array access, since neither is a pad slot.
            if (padIndex == PAD_INDEX_PLAYER_NONE || padIndex == PAD_INDEX_PLAYER_AI)
            {
                return false;
            }
            
            // StartPlayerIndex plays no part here. The key counts only when padIndex is player
            // one, following the keyboard-as-player-one rule.
            return this.wasDPadMovement(dpadButton, gt, padIndex) ||
                this.wasLeftThumbstickMovement(leftThumbstickButton, gt, padIndex) ||
                this.wasRightThumbstickMovement(rightThumbstickButton, gt, padIndex) ||
                (padIndex == PAD_INDEX_PLAYER_1 && this.wasKeyPressed(key));
        }

        /// <summary>
        /// Same as wasDirectionKDLR(Keys, button, button, GameTime, int) except that check does not include RightThumbstick.
        /// </summary>
        /// <param name="key">A Microsoft.Xna.Framework.Input.Keys value.</param>
        /// <param name="dpadButton">Dpad button value.</param>
        /// <param name="leftThumbstickButton">Left Thumbstick button value.</param>
        /// <param name="gt">GameTime for repeat event calculations.</param>
        /// <param name="padIndex">Specify which player to check.</param>
        /// <returns>True if a directional event occurred, otherwise false.</returns>
        public bool wasDirectionKDL(Keys key, Buttons dpadButton, Buttons leftThumbstickButton, GameTime gt, int padIndex)
        {
            if (padIndex == PAD_INDEX_PLAYER_NONE || padIndex == PAD_INDEX_PLAYER_AI)
            {
                return false;
            }

            // Same short-circuit order as the right-stick version, minus the right stick.
            return this.wasDPadMovement(dpadButton, gt, padIndex) ||
                this.wasLeftThumbstickMovement(leftThumbstickButton, gt, padIndex) ||
                (padIndex == PAD_INDEX_PLAYER_1 && this.wasKeyPressed(key));
        }

        /// <summary>
        /// Same as wasDirectionKDLR(Keys, button, button, GameTime, int) except will check multiple PlayerIndex
        /// </summary>
        /// <param name="key">A Microsoft.Xna.Framework.Input.Keys value.</param>
        /// <param name="dpadButton">Dpad button value.</param>
        /// <param name="leftThumbstickButton">Left Thumbstick button value.</param>
        /// <param name="rightThumbstickButton">Right Thumbstick button value.</param>
        /// <param name="gt">GameTime for repeat event calculations.</param>
        /// <param name="padIndexes">Specify which players to check, for number use (int)Microsoft.Xna.Framework.PlayerIndex</param>
        /// <returns>True if a directional event occurred, otherwise false.</returns>
        public bool wasDirectionKDLR(Keys key, Buttons dpadButton, Buttons leftThumbstickButton, Buttons rightThumbstickButton, GameTime gt, int[] padIndexes)
        {
            // Stops at the first pad that fires, so pads later in the array get no timer update
            // that frame, and their order matters. An empty array returns false. Entries of NONE
            // or AI are skipped as false.
            foreach (int padIndex in padIndexes)
            {
                if (this.wasDirectionKDLR(key, dpadButton, leftThumbstickButton, rightThumbstickButton, gt, padIndex))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region wasKeyOrButtonPressed (Keyboard or Gamepad)
        /// <summary>
        /// Checks gamepad input.
        /// </summary>
        public bool wasKeyOrButtonPressed(Keys key, Buttons button)
        {
            // wasButtonPressed honours StartPlayerIndex, and the key counts only when the keyboard
            // belongs to the start player. For example, with StartPlayerIndex set to player two,
            // pressing the key does nothing, and only pad two's button counts.
            return this.wasButtonPressed(button) || (this.isKeyboardStartPlayer() && this.wasKeyPressed(key));
        }

        /// <summary>
        /// Checks gamepad input of a specific gamepad.
        /// </summary>
        public bool wasKeyOrButtonPressed(Keys key, Buttons button, int padIndex)
        {
            if (padIndex == PAD_INDEX_PLAYER_NONE || padIndex == PAD_INDEX_PLAYER_AI)
            {
                return false;
            }

            // A fresh press on the given pad, or the key when that pad is player one.
            return this.wasButtonPressed(button, padIndex) || (padIndex == PAD_INDEX_PLAYER_1 && this.wasKeyPressed(key));
        }

        /// <summary>
        /// Same as wasKeyOrButtonPressed(Keys, Buttons, int) except it checks multiple gamepads.
        /// </summary>
        public bool wasKeyOrButtonPressed(Keys key, Buttons button, int[] padIndexes)
        {
            // Returns on the first pad that matches. An empty array yields false.
            foreach (int padIndex in padIndexes)
            {
                if (wasKeyOrButtonPressed(key, button, padIndex))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same as wasKeyOrButtonPressed(Keys, Buttons) except StartPlayerIndex is forced to any PlayerIndex.
        /// </summary>
        public bool wasKeyOrButtonPressed_ByAny(Keys key, Buttons button)
        {
            // StartPlayerIndex is bypassed for both the pads and the keyboard, so the key always
            // counts here.
            return this.wasButtonPressed_ByAny(button) || this.wasKeyPressed(key);
        }
        #endregion

        #region isKeyOrButtonDown (Keyboard or Gamepad)
        /// <summary>
        /// Checks gamepad input.
        /// </summary>
        public bool isKeyOrButtonDown(Keys key, Buttons button)
        {
            // Held-state counterpart of wasKeyOrButtonPressed. It is true every frame the button
            // is down, or the key is down when the keyboard belongs to the start player.
            return this.isButtonDown(button) || (this.isKeyboardStartPlayer() && this.isKeyDown(key));
        }

        /// <summary>
        /// Checks gamepad input of a specific gamepad.
        /// </summary>
        public bool isKeyOrButtonDown(Keys key, Buttons button, int padIndex)
        {
            if (padIndex == PAD_INDEX_PLAYER_NONE || padIndex == PAD_INDEX_PLAYER_AI)
            {
                return false;
            }

            // Level check on one pad. The key is added only for player one.
            return this.isButtonDown(button, padIndex) || (padIndex == PAD_INDEX_PLAYER_1 && this.isKeyDown(key));
        }
        #endregion

        #region wasDirection
        public bool wasUpKDLR(GameTime gt)
        {
            // The wrappers below each bind one direction to its arrow key, D-pad button and stick
            // directions, then defer to the matching wasDirection overload. The arrow key gives a
            // single edge, while the pad inputs repeat.
            return this.wasDirectionKDLR(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, Buttons.RightThumbstickUp, gt);
        }

        /// <summary>
        /// KDL wrappers leave the right stick out, so its timers do not move when only these are
        /// called.
        /// </summary>
        public bool wasUpKDL(GameTime gt)
        {
            return this.wasDirectionKDL(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, gt);
        }

        public bool wasUpKDLR(GameTime gt, int padIndex)
        {
            return this.wasDirectionKDLR(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, Buttons.RightThumbstickUp, gt, padIndex);
        }

        public bool wasUpKDL(GameTime gt, int padIndex)
        {
            return this.wasDirectionKDL(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, gt, padIndex);
        }

        /// <summary>
        /// Array form: pads are tried in the given order until one fires.
        /// </summary>
        public bool wasUpKDLR(GameTime gt, int[] padIndexes)
        {
            return this.wasDirectionKDLR(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, Buttons.RightThumbstickUp, gt, padIndexes);
        }

        public bool wasDownKDLR(GameTime gt)
        {
            return this.wasDirectionKDLR(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, Buttons.RightThumbstickDown, gt);
        }

        public bool wasDownKDL(GameTime gt)
        {
            return this.wasDirectionKDL(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, gt);
        }

        public bool wasDownKDLR(GameTime gt, int padIndex)
        {
            return this.wasDirectionKDLR(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, Buttons.RightThumbstickDown, gt, padIndex);
        }

        public bool wasDownKDL(GameTime gt, int padIndex)
        {
            return this.wasDirectionKDL(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, gt, padIndex);
        }

        public bool wasDownKDLR(GameTime gt, int[] padIndexes)
        {
            return this.wasDirectionKDLR(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, Buttons.RightThumbstickDown, gt, padIndexes);
        }

        public bool wasLeftKDLR(GameTime gt)
        {
            return this.wasDirectionKDLR(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, Buttons.RightThumbstickLeft, gt);
        }

        public bool wasLeftKDL(GameTime gt)
        {
            return this.wasDirectionKDL(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, gt);
        }

        public bool wasLeftKDLR(GameTime gt, int padIndex)
        {
            return this.wasDirectionKDLR(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, Buttons.RightThumbstickLeft, gt, padIndex);
        }

        public bool wasLeftKDL(GameTime gt, int padIndex)
        {
            return this.wasDirectionKDL(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, gt, padIndex);
        }

        public bool wasLeftKDLR(GameTime gt, int[] padIndexes)
        {
            return this.wasDirectionKDLR(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, Buttons.RightThumbstickLeft, gt, padIndexes);
        }

        public bool wasRightKDLR(GameTime gt)
        {
            return this.wasDirectionKDLR(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, Buttons.RightThumbstickRight, gt);
        }

        public bool wasRightKDL(GameTime gt)
        {
            return this.wasDirectionKDL(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, gt);
        }

        public bool wasRightKDLR(GameTime gt, int padIndex)
        {
            return this.wasDirectionKDLR(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, Buttons.RightThumbstickRight, gt, padIndex);
        }

        public bool wasRightKDL(GameTime gt, int padIndex)
        {
            return this.wasDirectionKDL(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, gt, padIndex);
        }

        public bool wasRightKDLR(GameTime gt, int[] padIndexes)
        {
            return this.wasDirectionKDLR(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, Buttons.RightThumbstickRight, gt, padIndexes);
        }
        #endregion

        #region was
        public bool wasA()
        {
            // The face-button helpers bind each button to the keyboard key with the same letter,
            // matching BUTTON_KEYS.
            return this.wasKeyOrButtonPressed(Keys.A, Buttons.A);
        }

        public bool wasA(int padIndex)
        {
            return this.wasKeyOrButtonPressed(Keys.A, Buttons.A, padIndex);
        }

        public bool wasA(int[] padIndexes)
        {
            // A null array falls back to the StartPlayerIndex-based check instead of scanning
            // pads.
            if (padIndexes == null)
            {
                return this.wasA();
            }

            return this.wasKeyOrButtonPressed(Keys.A, Buttons.A, padIndexes);
        }

        public bool wasA_ByAny()
        {
            return this.wasKeyOrButtonPressed_ByAny(Keys.A, Buttons.A);
        }

        public bool wasB()
        {
            return this.wasKeyOrButtonPressed(Keys.B, Buttons.B);
        }

        public bool wasB(int[] padIndexes)
        {
            if (padIndexes == null)
            {
                return this.wasB();
            }

            return this.wasKeyOrButtonPressed(Keys.B, Buttons.B, padIndexes);
        }

        public bool wasB_ByAny()
        {
            return this.wasKeyOrButtonPressed_ByAny(Keys.B, Buttons.B);
        }

        public bool wasX()
        {
            return this.wasKeyOrButtonPressed(Keys.X, Buttons.X);
        }

        public bool wasX(int[] padIndexes)
        {
            if (padIndexes == null)
            {
                return this.wasX();
            }

            return this.wasKeyOrButtonPressed(Keys.X, Buttons.X, padIndexes);
        }

        public bool wasX_ByAny()
        {
            return this.wasKeyOrButtonPressed_ByAny(Keys.X, Buttons.X);
        }

        public bool wasY()
        {
            return this.wasKeyOrButtonPressed(Keys.Y, Buttons.Y);
        }

        public bool wasY(int[] padIndexes)
        {
            if (padIndexes == null)
            {
                return this.wasY();
            }

            return this.wasKeyOrButtonPressed(Keys.Y, Buttons.Y, padIndexes);
        }

        public bool wasY_ByAny()
        {
            return this.wasKeyOrButtonPressed_ByAny(Keys.Y, Buttons.Y);
        }

        public bool wasStart()
        {
            // Start is bound to the S key, the same pairing as in BUTTON_KEYS, so whoPressedButton
            // and this helper agree.
            return this.wasKeyOrButtonPressed(Keys.S, Buttons.Start);
        }

        public bool wasStart(int[] padIndexes)
        {
            if (padIndexes == null)
            {
                return this.wasStart();
            }

            return this.wasKeyOrButtonPressed(Keys.S, Buttons.Start, padIndexes);
        }

        public bool wasStart_ByAny()
        {
            return this.wasKeyOrButtonPressed_ByAny(Keys.S, Buttons.Start);
        }

        public bool wasBack()
        {
            // Back is bound to Escape, also matching BUTTON_KEYS.
            return this.wasKeyOrButtonPressed(Keys.Escape, Buttons.Back);
        }

        public bool wasBack(int[] padIndexes)
        {
            if (padIndexes == null)
            {
                return this.wasBack();
            }
            return this.wasKeyOrButtonPressed(Keys.Escape, Buttons.Back, padIndexes);
        }

        public bool wasBack_ByAny()
        {
            return this.wasKeyOrButtonPressed_ByAny(Keys.Escape, Buttons.Back);
        }
        #endregion

        #region is
        /// <summary>
        /// Held check for A that honours StartPlayerIndex, with the A key counting only for the
        /// keyboard player.
        /// </summary>
        public bool isADown()
        {
            return this.isKeyOrButtonDown(Keys.A, Buttons.A);
        }

        /// <summary>
        /// Held check for A on one pad. NONE and AI give false, and the A key counts only for
        /// player one.
        /// </summary>
        public bool isADown(int padIndex)
        {
            return this.isKeyOrButtonDown(Keys.A, Buttons.A, padIndex);
        }
        #endregion
    }
}
