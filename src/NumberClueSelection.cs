/*
 * Declares which part of a number clue is selected, with NothingSelected last, and the named
 * creation methods for number clues.
 */
namespace LaserLogic {
    public enum NumberClueSelection { UpLine, DownLine, LeftLine, RightLine, NumberBox, NothingSelected }

    public enum NumberClueCreationMethod {
        cmZeroClue,
        cm1x2Clue,
        cm2x1Clue,
        cm2x2Clues,
        cm2x3Clues,
        cm3x2Clues,
        cmSnuggleClue,
        cmLargeTPClue,
        cmLargeClue,
        cmHardCoded,
        cmMoveClue
    }
}
