/*
 * Declares the StatePlay states, including two Dev entries, and the StatePlayMulti states, which
 * add SelectingPlayers and MovingHands around CreatingPuzzle.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content;

namespace LaserLogic {
    public enum StatePlay { CreatingPuzzle, PlayingPuzzle, CompletedPuzzle, DevManuallyCreatingPuzzle, DevFindHowManySolvable };
    public enum StatePlayMulti { SelectingPlayers, CreatingPuzzle, MovingHands, PlayingPuzzle, CompletedPuzzle };
}
