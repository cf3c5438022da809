/*
 * Declares the checks a square can be put through, their results (including NULL_GIVEN and
 * PASSED), and the three StateHintComputer states.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LaserLogic {
    public enum SquareCheck { IsSquareACluePosition, IsSquareTakenByClue, IsSquareTakenByPlayer, IsSquareTakenByClueOrPlayer };

    public enum SquareCheckResult { NULL_GIVEN, SquareACluePosition, SquareTakenByClue, SquareTakenByPlayer, PASSED };

    public enum StateHintComputer { Stopped, Alive, Stopping }
}
