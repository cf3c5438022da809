/*
 * A tutorial step that sets the tutorial screen's cursor visibility to the value given at
 * construction and returns true from doStep right away.
 */
using Microsoft.Xna.Framework;

namespace LaserLogic
{
    class TutorialStepSetCursorVisibility : TutorialStep
    {
        private bool showCursor;
        
        public TutorialStepSetCursorVisibility(bool visible)
        {
            showCursor = visible;
        }

        public override bool doStep(GameTime gameTime, ScreenTutorial tutorial)
        {
            tutorial.ShowCursor = showCursor;
            return true;
        }

    }
}
