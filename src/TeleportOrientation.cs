/*
 * Declares the two teleport orientations and the three UnlockResult outcomes.
 */
namespace LaserLogic {
    public enum TeleportOrientation { VERTICAL, HORIZONTAL }
    public enum UnlockResult { Nothing, NextPuzzle, NextRow }
}
