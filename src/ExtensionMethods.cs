/*
 * Extends GamePadState so that one Buttons value, mixing digital buttons with one thumbstick
 * direction or trigger, can be tested as pressed or released against a deflection threshold. Each
 * method splits the value in two. The digital part is tested through the pad's own IsButtonDown or
 * IsButtonUp. The analog part is tested by comparing a stick axis or trigger value with
 * perTolerance. The two methods use opposite comparisons, inclusive for pressed and strict for
 * released, so for one state and tolerance an analog flag reads as exactly one of the two.
 */
using System;
using Microsoft.Xna.Framework.Input;

namespace LaserLogic
{
	/// <summary>
	/// Extension methods
	/// </summary>
	public static class ExtensionMethods
	{
        /// <summary>
        /// All the plain digital buttons
        /// </summary>
        private const Buttons DigitalButtons = Buttons.DPadUp | Buttons.DPadDown | Buttons.DPadLeft | Buttons.DPadRight |
                                               Buttons.Start | Buttons.Back | Buttons.LeftStick | Buttons.RightStick |
                                               Buttons.LeftShoulder | Buttons.RightShoulder | Buttons.BigButton |
                                               Buttons.A | Buttons.B | Buttons.X | Buttons.Y;

        /// <summary>
        /// Is the button a down
        /// 
        /// Gets around the issue that point and stick buttons are
        /// not simply down or up but are either here or not.
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public static bool IsButtonDown(this GamePadState gamePadState, Buttons button, float perTolerance)
        {
            // The actual button, without the direction
            Buttons buttonOrig = button & DigitalButtons;

            // Must be a down (with gap for per being = 1.0
            bool down = gamePadState.IsButtonDown(buttonOrig);

            // Tally any tricksy directions
            int directionBits = 0;
            // Counts the tested analog conditions that hold. The result needs this to equal
            // directionBits, so with no analog flag both stay 0 and only the digital part decides.
            int directionBitValue = 0;
            
            // The else-if chain tests at most one analog flag, in this order: left stick left,
            // right, down, up, then the right stick, then the left and right triggers. If several
            // are set, only the first found is checked.
            if ((button & Buttons.LeftThumbstickLeft) == Buttons.LeftThumbstickLeft)
            {
                directionBits++;
                // Stick axes run from -1 to 1, so left means X at or below -perTolerance. With
                // perTolerance 0.5, an X of -0.7 adds 1 and an X of -0.3 adds 0, which fails the
                // press.
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Left.X <= -perTolerance);
            }
            else if ((button & Buttons.LeftThumbstickRight) == Buttons.LeftThumbstickRight)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Left.X >= perTolerance);
            }
            else if ((button & Buttons.LeftThumbstickDown) == Buttons.LeftThumbstickDown)
            {
                directionBits++;
                // A thumbstick's Y grows upward, so down is a negative Y.
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Left.Y <= -perTolerance);
            }
            else if ((button & Buttons.LeftThumbstickUp) == Buttons.LeftThumbstickUp)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Left.Y >= perTolerance);
            }

            else if ((button & Buttons.RightThumbstickLeft) == Buttons.RightThumbstickLeft)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Right.X <= -perTolerance);
            }
            else if ((button & Buttons.RightThumbstickRight) == Buttons.RightThumbstickRight)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Right.X >= perTolerance);
            }
            else if ((button & Buttons.RightThumbstickDown) == Buttons.RightThumbstickDown)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Right.Y <= -perTolerance);
            }
            else if ((button & Buttons.RightThumbstickUp) == Buttons.RightThumbstickUp)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Right.Y >= perTolerance);
            }

            else if ((button & Buttons.LeftTrigger) == Buttons.LeftTrigger)
            {
                directionBits++;
                // Triggers read 0 when released and up to 1 when fully pulled, so only a lower
                // bound is checked. With perTolerance 0, any trigger value passes.
                directionBitValue += Convert.ToInt32(gamePadState.Triggers.Left >= perTolerance);
            }
            else if ((button & Buttons.RightTrigger) == Buttons.RightTrigger)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.Triggers.Right >= perTolerance);
            }
            // Example: for Buttons.A | Buttons.RightTrigger with the trigger at 0.2 and
            // perTolerance 0.5, directionBits is 1 and directionBitValue is 0, so this is false
            // even while A is held.
            return down && (directionBits == directionBitValue);
        }

        /// <summary>
        /// Is the button up
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public static bool IsButtonUp(this GamePadState gamePadState, Buttons button, float perTolerance)
        {
            // The actual button, without the direction
            Buttons buttonOrig = button & DigitalButtons;

            // Must be up
            bool up = buttonOrig == 0 || gamePadState.IsButtonUp(buttonOrig);

            // Tally any tricksy directions
            int directionBits = 0;
            // Counts the tested analog conditions that read as released. As in IsButtonDown, the
            // count must match directionBits.
            int directionBitValue = 0;

            // Same order and one-flag rule as the press test, so both methods examine the same
            // analog flag for a given button value.
            if ((button & Buttons.LeftThumbstickLeft) == Buttons.LeftThumbstickLeft)
            {
                directionBits++;
                // Strict comparison, the opposite of the press test. With perTolerance 0.5, an X
                // of exactly -0.5 counts as pressed there and not as released here.
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Left.X > -perTolerance);
            }
            else if ((button & Buttons.LeftThumbstickRight) == Buttons.LeftThumbstickRight)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Left.X < perTolerance);
            }
            else if ((button & Buttons.LeftThumbstickDown) == Buttons.LeftThumbstickDown)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Left.Y > -perTolerance);
            }
            else if ((button & Buttons.LeftThumbstickUp) == Buttons.LeftThumbstickUp)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Left.Y < perTolerance);
            }

            else if ((button & Buttons.RightThumbstickLeft) == Buttons.RightThumbstickLeft)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Right.X > -perTolerance);
            }
            else if ((button & Buttons.RightThumbstickRight) == Buttons.RightThumbstickRight)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Right.X < perTolerance);
            }
            else if ((button & Buttons.RightThumbstickDown) == Buttons.RightThumbstickDown)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Right.Y > -perTolerance);
            }
            else if ((button & Buttons.RightThumbstickUp) == Buttons.RightThumbstickUp)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.ThumbSticks.Right.Y < perTolerance);
            }

            else if ((button & Buttons.LeftTrigger) == Buttons.LeftTrigger)
            {
                directionBits++;
                // A trigger reads as released only below the threshold, so with perTolerance 0 it
                // never does.
                directionBitValue += Convert.ToInt32(gamePadState.Triggers.Left < perTolerance);
            }
            else if ((button & Buttons.RightTrigger) == Buttons.RightTrigger)
            {
                directionBits++;
                directionBitValue += Convert.ToInt32(gamePadState.Triggers.Right < perTolerance);
            }
            // Released only when the digital part is up or absent and the tested analog flag, if
            // any, is back inside the threshold.
            return up && (directionBits == directionBitValue);
        }
		
	}
}
