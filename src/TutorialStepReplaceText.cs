/*
 * A tutorial step that replaces the tutorial's displayed lines with the array given at
 * construction and finishes at once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LaserLogic
{
	class TutorialStepReplaceText : TutorialStep
	{
		string[] text;

		public TutorialStepReplaceText(string[] t)
		{
			text = t;
		}

		public override bool doStep(GameTime gameTime, ScreenTutorial tutorial)
		{
			// The array is assigned by reference rather than copied.
			tutorial.Text = text;
			return true; // fall through to next step
		}
	}
}
