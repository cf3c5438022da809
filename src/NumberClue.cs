/*
 * Models one clue square on the puzzle grid that sends up to four beams (up, down, left and right)
 * whose combined length is its number. The constructor records every square in each direction
 * once. After that, each direction is tracked by three counts: squares occupied, squares the
 * solution wants, and free squares just past the tip that the beam could still take. Every
 * one-square extension or retraction rebalances the other directions' reachable counts and passes
 * that grid square to the Puzzle. Player input comes through selectClue, the canMove and move
 * methods, which read and update selectedLine; draw renders highlights, beams and the unused
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using ProjectMercury;

namespace LaserLogic
{
    /// <summary>
    /// For every direction, length plus reachable run never exceeds the number of squares recorded
    /// for that direction. Every method that changes those counts keeps this: growth is capped by
    /// the squares left, single steps move one unit between length and run, and clamps and cuts
    /// only lower the run. The indexing in the move, extend, whichLine and getPossible methods
    /// depends on it.
    /// </summary>
    public class NumberClue
    {
        /// <summary>
        /// Set once by the constructor and only handed back through CreationMethod; no logic in
        /// this class branches on it.
        /// </summary>
        private NumberClueCreationMethod creationMethod;
        /// <summary>
        /// Grid square of the clue itself; the (-1, -1) start is overwritten in the constructor.
        /// ColRow is a reference type here (it is compared with null), so the line properties,
        /// findLineEnd and the move methods hand out this same object, not a new one.
        /// </summary>
        private ColRow myPosition = new ColRow(-1, -1);
        /// <summary>
        /// Total beam length the clue asks for. It starts at 0 and changes only in
        /// addSolutionLengthAndExtend and subtractSolutionLengthRetract. Each of those adjusts it
        /// by the same amount as one solution length, so it always equals the four solution lengths
        /// added together.
        /// </summary>
        private int myNumber;

        // these items added after creation
        private int upSolutionLength;
        /// <summary>
        /// Solution lengths per direction (the up one is declared just above): how many squares
        /// each beam covers in the designed answer. A current length above its solution length is
        /// what the is...Incorrect checks report, and retractToGoodState shortens beams back to
        /// these values.
        /// </summary>
        private int downSolutionLength;
        private int leftSolutionLength;
        private int rightSolutionLength;

        // gameworking
        private NumberClueSelection selectedLine;
        /// <summary>
        /// Current beam lengths; a beam of length k occupies the first k entries of its
        /// ...SquaresALL list, and 0 means only the clue square is lit. lengthAvailable() is
        /// myNumber minus these four added together. selectedLine, just above, records which part
        /// the player is steering and is read by the canMove and move methods.
        /// </summary>
        private int upLength;
        private int downLength;
        private int leftLength;
        private int rightLength;

        /// <summary>
        /// Every square in each direction, nearest first, filled once by the constructor and never
        /// changed afterwards. Entry i is the (i+1)-th square out from the clue, so a beam's tip is
        /// entry length - 1 and the next square it would take is entry length.
        /// </summary>
        private List<ColRow> upSquaresALL = new List<ColRow>();
        private List<ColRow> downSquaresALL = new List<ColRow>();
        private List<ColRow> leftSquaresALL = new List<ColRow>();
        private List<ColRow> rightSquaresALL = new List<ColRow>();

        /// <summary>
        /// How many squares just past each beam's tip that beam could still take. This is a
        /// contiguous run starting at index length, ending before the first square
        /// isSquareTakenByClue reports, and limited to lengthAvailable() whenever it is recomputed.
        /// Example: upLength 2 with upLengthPossible 3 means upSquaresALL[2], [3] and [4] are
        /// reachable.
        /// </summary>
        private int upLengthPossible;
        private int downLengthPossible;
        private int leftLengthPossible;
        private int rightLengthPossible;

        // debug info
        private string debugInfo = "";

        /// <summary>
        /// Records the clue square, then steps outward in each direction through the Puzzle's
        /// nextSquare...From calls until one returns null, adding each square to the matching list.
        /// All lengths and runs start at zero, so a new clue has no beams and a number of 0 until
        /// addSolutionLengthAndExtend runs. It then passes its own square to
        /// puzzle.retractAllNumberCluePossibles and registers itself with puzzle.addClue; both
        /// calls come after the four lists are filled.
        /// </summary>
        public NumberClue(NumberClueCreationMethod cm, int c, int r, Puzzle puzzle)
        {
            creationMethod = cm;
            myPosition.Col = c;
            myPosition.Row = r;

            addDebugInfo("col set to " + c);
            addDebugInfo("row set to " + r);


            // find up squares and record
            ColRow cr = myPosition;
            // cr starts on the clue square, so the first call asks for the square one step up; the
            // loop ends when the Puzzle returns null.
            while (cr != null)
            {
                cr = puzzle.nextSquareUpFrom(cr);
                if (cr != null)
                {
                    // If stepping ever comes back to the clue's own square, the walk ends there
                    // instead of cycling forever, and the clue square is never added to its own
                    // list.
                    if (cr.Equals(myPosition))
                    {
                        cr = null;
                    }
                    else
                    {
                        upSquaresALL.Add(cr);
                    }
                }
            }
            upLength = 0;
            upLengthPossible = 0;

            // find down squares and record
            cr = myPosition;
            while (cr != null)
            {
                cr = puzzle.nextSquareDownFrom(cr);
                if (cr != null)
                {
                    if (cr.Equals(myPosition))
                    {
                        cr = null;
                    }
                    else
                    {
                        downSquaresALL.Add(cr);
                    }
                }
            }
            downLength = 0;
            downLengthPossible = 0;

            // find left squares and record
            cr = myPosition;
            while (cr != null)
            {
                cr = puzzle.nextSquareLeftFrom(cr);
                if (cr != null)
                {
                    if (cr.Equals(myPosition))
                    {
                        cr = null;
                    }
                    else
                    {
                        leftSquaresALL.Add(cr);
                    }
                }
            }
            leftLength = 0;
            leftLengthPossible = 0;

            // find right squares and record
            cr = myPosition;
            while (cr != null)
            {
                cr = puzzle.nextSquareRightFrom(cr);
                if (cr != null)
                {
                    if (cr.Equals(myPosition))
                    {
                        cr = null;
                    }
                    else
                    {
                        rightSquaresALL.Add(cr);
                    }
                }
            }
            rightLength = 0;
            rightLengthPossible = 0;

            // retract all possibles on this square, for each number clue created.
            puzzle.retractAllNumberCluePossibles(myPosition);

            // add this clue to the puzzle list of clues
            puzzle.addClue(this);
        }

        public NumberClueCreationMethod CreationMethod
        {
            get { return creationMethod; }
        }

        public int Col
        {
            get
            {
                return myPosition.Col;
            }
        }

        public int Row
        {
            get
            {
                return myPosition.Row;
            }
        }

        public int Number
        {
            get
            {
                return myNumber;
            }
        }

        /// <summary>
        /// Holds whatever selectClue, a move, or a move overload last set; nothing resets it
        /// between calls.
        /// </summary>
        public NumberClueSelection SelectedLine
        {
            get
            {
                return selectedLine;
            }
        }

        public int UpLength
        {
            get { return upLength; }
        }

        public int DownLength
        {
            get { return downLength; }
        }

        public int LeftLength
        {
            get { return leftLength; }
        }

        public int RightLength
        {
            get { return rightLength; }
        }

        public int UpSolutionLength
        {
            get { return upSolutionLength; }
        }

        public int DownSolutionLength
        {
            get { return downSolutionLength; }
        }

        public int LeftSolutionLength
        {
            get { return leftSolutionLength; }
        }

        public int RightSolutionLength
        {
            get { return rightSolutionLength; }
        }

        /// <summary>
        /// Builds a fresh list of the clue square followed by the occupied up squares, nearest
        /// first, so its Count is upLength + 1 and an empty beam yields just the clue square.
        /// DownLine, LeftLine and RightLine do the same for their own directions.
        /// </summary>
        public List<ColRow> UpLine
        {
            get
            {
                List<ColRow> ret = new List<ColRow>();
                ret.Add(myPosition);
                for (int i = 0 ; i < upLength ; i++)
                {
                    ret.Add(upSquaresALL[i]);
                }
                return ret;
            }
        }

        public List<ColRow> DownLine
        {
            get
            {
                List<ColRow> ret = new List<ColRow>();
                ret.Add(myPosition);
                for (int i = 0; i < downLength; i++)
                {
                    ret.Add(downSquaresALL[i]);
                }
                return ret;
            }
        }

        public List<ColRow> LeftLine
        {
            get
            {
                List<ColRow> ret = new List<ColRow>();
                ret.Add(myPosition);
                for (int i = 0; i < leftLength; i++)
                {
                    ret.Add(leftSquaresALL[i]);
                }
                return ret;
            }
        }

        public List<ColRow> RightLine
        {
            get
            {
                List<ColRow> ret = new List<ColRow>();
                ret.Add(myPosition);
                for (int i = 0; i < rightLength; i++)
                {
                    ret.Add(rightSquaresALL[i]);
                }
                return ret;
            }
        }

        /// <summary>
        /// Tip of the up beam, or the clue square when the beam is empty; the other three end
        /// methods work the same way through findLineEnd.
        /// </summary>
        public ColRow upLineEnd()
        {
            return findLineEnd(upLength, upSquaresALL);
        }

        public ColRow downLineEnd()
        {
            return findLineEnd(downLength, downSquaresALL);
        }

        public ColRow leftLineEnd()
        {
            return findLineEnd(leftLength, leftSquaresALL);
        }

        public ColRow rightLineEnd()
        {
            return findLineEnd(rightLength, rightSquaresALL);
        }

        public void addDebugInfo(string s)
        {
        }

        public string getDebugInfo()
        {
            return debugInfo;
        }

        // this is Called when this Number Clue is created
        public void addSolutionLengthAndExtend(NumberClueSelection ncs, int n, Puzzle puzzle)
        {
            // A request of zero leaves everything untouched. Otherwise the chosen direction's
            // solution length and myNumber grow by the number of free squares past the current
            // tip, capped at n. For example, a request of 3 with only 2 free squares before
            // another clue's square adds just 2.
            if (n == 0)
            {
                return;
            }
            int upAdded;
            int downAdded;
            int leftAdded;
            int rightAdded;
            if (ncs == NumberClueSelection.UpLine)
            {
                upAdded = freeSquaresCountUp(n, puzzle);
                upSolutionLength += upAdded;
                myNumber += upAdded;
                // Order matters: the number has already grown, so all four runs are recomputed
                // against the larger lengthAvailable() before extending, because each
                // extendUpLengthOne decrements upLengthPossible and clamps the others. Trace for a
                // fresh clue with n 3 and two free squares up: upAdded 2, myNumber 2,
                // upLengthPossible 2; extendUpLength(2) then leaves upLength 2, lengthAvailable()
                // 0 and every run at 0.
                increaseUpLengthPossibleAsFarAsCan(puzzle);
                increaseDownLengthPossibleAsFarAsCan(puzzle);
                increaseLeftLengthPossibleAsFarAsCan(puzzle);
                increaseRightLengthPossibleAsFarAsCan(puzzle);

                // Extends by the gap between solution and current length rather than by upAdded,
                // so a beam that was shorter than its previous solution length is brought up to
                // the new total as well.
                extendUpLength(upSolutionLength - upLength, puzzle);
                addDebugInfo("up sol added " + upAdded + " value now " + upSolutionLength + " was asked to add " + n);
            }
            else if (ncs == NumberClueSelection.DownLine)
            {
                // The down, left and right branches repeat the up branch with their own lists and
                // counters.
                downAdded = freeSquaresCountDown(n, puzzle);
                downSolutionLength += downAdded;
                myNumber += downAdded;
                increaseUpLengthPossibleAsFarAsCan(puzzle);
                increaseDownLengthPossibleAsFarAsCan(puzzle);
                increaseLeftLengthPossibleAsFarAsCan(puzzle);
                increaseRightLengthPossibleAsFarAsCan(puzzle);
                extendDownLength(downSolutionLength - downLength, puzzle);
                addDebugInfo("down sol added " + downAdded + " value now " + downSolutionLength + " was asked to add " + n);
            }
            else if (ncs == NumberClueSelection.LeftLine)
            {
                leftAdded = freeSquaresCountLeft(n, puzzle);
                leftSolutionLength += leftAdded;
                myNumber += leftAdded;
                increaseUpLengthPossibleAsFarAsCan(puzzle);
                increaseDownLengthPossibleAsFarAsCan(puzzle);
                increaseLeftLengthPossibleAsFarAsCan(puzzle);
                increaseRightLengthPossibleAsFarAsCan(puzzle);
                extendLeftLength(leftSolutionLength - leftLength, puzzle);
                addDebugInfo("left sol added " + leftAdded + " value now " + leftSolutionLength + " was asked to add " + n);
            }
            else if (ncs == NumberClueSelection.RightLine)
            {
                rightAdded = freeSquaresCountRight(n, puzzle);
                rightSolutionLength += rightAdded;
                myNumber += rightAdded;
                increaseUpLengthPossibleAsFarAsCan(puzzle);
                increaseDownLengthPossibleAsFarAsCan(puzzle);
                increaseLeftLengthPossibleAsFarAsCan(puzzle);
                increaseRightLengthPossibleAsFarAsCan(puzzle);
                extendRightLength(rightSolutionLength - rightLength, puzzle);
                addDebugInfo("right sol added " + rightAdded + " value now " + rightSolutionLength + " was asked to add " + n);
            }
            addDebugInfo("n now " + myNumber);
        }

        // this is called when a clue is cancelled in the puzzle preview screen.
        public void subtractSolutionLengthRetract(NumberClueSelection ncs, int n, Puzzle puzzle)
        {
            // A request of zero does nothing. Removal is capped by the current beam length, not by
            // the solution length. For example, n 3 on a beam of length 2 removes 2 squares, and
            // the solution length and myNumber both drop by that same 2.
            if (n == 0)
            {
                return;
            }
            int upRemoved;
            int downRemoved;
            int leftRemoved;
            int rightRemoved;
            if (ncs == NumberClueSelection.UpLine)
            {
                upRemoved = System.Math.Min(n, upLength);
                // Retraction goes one square at a time through retractUpLengthOne, so each freed
                // square reaches puzzle.extendAllNumberCluePossibles.
                retractUpLength(upRemoved, puzzle);
                upSolutionLength -= upRemoved;
                myNumber -= upRemoved;
                // All four runs are zeroed after the retraction, overriding whatever the
                // retraction just recomputed. Until something grows them again
                // (addSolutionLengthAndExtend, extendPossibles or a later retraction), canMove and
                // move refuse to grow any beam of this clue.
                upLengthPossible = 0;
                downLengthPossible = 0;
                leftLengthPossible = 0;
                rightLengthPossible = 0;
                addDebugInfo("up sol subtracted " + upRemoved + " now " + upSolutionLength);
            }
            else if (ncs == NumberClueSelection.DownLine)
            {
                downRemoved = System.Math.Min(n, downLength);
                retractDownLength(downRemoved, puzzle);
                downSolutionLength -= downRemoved;
                myNumber -= downRemoved;
                upLengthPossible = 0;
                downLengthPossible = 0;
                leftLengthPossible = 0;
                rightLengthPossible = 0;
                addDebugInfo("down sol subtracted " + downRemoved + " now " + downSolutionLength);
            }
            else if (ncs == NumberClueSelection.LeftLine)
            {
                leftRemoved = System.Math.Min(n, leftLength);
                retractLeftLength(leftRemoved, puzzle);
                leftSolutionLength -= leftRemoved;
                myNumber -= leftRemoved;
                upLengthPossible = 0;
                downLengthPossible = 0;
                leftLengthPossible = 0;
                rightLengthPossible = 0;
                addDebugInfo("left sol subtracted " + leftRemoved + " now " + leftSolutionLength);
            }
            else if (ncs == NumberClueSelection.RightLine)
            {
                rightRemoved = System.Math.Min(n, rightLength);
                retractRightLength(rightRemoved, puzzle);
                rightSolutionLength -= rightRemoved;
                myNumber -= rightRemoved;
                upLengthPossible = 0;
                downLengthPossible = 0;
                leftLengthPossible = 0;
                rightLengthPossible = 0;
                addDebugInfo("right sol subtracted " + rightRemoved + " now " + rightSolutionLength);
            }
            addDebugInfo("n now " + myNumber);
        }

        /// <summary>
        /// Shrinks every beam to zero one square at a time, so each freed square passes through the
        /// Puzzle. Solution lengths and myNumber are left as they are, so the clue keeps its number
        /// with no beams.
        /// </summary>
        public void retractAllLines(Puzzle puzzle)
        {
            retractUpLength(upLength, puzzle);
            retractDownLength(downLength, puzzle);
            retractLeftLength(leftLength, puzzle);
            retractRightLength(rightLength, puzzle);
        }

        // called by level designer.
        public NumberClueSelection selectClue(int c, int r, Puzzle puzzle, bool checkCanMove)
        {
            // A click on the clue square selects the number box only while at least one beam is
            // empty, because moving from the box can start a beam only in an empty direction. With
            // all four beams present, the box is not selectable and NothingSelected is returned.
            if (myPosition.Equals(c, r))
            {
                if (upLength == 0 || downLength == 0 || leftLength == 0 || rightLength == 0)
                {
                    // selectedLine is set to NumberBox before the canMove checks because those
                    // methods read selectedLine to decide what a move means. With checkCanMove,
                    // the box is dropped to NothingSelected when no empty direction can actually
                    // grow.
                    selectedLine = NumberClueSelection.NumberBox;
                    if (checkCanMove)
                    {
                        // Directions that already have a beam are skipped here, since the box
                        // cannot grow them; one empty direction that can move is enough to keep
                        // the box selected.
                        if (!((upLength == 0 && canMoveUp(puzzle)) ||
                            (downLength == 0 && canMoveDown(puzzle)) ||
                            (leftLength == 0 && canMoveLeft(puzzle)) ||
                            (rightLength == 0 && canMoveRight(puzzle))))
                        {
                            selectedLine = NumberClueSelection.NothingSelected;
                        }
                    }
                    return selectedLine;
                }
                selectedLine = NumberClueSelection.NothingSelected;
                return selectedLine;
            }
            else
            {
                // Away from the clue square, only a beam tip selects, checked in the order up,
                // down, left, right, and the first tip on (c, r) wins. A square in the middle of a
                // beam selects nothing.
                if (upLength > 0)
                {
                    ColRow up = upLineEnd();
                    if (up.Equals(c, r))
                    {
                        selectedLine = NumberClueSelection.UpLine;
                        return selectedLine;
                    }
                }
                if (downLength > 0)
                {
                    ColRow down = downLineEnd();
                    if (down.Equals(c, r))
                    {
                        selectedLine = NumberClueSelection.DownLine;
                        return selectedLine;
                    }
                }
                if (leftLength > 0)
                {
                    ColRow left = leftLineEnd();
                    if (left.Equals(c, r))
                    {
                        selectedLine = NumberClueSelection.LeftLine;
                        return selectedLine;
                    }
                }
                if (rightLength > 0)
                {
                    ColRow right = rightLineEnd();
                    if (right.Equals(c, r))
                    {
                        selectedLine = NumberClueSelection.RightLine;
                        return selectedLine;
                    }
                }
                // A miss also overwrites selectedLine, so the previous selection is lost.
                selectedLine = NumberClueSelection.NothingSelected;
                return selectedLine;
            }
        }

        // called from menu, returns true if I am able to be extended up
        public bool canMoveUp(Puzzle puzzle)
        {
            // Up has two meanings. From the number box or the up tip it grows the up beam; from
            // the box this needs an empty up beam, and both cases need unused length and at least
            // one reachable square. From the down tip it shrinks the down beam. Left, right and
            // NothingSelected return false. canMoveDown, canMoveLeft and canMoveRight mirror this,
            // with the opposite beam as the one that shrinks.
            if (selectedLine == NumberClueSelection.NumberBox ||
                selectedLine == NumberClueSelection.UpLine)
            {
                if (selectedLine == NumberClueSelection.NumberBox)
                {
                    if (upLength != 0)
                    {
                        return false;
                    }
                }
                // Unused length and the reachable run are checked separately because the run can
                // be zero while length remains, for instance when the next square is taken by
                // another clue, no squares remain in that direction, or runs were zeroed by
                // subtractSolutionLengthRetract.
                if (!isLengthAvailable())
                {
                    return false;
                }
                if (upLengthPossible <= 0)
                {
                    return false;
                }
                return true;
            }
            else if (selectedLine == NumberClueSelection.DownLine)
            {
                // Up from the down tip pulls the down beam back toward the clue, which needs no
                // free square, so this case returns true without further checks.
                return true;
            }
            return false;
        }

        // called from menu, returns true if I am able to be extended down
        public bool canMoveDown(Puzzle puzzle)
        {
            if (selectedLine == NumberClueSelection.NumberBox ||
                selectedLine == NumberClueSelection.DownLine)
            {
                if (selectedLine == NumberClueSelection.NumberBox)
                {
                    if (downLength != 0)
                    {
                        return false;
                    }
                }                   
                if (!isLengthAvailable())
                {
                    return false;
                }
                if (downLengthPossible <= 0)
                {
                    return false;
                }
                return true;
            }
            else if (selectedLine == NumberClueSelection.UpLine)
            {
                return true;
            }
            return false;
        }

        // returns true if I am able to be extended left
        public bool canMoveLeft(Puzzle puzzle)
        {
            if (selectedLine == NumberClueSelection.NumberBox ||
                selectedLine == NumberClueSelection.LeftLine)
            {
                if (selectedLine == NumberClueSelection.NumberBox)
                {
                    if (leftLength != 0)
                    {
                        return false;
                    }
                }                                               
                if (!isLengthAvailable())
                {
                    return false;
                }
                if (leftLengthPossible <= 0)
                {
                    return false;
                }
                return true;
            }
            else if (selectedLine == NumberClueSelection.RightLine)
            {
                return true;
            }
            return false;
        }

        // returns true if I am able to be extended right
        public bool canMoveRight(Puzzle puzzle)
        {
            if (selectedLine == NumberClueSelection.NumberBox ||
                selectedLine == NumberClueSelection.RightLine)
            {
                if (selectedLine == NumberClueSelection.NumberBox)
                {
                    if (rightLength != 0)
                    {
                        return false;
                    }
                }                                               
                if (!isLengthAvailable())
                {
                    return false;
                }
                if (rightLengthPossible <= 0)
                {
                    return false;
                }
                return true;
            }
            else if (selectedLine == NumberClueSelection.LeftLine)
            {
                return true;
            }
            return false;
        }

        // called by main game, tries to extend line up by 1. returns square to place cursor if successful. updates selected line if moved through beam
        // may return null if failed
        public ColRow moveUp(Puzzle puzzle, Player[] players)
        {
            // Applies the same checks as canMoveUp, returning null wherever canMoveUp returns
            // false. On success the next square is upSquaresALL[upLength], which is in range
            // because upLengthPossible is positive and length plus run never exceeds the list
            // size.
            if (selectedLine == NumberClueSelection.NumberBox ||
                selectedLine == NumberClueSelection.UpLine)
            {
                if (selectedLine == NumberClueSelection.NumberBox)
                {
                    if (upLength != 0)
                    {
                        return null;
                    }
                }                                               
                if (!isLengthAvailable())
                {
                    return null;
                }
                if (upLengthPossible <= 0)
                {
                    return null;
                }
                ColRow cr = upSquaresALL[upLength];
                if (cr == null)
                {
                    return null;
                }

                // Any player cursor already on that square is pushed to a nearby square before the
                // beam takes it, so no cursor is left on the newly lit square.
                moveAnyPlayerOffSquare(cr, NumberClueSelection.UpLine, puzzle, players);

                extendUpLengthOne(cr, puzzle);             
                // Selection moves to the up tip, so repeated up moves keep growing the same beam;
                // the returned square is where the caller places the cursor.
                selectedLine = NumberClueSelection.UpLine;
                return cr;
            }
            else if (selectedLine == NumberClueSelection.DownLine)
            {
                // With the down tip selected, up shrinks the down beam by one.
                // retractDownLengthOne reads the down beam's last square, so this branch relies on
                // the down beam being non-empty while DownLine is selected.
                retractDownLengthOne(puzzle);
                if (downLength == 0)
                {
                    selectedLine = NumberClueSelection.NumberBox;
                    // When the down beam empties, selection falls back to the number box and the
                    // clue square is returned as the cursor position; otherwise the new down tip
                    // is returned.
                    return myPosition;
                }
                return downLineEnd();
            }
            return null;
        }

        // called by main game, tries to extend line down by 1. returns square to place cursor if successful. updates selected line if moved through beam
        public ColRow moveDown(Puzzle puzzle, Player[] players)
        {
            // Same pattern as moveUp, with down growing the down beam and an up-tip selection
            // shrinking the up beam; moveLeft and moveRight follow it on the horizontal axis.
            if (selectedLine == NumberClueSelection.NumberBox ||
                selectedLine == NumberClueSelection.DownLine)
            {
                if (selectedLine == NumberClueSelection.NumberBox)
                {
                    if (downLength != 0)
                    {
                        return null;
                    }
                }                                               
                if (!isLengthAvailable())
                {
                    return null;
                }
                if (downLengthPossible <= 0)
                {
                    return null;
                }
                ColRow cr = downSquaresALL[downLength];
                if (cr == null)
                {
                    return null;
                }

                moveAnyPlayerOffSquare(cr, NumberClueSelection.DownLine, puzzle, players);

                extendDownLengthOne(cr, puzzle);
                selectedLine = NumberClueSelection.DownLine;
                return cr;
            }
            else if (selectedLine == NumberClueSelection.UpLine)
            {
                retractUpLengthOne(puzzle);
                if (upLength == 0)
                {
                    selectedLine = NumberClueSelection.NumberBox;
                    return myPosition;
                }
                return upLineEnd();
            }
            return null;
        }

        // called by main game, tries to extend left by 1. returns square to place cursor if successful. updates selected line if moved through beam
        public ColRow moveLeft(Puzzle puzzle, Player[] players)
        {
            if (selectedLine == NumberClueSelection.NumberBox ||
                selectedLine == NumberClueSelection.LeftLine)
            {
                if (selectedLine == NumberClueSelection.NumberBox)
                {
                    if (leftLength != 0)
                    {
                        return null;
                    }
                }                                               
                if (!isLengthAvailable())
                {
                    return null;
                }
                if (leftLengthPossible <= 0)
                {
                    return null;
                }
                ColRow cr = leftSquaresALL[leftLength];
                if (cr == null)
                {
                    return null;
                }

                moveAnyPlayerOffSquare(cr, NumberClueSelection.LeftLine, puzzle, players);

                extendLeftLengthOne(cr, puzzle);
                selectedLine = NumberClueSelection.LeftLine;
                return cr;
            }
            else if (selectedLine == NumberClueSelection.RightLine)
            {
                retractRightLengthOne(puzzle);
                if (rightLength == 0)
                {
                    selectedLine = NumberClueSelection.NumberBox;
                    return myPosition;
                }
                return rightLineEnd();
            }
            return null;
        }

        // called by main game, tries to extend right by 1. returns square to place cursor if successful. updates selected line if moved through beam
        public ColRow moveRight(Puzzle puzzle, Player[] players)
        {
            if (selectedLine == NumberClueSelection.NumberBox ||
                selectedLine == NumberClueSelection.RightLine)
            {
                if (selectedLine == NumberClueSelection.NumberBox)
                {
                    if (rightLength != 0)
                    {
                        return null;
                    }
                }                                               
                if (!isLengthAvailable())
                {
                    return null;
                }
                if (rightLengthPossible <= 0)
                {
                    return null;
                }
                ColRow cr = rightSquaresALL[rightLength];
                if (cr == null)
                {
                    return null;
                }

                moveAnyPlayerOffSquare(cr, NumberClueSelection.RightLine, puzzle, players);

                extendRightLengthOne(cr, puzzle);
                selectedLine = NumberClueSelection.RightLine;
                return cr;
            }
            else if (selectedLine == NumberClueSelection.LeftLine)
            {
                retractLeftLengthOne(puzzle);
                if (leftLength == 0)
                {
                    selectedLine = NumberClueSelection.NumberBox;
                    return myPosition;
                }
                return leftLineEnd();
            }
            return null;
        }

        /// <summary>
        /// These overloads force selectedLine to dir before delegating, so a caller can choose
        /// which part acts without a prior selectClue. The forced value stays in place and the move
        /// itself may then change it, for example to NumberBox when a beam empties.
        /// </summary>
        public ColRow moveUp(NumberClueSelection dir, Puzzle puzzle, Player[] players)
        {
            selectedLine = dir;
            return moveUp(puzzle, players);
        }

        public ColRow moveDown(NumberClueSelection dir, Puzzle puzzle, Player[] players)
        {
            selectedLine = dir;
            return moveDown(puzzle, players);
        }

        public ColRow moveLeft(NumberClueSelection dir, Puzzle puzzle, Player[] players)
        {
            selectedLine = dir;
            return moveLeft(puzzle, players);
        }

        public ColRow moveRight(NumberClueSelection dir, Puzzle puzzle, Player[] players)
        {
            selectedLine = dir;
            return moveRight(puzzle, players);
        }

        /// <summary>
        /// True for the clue square or any square inside one of its beams. Squares that are merely
        /// reachable through a run do not count.
        /// </summary>
        public bool isSquareTaken(int c, int r)
        {
            if (myPosition.Equals(c, r))
            {
                return true;
            }
            if (isInColRowArray(c, r, upSquaresALL, upLength))
            {
                return true;
            }
            if (isInColRowArray(c, r, downSquaresALL, downLength))
            {
                return true;
            }
            if (isInColRowArray(c, r, leftSquaresALL, leftLength))
            {
                return true;
            }
            if (isInColRowArray(c, r, rightSquaresALL, rightLength))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when some beam could grow to cover (c, r) using its current reachable run; see
        /// whichLineCanReachSquare.
        /// </summary>
        public bool canReachSquare(int c, int r, Puzzle puzzle)
        {
            return whichLineCanReachSquare(c, r, puzzle) != null;
        }

        /// <summary>
        /// A clue is incorrect when any beam runs longer than its solution length. A beam shorter
        /// than its solution is not counted as incorrect by these checks.
        /// </summary>
        public bool isIncorrect()
        {
            return isUpIncorrect() || isDownIncorrect() || isLeftIncorrect() || isRightIncorrect();
        }

        public bool isUpIncorrect()
        {
            return upLength > upSolutionLength;
        }

        public bool isDownIncorrect()
        {
            return downLength > downSolutionLength;
        }

        public bool isLeftIncorrect()
        {
            return leftLength > leftSolutionLength;
        }

        public bool isRightIncorrect()
        {
            return rightLength > rightSolutionLength;
        }

        /// <summary>
        /// Counts how many of the four beams are over their solution length, so the result is
        /// between 0 and 4.
        /// </summary>
        public int nIncorrectLines()
        {
            int i = 0;
            if (isUpIncorrect())
            {
                i++;
            }
            if (isDownIncorrect())
            {
                i++;
            }
            if (isLeftIncorrect())
            {
                i++;
            }
            if (isRightIncorrect())
            {
                i++;
            }
            return i;
        }

        /// <summary>
        /// Shortens each over-long beam one square at a time until it matches its solution length,
        /// leaving shorter beams untouched. Going square by square lets each step rebalance the
        /// other runs and return the freed square to the Puzzle.
        /// </summary>
        public void retractToGoodState(Puzzle puzzle)
        {
            while (upLength > upSolutionLength)
            {
                retractUpLengthOne(puzzle);
            }
            while (downLength > downSolutionLength)
            {
                retractDownLengthOne(puzzle);
            }
            while (leftLength > leftSolutionLength)
            {
                retractLeftLengthOne(puzzle);
            }
            while (rightLength > rightSolutionLength)
            {
                retractRightLengthOne(puzzle);
            }
        }

        /// <summary>
        /// Dispatches to the matching extend...MaxN. NumberBox, NothingSelected or any other value
        /// does nothing.
        /// </summary>
        public void extendLineDirectionN(NumberClueSelection direction, int n, Puzzle puzzle)
        {
            if (direction == NumberClueSelection.UpLine)
            {
                extendUpLengthMaxN(n, puzzle);
            }
            else if (direction == NumberClueSelection.DownLine)
            {
                extendDownLengthMaxN(n, puzzle);
            }
            else if (direction == NumberClueSelection.LeftLine)
            {
                extendLeftLengthMaxN(n, puzzle);
            }
            else if (direction == NumberClueSelection.RightLine)
            {
                extendRightLengthMaxN(n, puzzle);
            }
        }

        /// <summary>
        /// Caps n at upLengthPossible, so the beam never grows past squares it can reach. An n of
        /// zero or below does nothing because extendUpLength loops only while n &gt; 0. Example: n
        /// 5 with upLengthPossible 2 extends by 2.
        /// </summary>
        public void extendUpLengthMaxN(int n, Puzzle puzzle)
        {
            if (upLengthPossible < n)
            {
                n = upLengthPossible;
            }
            extendUpLength(n, puzzle);
        }

        public void extendDownLengthMaxN(int n, Puzzle puzzle)
        {
            if (downLengthPossible < n)
            {
                n = downLengthPossible;
            }
            extendDownLength(n, puzzle);
        }

        public void extendLeftLengthMaxN(int n, Puzzle puzzle)
        {
            if (leftLengthPossible < n)
            {
                n = leftLengthPossible;
            }
            extendLeftLength(n, puzzle);
        }

        public void extendRightLengthMaxN(int n, Puzzle puzzle)
        {
            if (rightLengthPossible < n)
            {
                n = rightLengthPossible;
            }
            extendRightLength(n, puzzle);
        }

        /// <summary>
        /// Grows whichever beam whichLineCanReachSquare finds first, so that its tip lands on (c,
        /// r); nothing happens when no beam can reach that square.
        /// </summary>
        public void extendLineToPosition(int c, int r, Puzzle puzzle)
        {
            DirectionAndSquares das = whichLineCanReachSquare(c, r, puzzle);
            if (das == null)
            {
                return;
            }
            NumberClueSelection direction = das.Direction;
            // The path list begins with the current tip, so Count - 1 is the number of new
            // squares. Example: up tip at length 1 and target two squares beyond it gives the list
            // tip, next, target and an n of 2.
            int n = das.Squares.Count - 1;
            if (direction == NumberClueSelection.UpLine)
            {
                extendUpLength(n, puzzle);
            }
            else if (direction == NumberClueSelection.DownLine)
            {
                extendDownLength(n, puzzle);
            }
            else if (direction == NumberClueSelection.LeftLine)
            {
                extendLeftLength(n, puzzle);
            }
            else if (direction == NumberClueSelection.RightLine)
            {
                extendRightLength(n, puzzle);
            }
        }

        /// <summary>
        /// Checks directions in the order up, down, left, right, walking only each beam's reachable
        /// run past its tip. It returns the first direction containing (c, r), with the path from
        /// the current tip (or the clue square for an empty beam) through that square, or null. The
        /// tip is put in the list but never compared, so a square already at a tip is not reported.
        /// </summary>
        public DirectionAndSquares whichLineCanReachSquare(int c, int r, Puzzle puzzle)
        {
            // up... 
            ColRow cr = upLineEnd();
            List<ColRow> sq = new List<ColRow>();
            sq.Add(cr);
            // upSquaresALL[upLength + i] stays in range because the reachable run never passes the
            // end of the list.
            for (int i = 0; i < upLengthPossible; i++)
            {
                cr = upSquaresALL[upLength + i];
                sq.Add(cr);
                if (cr.Equals(c, r))
                {
                    return new DirectionAndSquares(NumberClueSelection.UpLine, sq);
                }
            }
            // down...
            cr = downLineEnd();
            sq = new List<ColRow>();
            sq.Add(cr);
            for (int i = 0; i < downLengthPossible; i++)
            {
                cr = downSquaresALL[downLength + i];
                sq.Add(cr);
                if (cr.Equals(c, r))
                {
                    return new DirectionAndSquares(NumberClueSelection.DownLine, sq);
                }
            }
            // left...
            cr = leftLineEnd();
            sq = new List<ColRow>();
            sq.Add(cr);
            for (int i = 0; i < leftLengthPossible; i++)
            {
                cr = leftSquaresALL[leftLength + i];
                sq.Add(cr);
                if (cr.Equals(c, r))
                {
                    return new DirectionAndSquares(NumberClueSelection.LeftLine, sq);
                }
            }
            // right...
            cr = rightLineEnd();
            sq = new List<ColRow>();
            sq.Add(cr);
            for (int i = 0; i < rightLengthPossible; i++)
            {
                cr = rightSquaresALL[rightLength + i];
                sq.Add(cr);
                if (cr.Equals(c, r))
                {
                    return new DirectionAndSquares(NumberClueSelection.RightLine, sq);
                }
            }
            return null;
        }

        /// <summary>
        /// Counts how many directions, from 0 to 4, have (c, r) inside their reachable run past the
        /// tip. Each direction counts at most once because its loop breaks on the first hit, and no
        /// path is built, unlike whichLineCanReachSquare.
        /// </summary>
        public int howManyLinesCanReachSquare(int c, int r, Puzzle puzzle)
        {
            int n = 0;
            // up...
            ColRow cr;
            for (int i = 0; i < upLengthPossible; i++)
            {
                cr = upSquaresALL[upLength + i];
                if (cr.Equals(c, r))
                {
                    n++;
                    break;
                }
            }
            // down...
            for (int i = 0; i < downLengthPossible; i++)
            {
                cr = downSquaresALL[downLength + i];
                if (cr.Equals(c, r))
                {
                    n++;
                    break;
                }
            }
            // left...
            for (int i = 0; i < leftLengthPossible; i++)
            {
                cr = leftSquaresALL[leftLength + i];
                if (cr.Equals(c, r))
                {
                    n++;
                    break;
                }
            }
            // right...
            for (int i = 0; i < rightLengthPossible; i++)
            {
                cr = rightSquaresALL[rightLength + i];
                if (cr.Equals(c, r))
                {
                    n++;
                    break;
                }
            }
            return n;
        }
        
        /// <summary>
        /// Works out the squares the up beam must take whatever the other beams do. If down, left
        /// and right together can absorb the unused length, up is not forced and null is returned;
        /// with nothing unused, this is always the case. Otherwise up must take the shortfall:
        /// unused 5 against other runs 1 + 1 + 0 = 2 forces 3, returned as the up tip followed by
        /// the next 3 squares. The other three methods do the same for their own directions.
        /// </summary>
        public List<ColRow> mustExtendUp(Puzzle puzzle)
        {
            int n = 0;

            // Sum of the other three reachable runs, the most length those directions could take
            // between them.
            n += downLengthPossible;
            n += leftLengthPossible;
            n += rightLengthPossible;

            if (n >= lengthAvailable())
            {
                return null;
            }

            return getPossibleUpLineN(lengthAvailable() - n, puzzle);
        }

        public List<ColRow> mustExtendDown(Puzzle puzzle)
        {
            int n = 0;

            n += upLengthPossible;
            n += leftLengthPossible;
            n += rightLengthPossible;

            if (n >= lengthAvailable())
            {
                return null;
            }

            return getPossibleDownLineN(lengthAvailable() - n, puzzle);
        }

        public List<ColRow> mustExtendLeft(Puzzle puzzle)
        {
            int n = 0;

            n += upLengthPossible;
            n += downLengthPossible;
            n += rightLengthPossible;

            if (n >= lengthAvailable())
            {
                return null;
            }

            return getPossibleLeftLineN(lengthAvailable() - n, puzzle);
        }

        public List<ColRow> mustExtendRight(Puzzle puzzle)
        {
            int n = 0;

            n += upLengthPossible;
            n += downLengthPossible;
            n += leftLengthPossible;

            if (n >= lengthAvailable())
            {
                return null;
            }

            return getPossibleRightLineN(lengthAvailable() - n, puzzle);
        }

        /// <summary>
        /// Ignores current beams and runs. It steps at most myNumber - 1 squares upward from the
        /// clue through nextSquareUpFromIfFree with the IsSquareACluePosition check. It returns
        /// true as soon as pos is reached, and false when a step returns null or the steps run out.
        /// Example: myNumber 3 tests at most 2 squares; myNumber 1 tests none and returns false.
        /// The down, left and right versions below walk their own directions the same way.
        /// </summary>
        public bool clueCouldReachUpPastPosOnBlankGrid(ColRow pos, Puzzle puzzle)
        {
            int tmpN = myNumber - 1;
            ColRow cr = myPosition;
            while (tmpN > 0)
            {
                cr = puzzle.nextSquareUpFromIfFree(cr, SquareCheck.IsSquareACluePosition);
                if (cr == null)
                {
                    return false;
                }
                else if (cr.Equals(pos))
                {
                    return true;
                }
                tmpN--;
            }
            return false;
        }

        public bool clueCouldReachDownPastPosOnBlankGrid(ColRow pos, Puzzle puzzle)
        {
            int tmpN = myNumber - 1;
            ColRow cr = myPosition;
            while (tmpN > 0)
            {
                cr = puzzle.nextSquareDownFromIfFree(cr, SquareCheck.IsSquareACluePosition);
                if (cr == null)
                {
                    return false;
                }
                else if (cr.Equals(pos))
                {
                    return true;
                }
                tmpN--;
            }
            return false;
        }

        public bool clueCouldReachLeftPastPosOnBlankGrid(ColRow pos, Puzzle puzzle)
        {
            int tmpN = myNumber - 1;
            ColRow cr = myPosition;
            while (tmpN > 0)
            {
                cr = puzzle.nextSquareLeftFromIfFree(cr, SquareCheck.IsSquareACluePosition);
                if (cr == null)
                {
                    return false;
                }
                else if (cr.Equals(pos))
                {
                    return true;
                }
                tmpN--;
            }
            return false;
        }

        public bool clueCouldReachRightPastPosOnBlankGrid(ColRow pos, Puzzle puzzle)
        {
            int tmpN = myNumber - 1;
            ColRow cr = myPosition;
            while (tmpN > 0)
            {
                cr = puzzle.nextSquareRightFromIfFree(cr, SquareCheck.IsSquareACluePosition);
                if (cr == null)
                {
                    return false;
                }
                else if (cr.Equals(pos))
                {
                    return true;
                }
                tmpN--;
            }
            return false;
        }

        /// <summary>
        /// Given a square cr, each direction looks only at the first square past its reachable run
        /// (index length + run). If that square is cr, the run is regrown from there, because the
        /// run must stay contiguous from the tip; a square further out cannot join while a gap
        /// remains.
        /// </summary>
        public void extendPossibles(ColRow cr, Puzzle puzzle)
        {
            int i = upLength + upLengthPossible;
            // i equal to the list size means the run already reaches the last recorded square, so
            // there is nothing to regrow and the index would be out of range.
            if(i<upSquaresALL.Count)
            {
                ColRow tmpCr = upSquaresALL[i];
                if (tmpCr.Equals(cr))
                {
                    increaseUpLengthPossibleAsFarAsCan(puzzle);
                }
            }

            i = downLength + downLengthPossible;
            if (i < downSquaresALL.Count)
            {
                ColRow tmpCr = downSquaresALL[i];
                if (tmpCr.Equals(cr))
                {
                    increaseDownLengthPossibleAsFarAsCan(puzzle);
                }
            }

            i = leftLength + leftLengthPossible;
            if (i < leftSquaresALL.Count)
            {
                ColRow tmpCr = leftSquaresALL[i];
                if (tmpCr.Equals(cr))
                {
                    increaseLeftLengthPossibleAsFarAsCan(puzzle);
                }
            }

            i = rightLength + rightLengthPossible;
            if (i < rightSquaresALL.Count)
            {
                ColRow tmpCr = rightSquaresALL[i];
                if (tmpCr.Equals(cr))
                {
                    increaseRightLengthPossibleAsFarAsCan(puzzle);
                }
            }
        }

        /// <summary>
        /// Given a square cr, cuts each direction's reachable run just before cr if cr lies inside
        /// it. Example: upLength 1 and upLengthPossible 3 cover upSquaresALL[1] to [3]; cr equal to
        /// upSquaresALL[2] is found at i 1, so upLengthPossible becomes 1. Beams themselves are
        /// never shortened here.
        /// </summary>
        public void retractPossibles(ColRow cr)
        {
            ColRow tmpCr;
            for (int i = 0; i < upLengthPossible; i++)
            {
                tmpCr = upSquaresALL[upLength+i];
                if (tmpCr.Equals(cr))
                {
                    // Keeping only the i squares before cr leaves the run contiguous from the tip.
                    upLengthPossible = i;
                    break;
                }
            }

            for (int i = 0; i < downLengthPossible; i++)
            {
                tmpCr = downSquaresALL[downLength + i];
                if (tmpCr.Equals(cr))
                {
                    downLengthPossible = i;
                    break;
                }
            }

            for (int i = 0; i < leftLengthPossible; i++)
            {
                tmpCr = leftSquaresALL[leftLength + i];
                if (tmpCr.Equals(cr))
                {
                    leftLengthPossible = i;
                    break;
                }
            }

            for (int i = 0; i < rightLengthPossible; i++)
            {
                tmpCr = rightSquaresALL[rightLength + i];
                if (tmpCr.Equals(cr))
                {
                    rightLengthPossible = i;
                    break;
                }
            }
        }

        /// <summary>
        /// True while part of myNumber is not yet covered by beams.
        /// </summary>
        public bool isLengthAvailable()
        {
            return lengthAvailable() > 0;
        }

        /// <summary>
        /// Triggers particles at eight points around the clue's pixel centre: the corners and edge
        /// midpoints of a square whose half-side is half the clue graphic's width, used for both
        /// axes. The centre uses the same formula as draw, except that draw also adds its offset to
        /// x.
        /// </summary>
        public void sparkle(int puzzleSizeIndex, LaserLogicGame game)
        {
            int boxsize = game.BoxSize;
            // Integer division: an odd BoxSize of 33 gives a half of 16.
            int boxhalf = boxsize / 2;
            int safex = LaserLogicGame.SAFE_X;
            int safey = LaserLogicGame.SAFE_Y;
            // Example centre: SAFE_X 40, BoxSize 32 and column 3 give 40 + 96 + 16 = 152.
            int cx = safex + myPosition.Col * boxsize + boxhalf;
            int cy = safey + myPosition.Row * boxsize + boxhalf;

            Texture2D t2dClue = game.getClueGraphic(puzzleSizeIndex);
            int csw = t2dClue.Width / 2;

            // left, right, up and down here are pixel coordinates of the sparkle points, not grid
            // directions.
            int left = cx - csw;
            int right = cx + csw;
            int up = cy - csw;
            int down = cy + csw;
            
            // When lengthAvailable() is 0, the clue gets the larger sparkle, three flash triggers
            // at the centre and the plop sound. Otherwise only the smaller sparkle fires at the
            // same eight points.
            if (lengthAvailable() == 0)
            {
                ParticleEffect pe = game.ParticleEffectSparkle;
                pe.Trigger(new Vector2(left,up));
                pe.Trigger(new Vector2(cx, up));
                pe.Trigger(new Vector2(right, up));
                pe.Trigger(new Vector2(left, cy));
                pe.Trigger(new Vector2(right, cy));
                pe.Trigger(new Vector2(left, down));
                pe.Trigger(new Vector2(cx, down));
                pe.Trigger(new Vector2(right, down));
                ParticleEffect pe2 = game.ParticleEffectFlash;
                pe2.Trigger(new Vector2(cx, cy));
                pe2.Trigger(new Vector2(cx, cy));
                pe2.Trigger(new Vector2(cx, cy));
                SoundManager.playPlop();
            }
            else
            {
                ParticleEffect pe = game.ParticleEffectSparkleSmall;
                pe.Trigger(new Vector2(left, up));
                pe.Trigger(new Vector2(cx, up));
                pe.Trigger(new Vector2(right, up));
                pe.Trigger(new Vector2(left, cy));
                pe.Trigger(new Vector2(right, cy));
                pe.Trigger(new Vector2(left, down));
                pe.Trigger(new Vector2(cx, down));
                pe.Trigger(new Vector2(right, down));
            }
        }

        /// <summary>
        /// Draws in four stages within the caller's sprite batch: selection highlights, beams, the
        /// clue graphic, then the unused count. offset is added to every x coordinate, while y has
        /// no offset.
        /// </summary>
        public void draw(SpriteBatch spriteBatch, int offset, bool isSelected, Color highlightColour, Texture2D clueGraphic, LaserLogicGame game)
        {
            int safex = LaserLogicGame.SAFE_X;
            int safey = LaserLogicGame.SAFE_Y;
            int boxsize = game.BoxSize;
            SpriteFont spriteFont = game.Font;
            Texture2D t2dBlank = game.T2DWhite;

            // When selected, the clue square gets the centre highlight, inner beam squares get the
            // straight highlight for their axis, and each tip gets the end highlight facing away
            // from the clue.
            if (isSelected)
            {
                drawHighlight(myPosition.Col, myPosition.Row, spriteBatch, offset, safex, safey, boxsize, game.T2DNCHighlightCentre, highlightColour);

                // The loop stops one short so the tip, entry length - 1, gets the end piece drawn
                // just below instead. A beam of length 1 has only its tip.
                for (int i = 0; i < upLength - 1; i++)
                {
                    ColRow cr = upSquaresALL[i];
                    drawHighlight(cr.Col, cr.Row, spriteBatch, offset, safex, safey, boxsize, game.T2DNCHighlightVert, highlightColour);
                }
                if (upLength > 0)
                {
                    ColRow cr = upSquaresALL[upLength - 1];
                    drawHighlight(cr.Col, cr.Row, spriteBatch, offset, safex, safey, boxsize, game.T2DNCHighlightTop, highlightColour);
                }

                for (int i = 0; i < downLength - 1; i++)
                {
                    ColRow cr = downSquaresALL[i];
                    drawHighlight(cr.Col, cr.Row, spriteBatch, offset, safex, safey, boxsize, game.T2DNCHighlightVert, highlightColour);
                }
                if (downLength > 0)
                {
                    ColRow cr = downSquaresALL[downLength - 1];
                    drawHighlight(cr.Col, cr.Row, spriteBatch, offset, safex, safey, boxsize, game.T2DNCHighlightBottom, highlightColour);
                }

                for (int i = 0; i < leftLength - 1; i++)
                {
                    ColRow cr = leftSquaresALL[i];
                    drawHighlight(cr.Col, cr.Row, spriteBatch, offset, safex, safey, boxsize, game.T2DNCHighlightHorz, highlightColour);
                }
                if (leftLength > 0)
                {
                    ColRow cr = leftSquaresALL[leftLength - 1];
                    drawHighlight(cr.Col, cr.Row, spriteBatch, offset, safex, safey, boxsize, game.T2DNCHighlightLeft, highlightColour);
                }

                for (int i = 0; i < rightLength - 1; i++)
                {
                    ColRow cr = rightSquaresALL[i];
                    drawHighlight(cr.Col, cr.Row, spriteBatch, offset, safex, safey, boxsize, game.T2DNCHighlightHorz, highlightColour);
                }
                if (rightLength > 0)
                {
                    ColRow cr = rightSquaresALL[rightLength - 1];
                    drawHighlight(cr.Col, cr.Row, spriteBatch, offset, safex, safey, boxsize, game.T2DNCHighlightRight, highlightColour);
                }
            }

            // draw the beams...

            Texture2D vert = game.T2DBeamVertical;
            Texture2D horz = game.T2DBeamHorizontal;
            Texture2D t2dNode = game.T2DNode;

            // Half-box size for beam segments, again with integer division.
            int bh = boxsize / 2;

            // The beam textures supply only thickness (vertical width, horizontal height); segment
            // lengths come from the box size.
            int bvw = vert.Width;
            int bhh = horz.Height;
            int nodew = t2dNode.Width;
            int nodeh = t2dNode.Height;

            // Each beam is drawn as a half segment in the clue square on the side facing the beam,
            // full segments through inner squares, a half segment in the tip square facing back
            // toward the clue, and a node at the tip's centre. Example: an up beam of length 2
            // draws the clue's top half, upSquaresALL[0] in full, and the bottom half plus node in
            // upSquaresALL[1].
            if (upLength != 0)
            {
                drawTopHalfBeam(myPosition.Col, myPosition.Row, spriteBatch, vert, bvw, offset, safex, safey, boxsize, bh);
                for (int i = 0; i < upLength - 1; i++)
                {
                    ColRow cr = upSquaresALL[i];
                    drawFullVertBeam(cr.Col, cr.Row, spriteBatch, vert, bvw, offset, safex, safey, boxsize, bh);
                }
                ColRow end = upLineEnd();
                drawBottomHalfBeam(end.Col, end.Row, spriteBatch, vert, bvw, offset, safex, safey, boxsize, bh);
                drawNodeCentre(end.Col, end.Row, spriteBatch, t2dNode, nodew, nodeh, offset, safex, safey, boxsize, bh);
            }
            if (downLength != 0)
            {
                drawBottomHalfBeam(myPosition.Col, myPosition.Row, spriteBatch, vert, bvw, offset, safex, safey, boxsize, bh);
                for (int i = 0; i < downLength - 1; i++)
                {
                    ColRow cr = downSquaresALL[i];
                    drawFullVertBeam(cr.Col, cr.Row, spriteBatch, vert, bvw, offset, safex, safey, boxsize, bh);
                }
                ColRow end = downLineEnd();
                drawTopHalfBeam(end.Col, end.Row, spriteBatch, vert, bvw, offset, safex, safey, boxsize, bh);
                drawNodeCentre(end.Col, end.Row, spriteBatch, t2dNode, nodew, nodeh, offset, safex, safey, boxsize, bh);
            }
            // Left beams start with the left half of the clue square and end with the right half
            // of the tip; right beams mirror this.
            if (leftLength != 0)
            {
                drawLeftHalfBeam(myPosition.Col, myPosition.Row, spriteBatch, horz, bhh, offset, safex, safey, boxsize, bh);
                for (int i = 0; i < leftLength - 1; i++)
                {
                    ColRow cr = leftSquaresALL[i];
                    drawFullHorzBeam(cr.Col, cr.Row, spriteBatch, horz, bhh, offset, safex, safey, boxsize, bh);
                }
                ColRow end = leftLineEnd();
                drawRightHalfBeam(end.Col, end.Row, spriteBatch, horz, bhh, offset, safex, safey, boxsize, bh);
                drawNodeCentre(end.Col, end.Row, spriteBatch, t2dNode, nodew, nodeh, offset, safex, safey, boxsize, bh);
            }
            if (rightLength != 0)
            {
                drawRightHalfBeam(myPosition.Col, myPosition.Row, spriteBatch, horz, bhh, offset, safex, safey, boxsize, bh);
                for (int i = 0; i < rightLength - 1; i++)
                {
                    ColRow cr = rightSquaresALL[i];
                    drawFullHorzBeam(cr.Col, cr.Row, spriteBatch, horz, bhh, offset, safex, safey, boxsize, bh);
                }
                ColRow end = rightLineEnd();
                drawLeftHalfBeam(end.Col, end.Row, spriteBatch, horz, bhh, offset, safex, safey, boxsize, bh);
                drawNodeCentre(end.Col, end.Row, spriteBatch, t2dNode, nodew, nodeh, offset, safex, safey, boxsize, bh);
            }
            // Pixel centre of the clue, with offset on x only; the clue graphic is centred on it
            // at its own texture size.
            int ncx = safex + myPosition.Col * boxsize + bh + offset;
            int ncy = safey + myPosition.Row * boxsize + bh;
            spriteBatch.Draw(clueGraphic,
            new Rectangle(ncx - clueGraphic.Width / 2, ncy - clueGraphic.Height / 2, clueGraphic.Width, clueGraphic.Height),
            Color.White);
            // The unused length is shown as a number, and nothing is drawn when it is 0. If
            // getNumberGraphic returns null for that count, the count is drawn as text fitted to
            // the clue graphic's box instead.
            int available = lengthAvailable();
            if (available != 0)
            {
                Texture2D thisNumber = game.getNumberGraphic(available);
                if (thisNumber == null)
                {
                    DrawHelper.drawStringCentreXYFit(spriteBatch, spriteFont, "" + available,
                    ncx, ncy, clueGraphic.Width, clueGraphic.Height, Color.White);
                }
                else
                {
                    spriteBatch.Draw(thisNumber,
                    new Rectangle(ncx - thisNumber.Width / 2, ncy - thisNumber.Height / 2, thisNumber.Width, thisNumber.Height),
                    Color.White);
                }
            }
        }

        public void drawDebugInfo(SpriteBatch spriteBatch, LaserLogicGame game)
        {
        }

        /// <summary>
        /// Fills one whole grid box at (c, r) with the texture, tinted by color.
        /// </summary>
        private void drawHighlight(int c, int r, SpriteBatch spriteBatch, int offset, int safex, int safey, int boxsize, Texture2D t2dHighlight, Color color)
        {
            spriteBatch.Draw(t2dHighlight, new Rectangle(safex + c * boxsize + offset, safey + r * boxsize, boxsize, boxsize), color);
        }

        /// <summary>
        /// Covers the top half of box (c, r): beamw wide, centred horizontally in the box, boxhalf
        /// tall from the top edge. drawBottomHalfBeam starts boxhalf lower, and drawFullVertBeam
        /// spans the whole box height.
        /// </summary>
        private void drawTopHalfBeam(int c, int r, SpriteBatch spriteBatch, Texture2D beam, int beamw, int offset, int safex, int safey, int boxsize, int boxhalf)
        {
            spriteBatch.Draw(beam,
                new Rectangle(safex + c * boxsize + boxhalf - beamw / 2 + offset,
                                              safey + r * boxsize,
                                              beamw,
                                              boxhalf),
                Color.White);
        }

        private void drawBottomHalfBeam(int c, int r, SpriteBatch spriteBatch, Texture2D beam, int beamw, int offset, int safex, int safey, int boxsize, int boxhalf)
        {
            spriteBatch.Draw(beam,
                new Rectangle(safex + c * boxsize + boxhalf - beamw / 2 + offset,
                                              safey + r * boxsize + boxhalf,
                                              beamw,
                                              boxhalf),
                Color.White);
        }

        private void drawFullVertBeam(int c, int r, SpriteBatch spriteBatch, Texture2D beam, int beamw, int offset, int safex, int safey, int boxsize, int boxhalf)
        {
            spriteBatch.Draw(beam,
                new Rectangle(safex + c * boxsize + boxhalf - beamw / 2 + offset,
                                              safey + r * boxsize,
                                              beamw,
                                              boxsize),
                Color.White);
        }

        /// <summary>
        /// Runs from the box centre to its right edge, bhorzh thick and centred vertically.
        /// drawLeftHalfBeam runs from the left edge to the centre, and drawFullHorzBeam spans the
        /// whole width.
        /// </summary>
        private void drawRightHalfBeam(int c, int r, SpriteBatch spriteBatch, Texture2D beam, int bhorzh, int offset, int safex, int safey, int boxsize, int boxhalf)
        {
            spriteBatch.Draw(beam,
                new Rectangle(safex + c * boxsize + boxhalf + offset,
                                              safey + r * boxsize + boxhalf - bhorzh / 2,
                                              boxhalf,
                                              bhorzh),
                Color.White);
        }

        private void drawLeftHalfBeam(int c, int r, SpriteBatch spriteBatch, Texture2D beam, int bhorzh, int offset, int safex, int safey, int boxsize, int boxhalf)
        {
            spriteBatch.Draw(beam,
                new Rectangle(safex + c * boxsize + offset,
                                              safey + r * boxsize + boxhalf - bhorzh / 2,
                                              boxhalf,
                                              bhorzh),
                Color.White);
        }

        private void drawFullHorzBeam(int c, int r, SpriteBatch spriteBatch, Texture2D beam, int bhorzh, int offset, int safex, int safey, int boxsize, int boxhalf)
        {
            spriteBatch.Draw(beam,
                new Rectangle(safex + c * boxsize + offset,
                                              safey + r * boxsize + boxhalf - bhorzh / 2,
                                              boxsize,
                                              bhorzh),
                Color.White);
        }
        
        /// <summary>
        /// Centres the node texture in box (c, r) at its own texture size.
        /// </summary>
        private void drawNodeCentre(int c, int r, SpriteBatch spriteBatch, Texture2D node, int nodew, int nodeh, int offset, int safex, int safey, int boxsize, int boxhalf)
        {
            spriteBatch.Draw(node,
                new Rectangle(safex + c * boxsize + boxhalf - nodew / 2 + offset,
                                              safey + r * boxsize + boxhalf - nodeh / 2,
                                              nodew,
                                              nodeh),
                Color.White);
        }

        /// <summary>
        /// Unused part of the number; for example, myNumber 5 with beams of 2, 0, 1 and 0 leaves 2.
        /// </summary>
        private int lengthAvailable()
        {
            return myNumber - lengthUsed();
        }

        private int lengthUsed()
        {
            return upLength + downLength + leftLength + rightLength;
        }

        /// <summary>
        /// Looks only at the first length entries, with length capped at the list size.
        /// </summary>
        private bool isInColRowArray(int c, int r, List<ColRow> squares, int length)
        {
            if(length > squares.Count)
            {
                length = squares.Count;
            }
            for (int i = 0; i < length; i++)
            {
                ColRow cr = squares[i];
                if (cr.Equals(c, r))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A beam's tip is entry length - 1, so length 3 gives squares[2]; an empty beam ends at
        /// the clue square itself.
        /// </summary>
        private ColRow findLineEnd(int length, List<ColRow> squares)
        {
            if (length > 0)
            {
                return squares[length - 1];
            }
            return myPosition;
        }

        /// <summary>
        /// Returns the up tip followed by up to n reachable squares past it, capped at
        /// upLengthPossible, so the list always holds at least the tip.
        /// </summary>
        private List<ColRow> getPossibleUpLineN(int n, Puzzle puzzle)
        {
            List<ColRow> ret = new List<ColRow>();
            ColRow end = upLineEnd();
            ret.Add(end);
            if (upLengthPossible < n)
            {
                n = upLengthPossible;
            }
            for (int i = 0; i < n; i++)
            {
                ret.Add(upSquaresALL[upLength + i]);
            }
            return ret;
        }

        private List<ColRow> getPossibleDownLineN(int n, Puzzle puzzle)
        {
            List<ColRow> ret = new List<ColRow>();
            ColRow end = downLineEnd();
            ret.Add(end);
            if (downLengthPossible < n)
            {
                n = downLengthPossible;
            }
            for (int i = 0; i < n; i++)
            {
                ret.Add(downSquaresALL[downLength + i]);
            }
            return ret;
        }

        private List<ColRow> getPossibleLeftLineN(int n, Puzzle puzzle)
        {
            List<ColRow> ret = new List<ColRow>();
            ColRow end = leftLineEnd();
            ret.Add(end);
            if (leftLengthPossible < n)
            {
                n = leftLengthPossible;
            }
            for (int i = 0; i < n; i++)
            {
                ret.Add(leftSquaresALL[leftLength + i]);
            }
            return ret;
        }

        private List<ColRow> getPossibleRightLineN(int n, Puzzle puzzle)
        {
            List<ColRow> ret = new List<ColRow>();
            ColRow end = rightLineEnd();
            ret.Add(end);
            if (rightLengthPossible < n)
            {
                n = rightLengthPossible;
            }
            for (int i = 0; i < n; i++)
            {
                ret.Add(rightSquaresALL[rightLength + i]);
            }
            return ret;
        }

        /// <summary>
        /// For each non-null player whose cursor equals square, the cursor's Col and Row are
        /// overwritten in place with the square chosen by closestSquareFreeOfPlayers. A null
        /// players array skips the whole step.
        /// </summary>
        private void moveAnyPlayerOffSquare(ColRow square, NumberClueSelection dir, Puzzle puzzle, Player[] players)
        {
            if (players != null)
            {
                for (int i = 0; i < players.Length; i++)
                {
                    Player p = players[i];
                    if (p != null && p.Cursor.Equals(square))
                    {
                        ColRow newSquare = closestSquareFreeOfPlayers(square, dir, puzzle, players);
                        p.Cursor.Col = newSquare.Col;
                        p.Cursor.Row = newSquare.Row;
                    }
                }
            }
        }

        /// <summary>
        /// Picks a square for a displaced cursor, testing candidates with
        /// isSquareRealAndFreeOfPlayers. For an up beam the order is straight ahead, the two
        /// diagonals ahead, the two sides, then the two diagonals behind. If none passes, the
        /// square directly behind is returned without any test. The other directions use the same
        /// ahead, sides, behind order turned to their own axis.
        /// </summary>
        private ColRow closestSquareFreeOfPlayers(ColRow square, NumberClueSelection dir, Puzzle puzzle, Player[] players)
        {
            // (0, 0) is returned only when dir matches none of the four beam branches.
            ColRow cr = new ColRow(0, 0);

            if (dir == NumberClueSelection.UpLine)
            {
                // Candidates are computed with no bounds check here, so a square at the grid edge
                // yields off-grid coordinates that go straight to isSquareRealAndFreeOfPlayers.
                if (puzzle.isSquareRealAndFreeOfPlayers(square.Col, square.Row - 1, players))
                {
                    cr.Col = square.Col;
                    cr.Row = square.Row - 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col - 1, square.Row - 1, players))
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row - 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col + 1, square.Row - 1, players))
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row - 1;
                }

                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col - 1, square.Row, players))
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col + 1, square.Row, players))
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row;
                }

                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col - 1, square.Row + 1, players))
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row + 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col + 1, square.Row + 1, players))
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row + 1;
                }
                else
                {
                    cr.Col = square.Col;
                    cr.Row = square.Row + 1;
                }
            }
            else if (dir == NumberClueSelection.DownLine)
            {
                if (puzzle.isSquareRealAndFreeOfPlayers(square.Col, square.Row + 1, players))
                {
                    cr.Col = square.Col;
                    cr.Row = square.Row + 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col - 1, square.Row + 1, players))
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row + 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col + 1, square.Row + 1, players))
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row + 1;
                }

                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col - 1, square.Row, players))
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col + 1, square.Row, players))
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row;
                }

                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col - 1, square.Row - 1, players))
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row - 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col + 1, square.Row - 1, players))
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row - 1;
                }
                else
                {
                    cr.Col = square.Col;
                    cr.Row = square.Row - 1;
                }
            }
            else if (dir == NumberClueSelection.LeftLine)
            {
                if (puzzle.isSquareRealAndFreeOfPlayers(square.Col - 1, square.Row, players))
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col - 1, square.Row + 1, players))
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row + 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col - 1, square.Row - 1, players))
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row - 1;
                }

                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col, square.Row - 1, players))
                {
                    cr.Col = square.Col;
                    cr.Row = square.Row - 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col, square.Row + 1, players))
                {
                    cr.Col = square.Col;
                    cr.Row = square.Row + 1;
                }

                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col + 1, square.Row - 1, players))
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row - 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col + 1, square.Row + 1, players))
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row + 1;
                }
                else
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row;
                }
            }
            else if (dir == NumberClueSelection.RightLine)
            {
                if (puzzle.isSquareRealAndFreeOfPlayers(square.Col + 1, square.Row, players))
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col + 1, square.Row + 1, players))
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row + 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col + 1, square.Row - 1, players))
                {
                    cr.Col = square.Col + 1;
                    cr.Row = square.Row - 1;
                }

                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col, square.Row - 1, players))
                {
                    cr.Col = square.Col;
                    cr.Row = square.Row - 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col, square.Row + 1, players))
                {
                    cr.Col = square.Col;
                    cr.Row = square.Row + 1;
                }

                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col - 1, square.Row - 1, players))
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row - 1;
                }
                else if (puzzle.isSquareRealAndFreeOfPlayers(square.Col - 1, square.Row + 1, players))
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row + 1;
                }
                else
                {
                    cr.Col = square.Col - 1;
                    cr.Row = square.Row;
                }
            }

            return cr;
        }

        /// <summary>
        /// Takes n squares one at a time, each from index upLength. Callers keep n within the
        /// squares left; extendUpLengthMaxN does this by capping at the reachable run.
        /// </summary>
        private void extendUpLength(int n, Puzzle puzzle)
        {
            ColRow cr;
            while (n > 0)
            {
                cr = upSquaresALL[upLength];
                extendUpLengthOne(cr, puzzle);
                n--;
            }
        }

        /// <summary>
        /// The taken square leaves the reachable run, so upLengthPossible drops along with
        /// upLength's rise and their sum is unchanged. Only the other three runs are clamped to the
        /// new lengthAvailable(): up's run falls by the same unit as the available length, so if it
        /// fit before it still fits. Example: available 3, up run 3, down run 3 becomes available
        /// 2, up run 2, down clamped to 2.
        /// </summary>
        private void extendUpLengthOne(ColRow cr, Puzzle puzzle)
        {
            upLength++;
            upLengthPossible--;
            if (downLengthPossible > lengthAvailable())
            {
                downLengthPossible = lengthAvailable();
            }
            if (leftLengthPossible > lengthAvailable())
            {
                leftLengthPossible = lengthAvailable();
            }
            if (rightLengthPossible > lengthAvailable())
            {
                rightLengthPossible = lengthAvailable();
            }
            puzzle.retractAllNumberCluePossibles(cr);
        }

        private void extendDownLength(int n, Puzzle puzzle)
        {
            ColRow cr;
            while (n > 0)
            {
                cr = downSquaresALL[downLength];
                extendDownLengthOne(cr, puzzle);
                n--;
            }
        }

        /// <summary>
        /// Down counterpart of extendUpLengthOne; the left and right versions below follow the same
        /// steps.
        /// </summary>
        private void extendDownLengthOne(ColRow cr, Puzzle puzzle)
        {
            downLength++;
            downLengthPossible--;
            if (upLengthPossible > lengthAvailable())
            {
                upLengthPossible = lengthAvailable();
            }
            if (leftLengthPossible > lengthAvailable())
            {
                leftLengthPossible = lengthAvailable();
            }
            if (rightLengthPossible > lengthAvailable())
            {
                rightLengthPossible = lengthAvailable();
            }
            puzzle.retractAllNumberCluePossibles(cr);
        }

        private void extendLeftLength(int n, Puzzle puzzle)
        {
            ColRow cr;
            while (n > 0)
            {

                cr = leftSquaresALL[leftLength];
                extendLeftLengthOne(cr, puzzle);
                n--;
            }
        }

        private void extendLeftLengthOne(ColRow cr, Puzzle puzzle)
        {
            leftLength++;
            leftLengthPossible--;
            if (upLengthPossible > lengthAvailable())
            {
                upLengthPossible = lengthAvailable();
            }
            if (downLengthPossible > lengthAvailable())
            {
                downLengthPossible = lengthAvailable();
            }
            if (rightLengthPossible > lengthAvailable())
            {
                rightLengthPossible = lengthAvailable();
            }
            puzzle.retractAllNumberCluePossibles(cr);
        }

        private void extendRightLength(int n, Puzzle puzzle)
        {
            ColRow cr;
            while (n > 0)
            {
                cr = rightSquaresALL[rightLength];
                extendRightLengthOne(cr, puzzle);
                n--;
            }
        }

        private void extendRightLengthOne(ColRow cr, Puzzle puzzle)
        {
            rightLength++;
            rightLengthPossible--;
            if (upLengthPossible > lengthAvailable())
            {
                upLengthPossible = lengthAvailable();
            }
            if (downLengthPossible > lengthAvailable())
            {
                downLengthPossible = lengthAvailable();
            }
            if (leftLengthPossible > lengthAvailable())
            {
                leftLengthPossible = lengthAvailable();
            }
            puzzle.retractAllNumberCluePossibles(cr);
        }

        /// <summary>
        /// Repeats retractUpLengthOne n times. Callers pass at most upLength:
        /// subtractSolutionLengthRetract caps with Math.Min, and retractAllLines passes upLength
        /// itself.
        /// </summary>
        private void retractUpLength(int n, Puzzle puzzle)
        {
            while (n > 0)
            {
                retractUpLengthOne(puzzle);
                n--;
            }
        }

        /// <summary>
        /// Removes the up tip, entry upLength - 1, so it expects upLength of at least 1, and
        /// returns that square to the up run so that length plus run stays constant. The available
        /// length grows by one just as the up run does, so up needs no recompute. The other three
        /// runs may now grow and are extended as far as their squares allow before the freed square
        /// goes to puzzle.extendAllNumberCluePossibles.
        /// </summary>
        private void retractUpLengthOne(Puzzle puzzle)
        {
            ColRow cr = upSquaresALL[upLength -1];
            upLength--;
            upLengthPossible++;
            increaseDownLengthPossibleAsFarAsCan(puzzle);
            increaseLeftLengthPossibleAsFarAsCan(puzzle);
            increaseRightLengthPossibleAsFarAsCan(puzzle);
            puzzle.extendAllNumberCluePossibles(cr);
        }

        private void retractDownLength(int n, Puzzle puzzle)
        {
            while (n > 0)
            {
                retractDownLengthOne(puzzle);
                n--;
            }
        }

        private void retractDownLengthOne(Puzzle puzzle)
        {
            ColRow cr = downSquaresALL[downLength - 1];
            downLength--;
            downLengthPossible++;
            increaseUpLengthPossibleAsFarAsCan(puzzle);
            increaseLeftLengthPossibleAsFarAsCan(puzzle);
            increaseRightLengthPossibleAsFarAsCan(puzzle);
            puzzle.extendAllNumberCluePossibles(cr);
        }

        private void retractLeftLength(int n, Puzzle puzzle)
        {
            while (n > 0)
            {
                retractLeftLengthOne(puzzle);
                n--;
            }
        }

        private void retractLeftLengthOne(Puzzle puzzle)
        {
            ColRow cr = leftSquaresALL[leftLength - 1];
            leftLength--;
            leftLengthPossible++;
            increaseUpLengthPossibleAsFarAsCan(puzzle);
            increaseDownLengthPossibleAsFarAsCan(puzzle);
            increaseRightLengthPossibleAsFarAsCan(puzzle);
            puzzle.extendAllNumberCluePossibles(cr);
        }

        private void retractRightLength(int n, Puzzle puzzle)
        {
            while (n > 0)
            {
                retractRightLengthOne(puzzle);
                n--;
            }
        }

        private void retractRightLengthOne(Puzzle puzzle)
        {
            ColRow cr = rightSquaresALL[rightLength - 1];
            rightLength--;
            rightLengthPossible++;
            increaseUpLengthPossibleAsFarAsCan(puzzle);
            increaseDownLengthPossibleAsFarAsCan(puzzle);
            increaseLeftLengthPossibleAsFarAsCan(puzzle);
            puzzle.extendAllNumberCluePossibles(cr);
        }

        /// <summary>
        /// Grows the up run past its current end within a budget. First the run is clamped to
        /// lengthAvailable(); the budget is the remaining gap, further capped by the squares left
        /// in the list. Example: available 4, run 1, upLength 2, 5 squares recorded: budget 3,
        /// squares left 5 - 2 - 1 = 2, so only indexes 3 and 4 are tested. With nothing available,
        /// the method returns before clamping.
        /// </summary>
        private void increaseUpLengthPossibleAsFarAsCan(Puzzle puzzle)
        {
            // increase upLengthPossible's...
            // First calculate how many possibles I could possibly add.
            int available = lengthAvailable();
            if (available == 0)
            {
                return;
            }
            if (upLengthPossible > available)
            {
                upLengthPossible = available;
            }
            // How much more the run may grow before it would exceed the available length.
            int fromEndOfSquares = available - upLengthPossible;
            if (fromEndOfSquares == 0)
            {
                return;
            }

            int squaresAvailable = upSquaresALL.Count - upLength - upLengthPossible;
            if (squaresAvailable < fromEndOfSquares)
            {
                fromEndOfSquares = squaresAvailable;
            }
            while (fromEndOfSquares > 0)
            {
                ColRow cr2 = upSquaresALL[upLength + upLengthPossible];
                if (cr2 == null)
                {
                    return;
                }
                // The first square taken by a clue ends the run, even when free squares lie beyond
                // it.
                if (puzzle.isSquareTakenByClue(cr2))
                {
                    return;
                }
                else
                {
                    upLengthPossible++;
                    fromEndOfSquares--;
                }
            }
        }

        /// <summary>
        /// Down counterpart of the method above; the left and right versions that follow work the
        /// same way on their own lists.
        /// </summary>
        private void increaseDownLengthPossibleAsFarAsCan(Puzzle puzzle)
        {// increase downLengthPossible's...
            // First calculate how many possibles I could possibly add.
            int available = lengthAvailable();
            if (available == 0)
            {
                return;
            }
            if (downLengthPossible > available)
            {
                downLengthPossible = available;
            }
            int fromEndOfSquares = available - downLengthPossible;
            if (fromEndOfSquares == 0)
            {
                return;
            }

            int squaresAvailable = downSquaresALL.Count - downLength - downLengthPossible;
            if (squaresAvailable < fromEndOfSquares)
            {
                fromEndOfSquares = squaresAvailable;
            }
            while (fromEndOfSquares > 0)
            {
                ColRow cr2 = downSquaresALL[downLength + downLengthPossible];
                if (cr2 == null)
                {
                    return;
                }
                if (puzzle.isSquareTakenByClue(cr2))
                {
                    return;
                }
                else
                {
                    downLengthPossible++;
                    fromEndOfSquares--;
                }
            }
        }

        private void increaseLeftLengthPossibleAsFarAsCan(Puzzle puzzle)
        {// increase leftLengthPossible's...
            // First calculate how many possibles I could possibly add.
            int available = lengthAvailable();
            if (available == 0)
            {
                return;
            }
            if (leftLengthPossible > available)
            {
                leftLengthPossible = available;
            }
            int fromEndOfSquares = available - leftLengthPossible;
            if (fromEndOfSquares == 0)
            {
                return;
            }

            int squaresAvailable = leftSquaresALL.Count - leftLength - leftLengthPossible;
            if (squaresAvailable < fromEndOfSquares)
            {
                fromEndOfSquares = squaresAvailable;
            }
            while (fromEndOfSquares > 0)
            {
                ColRow cr2 = leftSquaresALL[leftLength + leftLengthPossible];
                if (cr2 == null)
                {
                    return;
                }
                if (puzzle.isSquareTakenByClue(cr2))
                {
                    return;
                }
                else
                {
                    leftLengthPossible++;
                    fromEndOfSquares--;
                }
            }
        }

        private void increaseRightLengthPossibleAsFarAsCan(Puzzle puzzle)
        {
            // increase rightLengthPossible's...
            // First calculate how many possibles I could possibly add.
            int available = lengthAvailable();
            if (available == 0)
            {
                return;
            }
            if (rightLengthPossible > available)
            {
                rightLengthPossible = available;
            }
            int fromEndOfSquares = available - rightLengthPossible;
            if (fromEndOfSquares == 0)
            {
                return;
            }

            int squaresAvailable = rightSquaresALL.Count - rightLength - rightLengthPossible;
            if (squaresAvailable < fromEndOfSquares)
            {
                fromEndOfSquares = squaresAvailable;
            }
            while (fromEndOfSquares > 0)
            {
                ColRow cr2 = rightSquaresALL[rightLength + rightLengthPossible];
                if (cr2 == null)
                {
                    return;
                }
                if (puzzle.isSquareTakenByClue(cr2))
                {
                    return;
                }
                else
                {
                    rightLengthPossible++;
                    fromEndOfSquares--;
                }

            }
        }

        /// <summary>
        /// Counts consecutive squares from the tip outward (index upLength) that no clue has taken,
        /// up to maxN and the squares left in the list, stopping at the first taken square.
        /// Example: maxN 4, three squares left, the second one taken: the result is 1. Nothing is
        /// changed.
        /// </summary>
        private int freeSquaresCountUp(int maxN, Puzzle puzzle)
        {
            int sum = 0;
            ColRow cr;
            // count is the number of squares left past the tip, and taking the minimum with maxN
            // keeps the index inside the list.
            int count = upSquaresALL.Count - upLength;
            int n = Math.Min(count, maxN);
            for (int i = 0; i < n; i++)
            {
                // count the squares that are not yet taken...
                cr = upSquaresALL[upLength + i];
                if (cr == null)
                {
                    return sum;
                }
                if (puzzle.isSquareTakenByClue(cr))
                {
                    return sum;
                }
                else
                {
                    sum++;
                }
            }
            return sum;
        }

        private int freeSquaresCountDown(int maxN, Puzzle puzzle)
        {
            int sum = 0;
            ColRow cr;
            int count = downSquaresALL.Count - downLength;
            int n = Math.Min(count, maxN);
            for (int i = 0; i < n; i++)
            {
                // count the squares that are not yet taken...
                cr = downSquaresALL[downLength + i];
                if (cr == null)
                {
                    return sum;
                }
                if (puzzle.isSquareTakenByClue(cr))
                {
                    return sum;
                }
                else
                {
                    sum++;
                }
            }
            return sum;
        }

        private int freeSquaresCountLeft(int maxN, Puzzle puzzle)
        {
            int sum = 0;
            ColRow cr;
            int count = leftSquaresALL.Count - leftLength;
            int n = Math.Min(count, maxN);
            for (int i = 0; i < n; i++)
            {
                // count the squares that are not yet taken...
                cr = leftSquaresALL[leftLength + i];
                if (cr == null)
                {
                    return sum;
                }
                if (puzzle.isSquareTakenByClue(cr))
                {
                    return sum;
                }
                else
                {
                    sum++;
                }
            }
            return sum;
        }

        private int freeSquaresCountRight(int maxN, Puzzle puzzle)
        {
            int sum = 0;
            ColRow cr;
            int count = rightSquaresALL.Count - rightLength;
            int n = Math.Min(count, maxN);
            for (int i = 0; i < n; i++)
            {
                // count the squares that are not yet taken...
                cr = rightSquaresALL[rightLength + i];
                if (cr == null)
                {
                    return sum;
                }
                if (puzzle.isSquareTakenByClue(cr))
                {
                    return sum;
                }
                else
                {
                    sum++;
                }
            }
            return sum;
        }
    }
}
