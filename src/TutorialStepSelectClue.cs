/*
 * Two scripted tutorial actions on the tutorial's puzzle: one presses the select-clue button, and
 * the other shifts the cursor one square. Each completes in a single doStep call and returns true.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LaserLogic
{
    class TutorialStepSelectClue : TutorialStep
    {
        public TutorialStepSelectClue()
        {
        }

        public override bool doStep(GameTime gameTime, ScreenTutorial tutorial)
        {
            tutorial.Puzzle.buttonSelectClue();
            return true;
        }
    }

    class TutorialStepMoveCursor : TutorialStep
    {
        private NumberClueSelection direction;

        public TutorialStepMoveCursor(NumberClueSelection dir)
        {
            direction = dir;
        }

        public override bool doStep(GameTime gameTime, ScreenTutorial tutorial)
        {
            // ColRow is a class, so the changes below go to the instance Cursor returns. Up and
            // Left decrease Row or Col, and any other direction leaves the position unchanged but
            // still plays the move sound.
            ColRow pos = tutorial.Puzzle.Cursor;

            if (direction == NumberClueSelection.UpLine)
            {
                pos.Row -= 1;
            }
            else if (direction == NumberClueSelection.DownLine)
            {
                pos.Row += 1;
            }
            else if (direction == NumberClueSelection.LeftLine)
            {
                pos.Col -= 1;
            }
            else if (direction == NumberClueSelection.RightLine)
            {
                pos.Col += 1;
            }

            SoundManager.playCursorMoveSound();
            return true;
        }
    }
}
