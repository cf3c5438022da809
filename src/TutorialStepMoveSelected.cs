/*
 * Replays one move of the currently selected clue during a tutorial, using a direction fixed when
 * the step is built; doStep turns that direction into the matching move button on the tutorial's
 * puzzle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LaserLogic
{
    class TutorialStepMoveSelected : TutorialStep
    {
        private NumberClueSelection direction;

        public TutorialStepMoveSelected(NumberClueSelection ncs)
        {
            direction = ncs;
        }

        /// <summary>
        /// At most one of the four tests matches the stored direction, so one move is made at most;
        /// any other value, such as NothingSelected, moves nothing, and true is still returned.
        /// </summary>
        public override bool doStep(GameTime gameTime, ScreenTutorial tutorial)
        {
            if (direction == NumberClueSelection.UpLine)
            {
                tutorial.Puzzle.buttonMoveSelectedUp();
            }
            if (direction == NumberClueSelection.DownLine)
            {
                tutorial.Puzzle.buttonMoveSelectedDown();
            }
            if (direction == NumberClueSelection.LeftLine)
            {
                tutorial.Puzzle.buttonMoveSelectedLeft();
            }
            if (direction == NumberClueSelection.RightLine)
            {
                tutorial.Puzzle.buttonMoveSelectedRight();
            }

            return true;
        }
    }
}
