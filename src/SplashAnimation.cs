/*
 * Declares the two splash animation stages, TitleMovingOn and InstructionShowing.
 */
namespace LaserLogic {
    public enum SplashAnimation { TitleMovingOn, InstructionShowing }
}
