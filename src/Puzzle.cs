/*
 * Keeps a grid of cols by rows squares, the NumberClue objects laid on it and the TeleportPair
 * links between squares, and acts as the board every clue asks about its neighbours. Puzzles are
 * built by calling createClue repeatedly: each call runs a fixed chain of creation strategies,
 * stops at the first one that places or extends a clue, and then may shift one edge clue. All
 * movement between squares goes through the nextSquare methods, which follow teleports, so
 * generation, hints, play and the AI see the same board shape. Single-player input drives cursor
 * and selectedNumberClue. Multiplayer input and the AI drive each Player's own cursor, selection,
 * countdown and energy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ProjectMercury;
using ProjectMercury.Renderers;


namespace LaserLogic
{
    public class Puzzle
	{
		/// <summary>
		/// Size index values 0 to 3. The chosen one is kept in puzzleSizeIndex and handed to
		/// NumberClue.sparkle after every successful clue move.
		/// </summary>
		public static int PSI_6X6 = 0;
		public static int PSI_8X8 = 1;
		public static int PSI_10X10 = 2;
        public static int PSI_12X12 = 3;

        public static int PI_GENERATE_RANDOM = 8;

		/// <summary>
		/// Energy a human player loses for pushing a line that already has its solution length. It
		/// is charged once per direction until LastSelectedMove is cleared, as the per-player move
		/// methods below show.
		/// </summary>
		private static int ENERGY_BAD = 5;
		/// <summary>
		/// Energy a human loses each time the hold countdown runs out while a clue is still held.
		/// Holding without moving therefore drains one point per HUMAN_HOLD_LENGTH_MS.
		/// </summary>
		private static int ENERGY_HOLDON = 1;

		/// <summary>
		/// One generator shared by every Puzzle instance and by the static random helpers. All
		/// generation and AI randomness draws from it.
		/// </summary>
		private static Random random = new Random();

		/// <summary>
		/// Caps the tally that createClueLengths shares over a large clue. The 2x1 and 1x2
		/// strategies also use it, less 2, as the limit for growing an existing clue by two
		/// squares, so 12 is the largest Number that may take that growth.
		/// </summary>
		private readonly int MAX_CLUE_NUMBER = 14;

		private LaserLogicGame game;

		private int puzzleSizeIndex;
		private int cols;
		private int rows;
		/// <summary>
		/// All clues on the board. List order matters: selectClueAtPos, whichClueIfAnyTakesSquare
		/// and the hint scans each report the first match in this order.
		/// </summary>
		private List<NumberClue> clues;
		/// <summary>
		/// Teleport links. findTeleportPair returns the first pair of the requested orientation
		/// that owns a square, so a square should hold at most one pair per orientation;
		/// generateTeleportPair skips squares that already have one.
		/// </summary>
		private List<TeleportPair> teleportPairs;

        /// <summary>
        /// Single-player cursor. It is changed in place by assigning Col and Row, so the object
        /// handed out by the Cursor property always shows the current position.
        /// </summary>
        private ColRow cursor;
		/// <summary>
		/// The clue the single player is dragging. The generation methods also set it to the clue
		/// they have just created or extended, so after createClue it names the latest change.
		/// </summary>
		private NumberClue selectedNumberClue;

		/// <summary>
		/// Description returned by whichever strategy succeeded on the last createClue call, with
		/// any text from adjustToPreventBlocking appended.
		/// </summary>
		private string lastClueCreationMethod;

		/// <summary>
		/// Idle, grab and point cursor images at indexes 0, 1 and 2. drawPlayerCursor picks among
		/// them by these indexes, and reads Player.T2DCursors the same way in multiplayer.
		/// </summary>
		private Texture2D[] t2dCursors;


		/// <summary>
		/// Next colour slot for each teleport orientation, cycling from 0 to 11. Because they are
		/// static they are shared by all Puzzle instances, and the constructor resets both.
		/// </summary>
		private static int nextTeleportColourIndexH = 0;
		private static int nextTeleportColourIndexV = 0;

		// === Debugging ===
		int createClueCount;


//		---------------------------------------------------------
//		Construction
//		---------------------------------------------------------

		public Puzzle(int psi, int c, int r, LaserLogicGame g)
		{
			// Builds an empty board; clues and teleports are added afterwards by the generation
			// methods. Only the first frame of each of the game's cursor image arrays is kept.
			game = g;

			cols = c;
			rows = r;
			puzzleSizeIndex = psi;
			clues = new List<NumberClue>();
			teleportPairs = new List<TeleportPair>();
            cursor = new ColRow(0, 0);
			selectedNumberClue = null;

			// With these reset, the first horizontal pair and the first vertical pair of each new
			// puzzle both get colour slot 0.
			nextTeleportColourIndexH = 0;
			nextTeleportColourIndexV = 0;

			// *** DEBUGGING ***
			createClueCount = 0;

			t2dCursors = new Texture2D[3];
			t2dCursors[0] = game.T2DCursorIdle[0];
			t2dCursors[1] = game.T2DCursorGrab[0];
			t2dCursors[2] = game.T2DCursorPoint[0];
		}

//		---------------------------------------------------------
//		Properties
//		---------------------------------------------------------

		public bool IsClueSelected
		{
			get { return selectedNumberClue != null; }
		}

		public NumberClue SelectedNumberClue
		{
			get { return selectedNumberClue; }
		}

        public int Cols
		{
			get { return cols; }
		}

		public int Rows
		{
			get { return rows; }
		}

		public int PuzzleSizeIndex
		{
			get { return puzzleSizeIndex; }
		}

		public string LastClueCreationMethod
		{
			get { return lastClueCreationMethod; }
		}

		public int NumberOfClues
        {
            get { return clues.Count; }
        }

        public int NumberOfTeleportPairs
        {
            get { return teleportPairs.Count; }
        }

        /// <summary>
        /// Returns the live cursor object, not a copy. Assigning its Col or Row moves the
        /// single-player cursor.
        /// </summary>
        public ColRow Cursor
        {
            get { return cursor; }
        }

//		---------------------------------------------------------
//		Static Methods
//		---------------------------------------------------------

		public static int nextTeleportColourIndex(TeleportOrientation to)
		{
			// Returns the current slot for the orientation and then advances it, wrapping at 12.
			// The twelfth horizontal call returns 11 and resets the counter, so the thirteenth
			// returns 0. The horizontal and vertical counters never affect each other.
			int result;
			if (to == TeleportOrientation.HORIZONTAL)
			{
				result = nextTeleportColourIndexH;
				nextTeleportColourIndexH++;
				if (nextTeleportColourIndexH >= 12)
				{
					nextTeleportColourIndexH = 0;
				}
			}
			else
			{
				result = nextTeleportColourIndexV;
				nextTeleportColourIndexV++;
				if (nextTeleportColourIndexV >= 12)
				{
					nextTeleportColourIndexV = 0;
				}
			}

			return result;
		}

//		---------------------------------------------------------
//		Puzzle Generation
//		---------------------------------------------------------

        public void generateTeleportPairs(int n)
        {
			// Each pass asks for one vertical pair and then one horizontal pair, so n passes add
			// at most 2n pairs. generateTeleportPair adds nothing when every candidate second end
			// would make a loop.
			for (int i = 0; i < n; i++)
			{
				generateTeleportPair(TeleportOrientation.VERTICAL);
				generateTeleportPair(TeleportOrientation.HORIZONTAL);
			}
        }

		public void addTeleportPair(TeleportPair tp)
		{
			teleportPairs.Add(tp);
		}

		public void removeTeleportPair(TeleportPair tp)
		{
			teleportPairs.Remove(tp);
		}

        public void addClue(NumberClue clue)
        {
            // Appends with no check for duplicates or for overlap with clues already on the board.
            clues.Add(clue);
        }

		public void removeClue(NumberClue clue)
		{
			// The clue's lines are retracted while it is still in the list, and only then is the
			// clue removed. Every remaining clue is then asked to extend its possibles from the
			// clue's old number square, so it can take the freed squares into account.
			clue.retractAllLines(this);
			clues.Remove(clue);

			//extend possibles
			extendAllNumberCluePossibles(
                new ColRow(clue.Col, clue.Row));
		}

//		---------------------------------------------------------
//		Indirectly Checking Puzzle Integrity
//		---------------------------------------------------------

		public ColRow nextSquareUpFromIfFree(ColRow pos, 
			SquareCheck check)
		{
			// Steps one square up, following teleports, and returns that square only if
			// performPosCheck passes the requested check. Null means the top edge was reached or
			// the check failed. Players are passed as null, so a player check made through here
			// never fails.
			ColRow result = nextSquareUpFrom(pos);
			if (result == null)
				return null;

			if (performPosCheck(result, check, null) == SquareCheckResult.PASSED)
				return result;

			return null;
		}

		public ColRow nextSquareDownFromIfFree(ColRow pos, 
			SquareCheck check)
		{
			// Downward counterpart. Null means the bottom edge was reached or the square failed
			// the check.
			ColRow result = nextSquareDownFrom(pos);
			if (result == null)
				return null;

			if (performPosCheck(result, check, null) == SquareCheckResult.PASSED)
				return result;
			
			return null;
		}

		public ColRow nextSquareLeftFromIfFree(ColRow pos, 
			SquareCheck check)
		{
			// Leftward counterpart. Null means the left edge was reached or the square failed the
			// check.
			ColRow result = nextSquareLeftFrom(pos);
			if (result == null)
				return null;

			if (performPosCheck(result, check, null) == SquareCheckResult.PASSED)
				return result;

			return null;
		}

		public ColRow nextSquareRightFromIfFree(ColRow pos, 
			SquareCheck check)
		{
			// Rightward counterpart. Null means the right edge was reached or the square failed
			// the check.
			ColRow result = nextSquareRightFrom(pos);
			if (result == null)
				return null;

			if (performPosCheck(result, check, null) == SquareCheckResult.PASSED)
				return result;

			return null;
		}
		
//		---------------------------------------------------------
//		Puzzle Layout Queries
//		---------------------------------------------------------

		public bool isSquareTakenByClue(ColRow cr)
		{
			return isSquareTakenByClue(cr.Col, cr.Row);
		}

		public bool isSquareTakenByClue(int c, int r)
		{
			// A square counts as taken when it is a clue's number square or lies on one of that
			// clue's lines, as NumberClue.isSquareTaken judges it.
			return whichClueIfAnyTakesSquare(c, r) != null;
		}

		public bool isComplete()
		{
			// Complete means every square is covered by some clue. The scan returns false at the
			// first uncovered square in column-major order. It tests coverage only, not whether
			// the lines match the clues' solution lengths.
			for (int c = 0; c < cols; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					if (!isSquareTakenByClue(c, r))
						return false;
				}
			}

			return true;
		}

//		---------------------------------------------------------
//		Clue Information
//		---------------------------------------------------------
		
		public void unselectClue()
		{
			// Clears only the single-player selection; each Player's selection is held separately.
			selectedNumberClue = null;
		}

//		---------------------------------------------------------
//		Hints
//		---------------------------------------------------------

		public Hint findHint(bool justReturnFirst)
		{
			// The hint kinds are tried in a fixed priority and the first finder that returns
			// anything wins, so unreachable squares are reported before incorrect clues, and so on
			// down the list. With justReturnFirst false, a finder may return a wrapper holding
			// several hints.
			Hint hint = null;

			// Squares that cannot be reached
			hint = findSquaresThatCannotBeReached(justReturnFirst);
			if (hint != null)
				return hint;

			// Incorrect Clues
			hint = findIncorrectClues(justReturnFirst);
			if (hint != null)
				return hint;

			// Clues that cannot move more than x in a 
			// given direction
			hint = findCluesLineMustExtend(justReturnFirst);
			if (hint != null)
				return hint;

			// squares where there is only one clue can reach
			// from a given direction and no more can reach 
			// from any direction
			hint = findSquaresWithSingleReach(justReturnFirst);
			if (hint != null)
				return hint;

			// Reached only when all four finders return null.
			return new HintSingleNoHintAvailable();
		}

		public Hint findIncorrectClues(bool justReturnFirst)
		{
			// Scans the clues in list order. With justReturnFirst the first incorrect clue is
			// returned at once. Otherwise one incorrect clue gives its single hint, two or more
			// are wrapped in HintMultipleCluesIncorrect, and none gives null.
			List<Hint> hints = new List<Hint>();

			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];
				if (nc.isIncorrect())
				{
					Hint hint = new HintSingleClueIncorrect(nc);
					if (justReturnFirst)
						return hint;
					
					hints.Add(hint);
				}
			}

			if (hints.Count == 1)
				return hints[0];

			if (hints.Count > 1)
				return new HintMultipleCluesIncorrect(hints);

			return null;
		}

		public HintSingle findIncorrectClue()
		{
			// Asking only for the first hint keeps the result a single hint. A multiple hint would
			// be narrowed to one by selectRandomHint before the cast to HintSingle.
			Hint hint = findIncorrectClues(true);
			if (hint == null)
				return null;

			if (hint is HintMultipleCluesIncorrect)
			{
				HintMultipleCluesIncorrect hmci = (HintMultipleCluesIncorrect)hint;
				hint = hmci.selectRandomHint();
			}

			return (HintSingle)hint;
		}


		public Hint findCluesLineMustExtend(bool justReturnFirst)
		{
			// Each clue is asked, in the order up, down, left, right, which squares its line must
			// extend over. Every non-empty answer becomes a hint that names the clue, the
			// direction and those squares.
			List<Hint> hints = new List<Hint>();

			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];

				List<ColRow> lcr;

				lcr = nc.mustExtendUp(this);
				// A null list and an empty list both mean there is no forced extension in that
				// direction.
				if (lcr != null && lcr.Count > 0)
				{
					Hint hint = new HintSingleLineMustExtend(
						nc,
						new DirectionAndSquares(
							NumberClueSelection.UpLine,
							lcr));
					if (justReturnFirst)
						return hint;
					hints.Add(hint);
				}
				lcr = nc.mustExtendDown(this);
				if (lcr != null && lcr.Count > 0)
				{
					Hint hint = new HintSingleLineMustExtend(
						nc,
						new DirectionAndSquares(
							NumberClueSelection.DownLine,
							lcr));
					if (justReturnFirst)
						return hint;
					hints.Add(hint);
				}
				lcr = nc.mustExtendLeft(this);
				if (lcr != null && lcr.Count > 0)
				{
					Hint hint = new HintSingleLineMustExtend(
						nc,
						new DirectionAndSquares(
							NumberClueSelection.LeftLine,
							lcr));
					if (justReturnFirst)
						return hint;
					hints.Add(hint);
				}
				lcr = nc.mustExtendRight(this);
				if (lcr != null && lcr.Count > 0)
				{
					Hint hint = new HintSingleLineMustExtend(
						nc,
						new DirectionAndSquares(
							NumberClueSelection.RightLine,
							lcr));
					if (justReturnFirst)
						return hint;
					hints.Add(hint);
				}
			}

			// As in the other finders, one hint is returned on its own, several are wrapped
			// together, and none gives null.
			if (hints.Count == 1)
				return hints[0];

			if (hints.Count > 1)
				return new HintMultipleLineMustExtend(hints);

			return null;
		}

		/// <summary>
		/// Looks for empty squares that exactly one clue can reach, and that this clue can reach by
		/// exactly one of its lines. Such a square must be filled by that line.
		/// </summary>
		public Hint findSquaresWithSingleReach(bool justReturnFirst)
		{
			List<Hint> hints = new List<Hint>();

			for (int c = 0; c < cols; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					// Squares that are already covered need no hint.
					if (isSquareTakenByClue(c, r))
					{
						continue;
					}

					List<NumberClue> reachers = reachables(c, r);
					// No reachers at all is the unreachable case, which
					// findSquaresThatCannotBeReached handles. Two or more reachers leave the
					// square undecided.
					if (reachers.Count != 1)
					{
						continue;
					}

					NumberClue myClue = reachers[0];

					int reachDirs = myClue.howManyLinesCanReachSquare(c, r, this);

					// A single clue that could reach the square from two directions still leaves a
					// choice, so only a one-direction reach qualifies.
					if (reachDirs == 1)
					{
						DirectionAndSquares das =
							myClue.whichLineCanReachSquare(c, r, this);

						Hint hint = new HintSingleSquareOnlyOneReachable(
							new ColRow(c, r),
							myClue,
							das);
						if (justReturnFirst)
							return hint;

						hints.Add(hint);
					}
				}
			}

			// Merging runs only when all hints have been gathered; the early return above gives an
			// unmerged hint. Squares forced onto the same clue line are joined into one longer
			// hint.
			hints = mergeHintsKeepingLonger(hints);

			if (hints.Count == 1)
				return hints[0];

			if (hints.Count > 1)
				return new HintMultipleSquaresOnlyOneReachable(hints);

			return null;
		}

		public static int randomNumber(int maxNInc)
		{
			// Inclusive range from 0 to maxNInc. randomNumber(1) returns 0 or 1, and
			// randomNumber(4) returns one of five values.
			return randomNumber(0, maxNInc);
		}

		public static int randomNumber(int minNInc, int maxNInc)
		{
			// Random.Next leaves out its upper bound, hence the +1. When maxNInc is one below
			// minNInc the call becomes Next(min, min), which returns min. A wider inverted range
			// throws ArgumentOutOfRangeException.
			return random.Next(minNInc, maxNInc + 1);
		}

		public static bool randomBoolean()
		{
			// Gives true and false with equal chance.
			int n = random.Next(2);
			if (n == 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Adds or extends at most one clue shape per call, trying strategies from the most
		/// constrained to the most general: a blocked single square, isolated 2x1 and 1x2 pairs,
		/// 2x2, 3x2 and 2x3 blocks, a snuggle fit, and finally a large clue. Each strategy returns
		/// a description when it changes the board, or null to pass control on. createLargeClue
		/// always returns a description, so every call ends with a change.
		/// </summary>
		public void createClue()
		{
            createClueCount++;

			lastClueCreationMethod = extendClueToBlockedSingleOrCreateZeroClue();
			if (lastClueCreationMethod == null)
				lastClueCreationMethod = create2x1Clue();
			if (lastClueCreationMethod == null)
                lastClueCreationMethod = create1x2Clue();
			if (lastClueCreationMethod == null)
                lastClueCreationMethod = create2x2Clues();
			if (lastClueCreationMethod == null)
                lastClueCreationMethod = create3x2Clues();
            if (lastClueCreationMethod == null)
                lastClueCreationMethod = create2x3Clues();
            if (lastClueCreationMethod == null)
                lastClueCreationMethod = createSnuggleClue();
			if (lastClueCreationMethod == null)
                lastClueCreationMethod = createLargeClue();

			// Runs after every strategy. The first edge clue that matches one of its patterns may
			// therefore be shifted even if it is not the clue just made. Its text is appended only
			// when something actually moved.
			string debugInfo = adjustToPreventBlocking();

			if (debugInfo != null)
				lastClueCreationMethod = lastClueCreationMethod + debugInfo;
		}

		public int numberOfZeroClues()
		{
			int c = 0;

			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];

				if (nc.Number == 0)
					c++;
			}

			return c;
		}

//		---------------------------------------------------------
//		Multiplayer Specifics
//		---------------------------------------------------------

		public bool isSelectableClueAtPos(ColRow cr, 
													Player thisPlayer,
													Player[] players)
		{
			// True when selectClueAtPos finds a clue at the square. When both player arguments are
			// given, clues held by players other than thisPlayer are skipped.
			return selectClueAtPos(cr, thisPlayer, players) != null;
		}

		/// <summary>
		/// Every non-null player counts, including the one asking, so a player's own square is
		/// reported as occupied. The callers in this class test neighbouring squares, not the
		/// player's own.
		/// </summary>
		public bool isSquareRealAndFreeOfPlayers(int c, int r, Player[] players)
		{
			if (!isSquareReal(c, r))
				return false;

			for (int i = 0; i < players.Length; i++)
			{
				Player player = players[i];
				if (player == null)
					continue;

				if (player.Cursor.Equals(c, r))
					return false;
			}
			return true;
		}

//		---------------------------------------------------------
//		Input Handling
//		---------------------------------------------------------

		public void retractAllClues()
		{
			// Retracts every clue's lines, leaving only the number squares, and clears the
			// single-player selection.
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];
				nc.retractAllLines(this);
			}
			selectedNumberClue = null;
		}

		/// <summary>
		/// Every clue recalculates its possible reach from the given square. removeClue calls this
		/// after its squares have been freed.
		/// </summary>
		public void extendAllNumberCluePossibles(ColRow cr)
		{
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];

				nc.extendPossibles(cr, this);
			}
		}
		
		/// <summary>
		/// The reverse of extendAllNumberCluePossibles: every clue retracts its possibles at the
		/// given square.
		/// </summary>
		public void retractAllNumberCluePossibles(ColRow cr)
		{
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];

				nc.retractPossibles(cr);
			}
		}

//		---------------------------------------------------------
//		Puzzle Layout Queries (as called by NumberClue)
//		---------------------------------------------------------

		public ColRow nextSquareUpFrom(ColRow cr)
		{
			return nextSquareUpFrom(cr.Col, cr.Row);
		}

		/// <summary>
		/// A horizontal teleport on a square marks a crossing between that square and the square
		/// below it. Moving up lands on the square above, but if that square is a horizontal
		/// teleport the move ends at its partner instead. For example, with a pair at (2,3) and
		/// (5,1), moving up from (5,2) checks (5,1), finds the pair and arrives at (2,3).
		/// </summary>
		public ColRow nextSquareUpFrom(int c, int r)
		{
			if (r == 0)
				return null;

			r = r - 1;
            TeleportPair tp = findTeleportPair(c, r, TeleportOrientation.HORIZONTAL);
			if (tp != null)
			{	
				return tp.otherTeleport(c, r).Position;
			}
			return new ColRow(c, r);
		}

		public ColRow nextSquareDownFrom(ColRow cr)
		{
			return nextSquareDownFrom(cr.Col, cr.Row);
		}

		public ColRow nextSquareDownFrom(int c, int r)
		{
			if (r == rows - 1)
				return null;

            // Moving down checks the current square, not the next one. From a horizontal teleport
            // the move lands one row below its partner, so from (2,3) paired with (5,1) it reaches
            // (5,2), the exact reverse of the upward move. generateTeleportPair keeps teleports
            // off the last row, so the partner's row plus one stays on the grid.
            TeleportPair tp = findTeleportPair(c, r, TeleportOrientation.HORIZONTAL);
			if (tp != null)
			{	
				ColRow cr = tp.otherTeleport(c, r).Position;
				return new ColRow(cr.Col, cr.Row + 1);
			}
			return new ColRow(c, r + 1);
		}

		public ColRow nextSquareLeftFrom(ColRow cr)
		{
			return nextSquareLeftFrom(cr.Col, cr.Row);
		}

		/// <summary>
		/// Left and right mirror up and down, using vertical teleports. Moving left looks at the
		/// square to the left and jumps to its partner if it has one. Moving right from a vertical
		/// teleport lands one column to the right of its partner.
		/// </summary>
		public ColRow nextSquareLeftFrom(int c, int r)
		{
			if (c == 0)
				return null;

			c = c - 1;
			TeleportPair tp = findTeleportPair(c, r, TeleportOrientation.VERTICAL);
			if (tp != null)
			{	
				return tp.otherTeleport(c, r).Position;
			}
			return new ColRow(c, r);
		}

		public ColRow nextSquareRightFrom(ColRow cr)
		{
			return nextSquareRightFrom(cr.Col, cr.Row);
		}

		public ColRow nextSquareRightFrom(int c, int r)
		{
            if (c == cols - 1)
                return null;

			// Vertical teleports are kept out of the last column, so cr.Col + 1 stays on the grid.
			TeleportPair tp = findTeleportPair(c, r, TeleportOrientation.VERTICAL);
			if (tp != null)
			{
                ColRow cr = tp.otherTeleport(c, r).Position;
				return new ColRow(cr.Col + 1, cr.Row);
			}
			return new ColRow(c + 1, r);
		}

//		---------------------------------------------------------
//		Action
//		---------------------------------------------------------

		public bool buttonSelectClue()
		{
			// No players are passed, so any clue at the cursor can be selected. When several
			// match, the first in list order wins.
			NumberClueAndDirection ncAndD = 
				selectClueAtPos(cursor, null, null);
			

			if (ncAndD == null)
			{
				selectedNumberClue = null;
			}
			else
			{
				selectedNumberClue = ncAndD.NC;
			}

			// On failure the selection stays null and the refusal sound plays. Returning true lets
			// update go straight on to a move.
			if (selectedNumberClue == null)
			{
				SoundManager.playNotAllowedSound();
				return false;
			}

			SoundManager.playSelectSound();
			return true;
		}

		public void buttonMoveSelectedUp()
		{
			// Expects a clue to be selected; update calls these only after selection has
			// succeeded. On a successful move the cursor jumps to the square the clue returns, so
			// it follows the moving line end.
			ColRow cr = selectedNumberClue.moveUp(this, null);
			if (cr != null)
			{
				cursor.Col = cr.Col;
				cursor.Row = cr.Row;
				selectedNumberClue.sparkle(puzzleSizeIndex, game);
				SoundManager.playCursorMoveSound();
			}
			else
			{
				SoundManager.playNotAllowedSound();
			}
		}

		public void buttonMoveSelectedDown()
		{
			// Same as the upward move, using the clue's moveDown.
			ColRow cr = selectedNumberClue.moveDown(this, null);
			if (cr != null)
			{
				cursor.Col = cr.Col;
				cursor.Row = cr.Row;
				selectedNumberClue.sparkle(puzzleSizeIndex, game);
				SoundManager.playCursorMoveSound();
			}
			else
			{
				SoundManager.playNotAllowedSound();
			}
		}

		public void buttonMoveSelectedLeft()
		{
			// Same as the upward move, using the clue's moveLeft.
			ColRow cr = selectedNumberClue.moveLeft(this, null);
			if (cr != null)
			{
				cursor.Col = cr.Col;
				cursor.Row = cr.Row;
				selectedNumberClue.sparkle(puzzleSizeIndex, game);
				SoundManager.playCursorMoveSound();
			}
			else
			{
				SoundManager.playNotAllowedSound();
			}
		}

		public void buttonMoveSelectedRight()
		{
			// Same as the upward move, using the clue's moveRight.
			ColRow cr = selectedNumberClue.moveRight(this, null);
			if (cr != null)
			{
				cursor.Col = cr.Col;
				cursor.Row = cr.Row;
				selectedNumberClue.sparkle(puzzleSizeIndex, game);
				SoundManager.playCursorMoveSound();
			}
			else
			{
				SoundManager.playNotAllowedSound();
			}
		}

		/// <summary>
		/// Handles single-player input for one frame. With no selection, the right stick selects
		/// the clue under the cursor and moves it in the same step, directional input moves the
		/// cursor, and A selects. With a selection, the clue is dragged while A or a right-stick
		/// direction stays held, and releasing all of them drops the selection.
		/// </summary>
		public void update(GameTime gameTime, InputStates iss)
		{
//		---------------------------------------									
//			if Not in Clue Selection Mode,
//			Move cursor
//
//		---------------------------------------									
			if (!IsClueSelected)
			{
				// Right-stick directions are tested before the other inputs, so a stick flick wins
				// over cursor movement in the same frame.
				if (iss.wasRightThumbstickMovement(Buttons.RightThumbstickUp, 
					gameTime))
				{
					// try and select next Clue
					if (buttonSelectClue())
					{
						buttonMoveSelectedUp();
					}
				}
				else if (iss.wasRightThumbstickMovement(
					Buttons.RightThumbstickDown, gameTime))
				{
					// try and select next Clue
					if (buttonSelectClue())
					{
						buttonMoveSelectedDown();
					}
				}
				else if (iss.wasRightThumbstickMovement(
					Buttons.RightThumbstickLeft, gameTime))
				{
					// try and select next Clue
					if (buttonSelectClue())
					{
						buttonMoveSelectedLeft();
					}
				}
				else if (iss.wasRightThumbstickMovement(
					Buttons.RightThumbstickRight, gameTime))
				{
					// try and select next Clue
					if (buttonSelectClue())
					{
						buttonMoveSelectedRight();
					}
				}
				else
				{
					if (iss.wasUpKDL(gameTime))
					{
						// At an edge the move is refused and update returns at once, skipping the
						// remaining checks for this frame.
						if (cursor.Row == 0)
						{
							SoundManager.playNotAllowedSound();
							return;
						}
							
						cursor.Row--;
						SoundManager.playCursorMoveSound();
							
					}
					else if (iss.wasDownKDL(gameTime))
					{
						if (cursor.Row == rows - 1)
						{
							SoundManager.playNotAllowedSound();
							return;
						}
                    
						cursor.Row++;
						SoundManager.playCursorMoveSound();
					}
					else if (iss.wasLeftKDL(gameTime))
					{
						if (cursor.Col == 0)
						{
							SoundManager.playNotAllowedSound();
							return;
						}
                    
						cursor.Col--;
						SoundManager.playCursorMoveSound();
					}
					else if (iss.wasRightKDL(gameTime))
					{
						if (cursor.Col == cols - 1)
						{
							SoundManager.playNotAllowedSound();
							return;
						}
                    
						cursor.Col++;
						SoundManager.playCursorMoveSound();
					}
					else if (iss.wasA())
					{
						// try and select a Clue
						buttonSelectClue();
					}
				}
			}
//		---------------------------------------									
//			else
//			Clue Is Selected 
//
//		---------------------------------------									
			else
			{
				// NOTE:4 - Buttons can be pressed to move selected clue around
				if (iss.wasRightThumbstickMovement(Buttons.RightThumbstickUp, 
					gameTime))
				{
					// A stick movement moves the held clue one step in that direction, whether or
					// not A is held.
					buttonMoveSelectedUp();
				}
				else if (iss.wasRightThumbstickMovement(
					Buttons.RightThumbstickDown, gameTime))
				{
					buttonMoveSelectedDown();
				}
				else if (iss.wasRightThumbstickMovement(
					Buttons.RightThumbstickLeft, gameTime))
				{
					buttonMoveSelectedLeft();
				}
				else if (iss.wasRightThumbstickMovement(
					Buttons.RightThumbstickRight, gameTime))
				{
					buttonMoveSelectedRight();
				}
				else
				{
	//			NOTE:5 - Until button pressed again, clue moves with cursor
	//					 (if cursor has valid position to move preferred clue)
					if (!iss.isADown() &&
						!iss.isButtonDown(Buttons.RightThumbstickUp) &&
						!iss.isButtonDown(Buttons.RightThumbstickDown) &&
						!iss.isButtonDown(Buttons.RightThumbstickLeft) &&
						!iss.isButtonDown(Buttons.RightThumbstickRight))
					{
						// Neither A nor any stick direction is held any more, so the drag ends.
						// The directional branches below run only while one of them is still down.
						selectedNumberClue = null;
						SoundManager.playHideShowSound();
					}
					else if (iss.wasUpKDL(gameTime))
					{
						// Directional input during a hold drags the clue, not the cursor.
						buttonMoveSelectedUp();
					}
                    else if (iss.wasDownKDL(gameTime))
					{
						buttonMoveSelectedDown();
					}
					else if (iss.wasLeftKDL(gameTime))
					{
						buttonMoveSelectedLeft();
					}		
					else if (iss.wasRightKDL(gameTime))
					{
						buttonMoveSelectedRight();
					}
				}
			}
		}



//		---------------------------------------------------------
//		Multi-Player Update
//		---------------------------------------------------------
		public void updateMulti(GameTime gameTime, InputStates iss, Player[] players)
		{
			// Null entries are empty seats. The other players are updated in array order, so a
			// move made by an earlier player this frame is already visible to later ones.
			for (int i = 0; i < players.Length; i++)
			{
				Player player = players[i];
				if (player == null)
					continue;
				else
					if (player.IsAI)
						updateMultiAI(gameTime, player, players);
					else
						updateMultiPlayer(gameTime, iss, player, players);
			}
		}

		public void updateMultiPlayer(GameTime gameTime, InputStates iss, Player p, Player[] players)
		{
			// The countdown drops by the frame's elapsed milliseconds. The move methods reset it
			// to HUMAN_HOLD_LENGTH_MS, and the hold check at the end of this method charges energy
			// once it falls below 0.
			p.TimeToNextMoveMS = p.TimeToNextMoveMS - gameTime.ElapsedGameTime.TotalMilliseconds;

			//		---------------------------------------									
			//			if Not in Clue Selection Mode,
			//			Move cursor
			//
			//		---------------------------------------									
			if (!p.IsClueSelected)
			{
				// As in single-player play, a stick flick selects the clue under this player's
				// cursor and moves it at once, but clues held by other players cannot be picked.
				if (iss.wasRightThumbstickMovement(Buttons.RightThumbstickUp, gameTime, p.PadIndex))
				{
					// try and select next Clue
					if (buttonSelectClue(p, players))
					{
						buttonMoveSelectedUp(p, players);
					}
				}
				else if (iss.wasRightThumbstickMovement(Buttons.RightThumbstickDown, gameTime, p.PadIndex))
				{
					// try and select next Clue
					if (buttonSelectClue(p, players))
					{
						buttonMoveSelectedDown(p, players);
					}
				}
				else if (iss.wasRightThumbstickMovement(Buttons.RightThumbstickLeft, gameTime, p.PadIndex))
				{
					// try and select next Clue
					if (buttonSelectClue(p, players))
					{
						buttonMoveSelectedLeft(p, players);
					}
				}
				else if (iss.wasRightThumbstickMovement(Buttons.RightThumbstickRight, gameTime, p.PadIndex))
				{
					// try and select next Clue
					if (buttonSelectClue(p, players))
					{
						buttonMoveSelectedRight(p, players);
					}
				}
				else
				{
					if (iss.wasUpKDL(gameTime, p.PadIndex))
					{
						// Besides the grid edge, a square with another player's cursor on it
						// blocks the move, which keeps human cursors from moving onto each other.
						if (p.Cursor.Row == 0 ||
							isSquareTakenByOtherPlayer(p.Cursor.Col, p.Cursor.Row - 1, p, players))
						{
							SoundManager.playNotAllowedSound();
							return;
						}

						p.Cursor.Row--;
						SoundManager.playCursorMoveSound();

					}
					else if (iss.wasDownKDL(gameTime, p.PadIndex))
					{
						if (p.Cursor.Row == rows - 1 ||
							isSquareTakenByOtherPlayer(p.Cursor.Col, p.Cursor.Row + 1, p, players))
						{
							SoundManager.playNotAllowedSound();
							return;
						}

						p.Cursor.Row++;
						SoundManager.playCursorMoveSound();
					}
					else if (iss.wasLeftKDL(gameTime, p.PadIndex))
					{
						if (p.Cursor.Col == 0 ||
							isSquareTakenByOtherPlayer(p.Cursor.Col - 1, p.Cursor.Row, p, players))
						{
							SoundManager.playNotAllowedSound();
							return;
						}

						p.Cursor.Col--;
						SoundManager.playCursorMoveSound();
					}
					else if (iss.wasRightKDL(gameTime, p.PadIndex))
					{
						if (p.Cursor.Col == cols - 1 ||
							isSquareTakenByOtherPlayer(p.Cursor.Col + 1, p.Cursor.Row, p, players))
						{
							SoundManager.playNotAllowedSound();
							return;
						}

						p.Cursor.Col++;
						SoundManager.playCursorMoveSound();
					}
					else if (iss.wasA(p.PadIndex))
					{
						// try and select a Clue
						buttonSelectClue(p, players);
					}
				}
			}
			//		---------------------------------------									
			//			else
			//			Clue Is Selected 
			//
			//		---------------------------------------									
			else
			{
				// Stick input and directional input both move the held clue. Each move method
				// applies the line rules and the energy effects.
				if (iss.wasRightThumbstickMovement(Buttons.RightThumbstickUp, gameTime, p.PadIndex))
				{
					buttonMoveSelectedUp(p, players);
				}
				else if (iss.wasRightThumbstickMovement(Buttons.RightThumbstickDown, gameTime, p.PadIndex))
				{
					buttonMoveSelectedDown(p, players);
				}
				else if (iss.wasRightThumbstickMovement(Buttons.RightThumbstickLeft, gameTime, p.PadIndex))
				{
					buttonMoveSelectedLeft(p, players);
				}
				else if (iss.wasRightThumbstickMovement(Buttons.RightThumbstickRight, gameTime, p.PadIndex))
				{
					buttonMoveSelectedRight(p, players);
				}
				else
				{
					//			NOTE:5 - Until button pressed again, clue moves with cursor
					//					 (if cursor has valid position to move preferred clue)
					if (!iss.isADown(p.PadIndex) &&
						!iss.isButtonDown(Buttons.RightThumbstickUp, p.PadIndex) &&
						!iss.isButtonDown(Buttons.RightThumbstickDown, p.PadIndex) &&
						!iss.isButtonDown(Buttons.RightThumbstickLeft, p.PadIndex) &&
						!iss.isButtonDown(Buttons.RightThumbstickRight, p.PadIndex))
					{
						// Releasing clears the selection and LastSelectedMove, so the next push
						// against a full line costs energy again.
						p.SelectedNumberClue = null;
						p.LastSelectedMove = NumberClueSelection.NothingSelected;
						SoundManager.playHideShowSound();
					}
					else if (iss.wasUpKDL(gameTime, p.PadIndex))
					{
						buttonMoveSelectedUp(p, players);
					}
					else if (iss.wasDownKDL(gameTime, p.PadIndex))
					{
						buttonMoveSelectedDown(p, players);
					}
					else if (iss.wasLeftKDL(gameTime, p.PadIndex))
					{
						buttonMoveSelectedLeft(p, players);
					}
					else if (iss.wasRightKDL(gameTime, p.PadIndex))
					{
						buttonMoveSelectedRight(p, players);
					}
				}

				// Charged only while a clue is still held after this frame's input. Each time the
				// countdown passes 0 the player loses ENERGY_HOLDON and the countdown restarts.
				if (p.SelectedNumberClue != null && p.TimeToNextMoveMS < 0)
				{
					decrementEnergy(ENERGY_HOLDON, p, players);
					p.TimeToNextMoveMS = Player.HUMAN_HOLD_LENGTH_MS;
				}
			}
		}

		/// <summary>
		/// Runs one AI player's turn. It acts only when its countdown drops below 0 and then resets
		/// it, so resetAIMoveTimer sets its pace. While holding a clue it extends one line toward
		/// the solution or gives up. Otherwise it walks toward a chosen line end, selects the clue
		/// there, or picks a new target.
		/// </summary>
		public void updateMultiAI(GameTime gameTime, Player playerAI, Player[] players)
		{
			playerAI.TimeToNextMoveMS = playerAI.TimeToNextMoveMS - gameTime.ElapsedGameTime.TotalMilliseconds;

			bool shouldGiveUp;

			if (playerAI.TimeToNextMoveMS < 0)
			{
				//need to do something
				if (playerAI.IsClueSelected)
				{
					shouldGiveUp = false;

					if (playerAI.HasMovedSelectedClue)
					{
						//We should randomly decide to give up if we have moved a clue
						int giveUp = randomNumber(4);
						// randomNumber(4) is 0 one time in five. Giving up also needs more than
						// five unfinished lines on the board, so close to the end the AI keeps its
						// clue.
						if (giveUp == 0 && unfinishedClueLineCount() > 5)
							shouldGiveUp = true;
					}

					if (!shouldGiveUp)
					{
						//Selected Clue
						//	If not move it towards DestinationPos
						//	If move not possible because already there 
						//		either -
						//		Give up with Selected Clue
						//		Or find another Clue that is closer to the DestinationPos
						//		and move that
						//		Or choose a random move and stick to it some of the time 
						//		until it is achievable (may never be)

						NumberClue nc = playerAI.SelectedNumberClue;

						// DestinationDirection is the clue part the AI grabbed, as found by
						// selectClueAtPos, or the direction fixed after its first move. It decides
						// which line gets extended.
						NumberClueSelection directionFromLastMove = playerAI.DestinationDirection;
						ColRow cr = null;
						bool atLineEnd = false;

						if (directionFromLastMove == NumberClueSelection.NothingSelected)
						{
							shouldGiveUp = true;
						}
						else if (directionFromLastMove == NumberClueSelection.UpLine)
						{
							// A line already at its solution length is not extended. cr stays null
							// and atLineEnd stays false, which leads to giving up below.
							if (nc.UpLength < nc.UpSolutionLength)
							{
								//move up
								cr = nc.moveUp(NumberClueSelection.UpLine, this, players);
								// A refused move on an unfinished line counts as blocked for now.
								// The AI keeps the clue and tries the same direction on its next
								// turn.
								if (cr == null)
									atLineEnd = true;
							}
						}
						else if (directionFromLastMove == NumberClueSelection.DownLine)
						{
							if (nc.DownLength < nc.DownSolutionLength)
							{
								//move down
								cr = nc.moveDown(NumberClueSelection.DownLine, this, players);
								if (cr == null)
									atLineEnd = true;
							}
						}
						else if (directionFromLastMove == NumberClueSelection.LeftLine)
						{
							if (nc.LeftLength < nc.LeftSolutionLength)
							{
								//move left
								cr = nc.moveLeft(NumberClueSelection.LeftLine, this, players);
								if (cr == null)
									atLineEnd = true;
							}
						}
						else if (directionFromLastMove == NumberClueSelection.RightLine)
						{
							if (nc.RightLength < nc.RightSolutionLength)
							{
								//move right
								cr = nc.moveRight(NumberClueSelection.RightLine, this, players);
								if (cr == null)
									atLineEnd = true;
							}
						}
						else
						{
							//move a random direction away from home
							//at least on first run
							NumberClueSelection[] dirs = getAllDirectionsRandom();
							// Any other grabbed part, such as the number box, has no set
							// direction. The four directions are tried in random order, the moves
							// pass NumberBox as the grabbed part, and the first direction that
							// moves becomes DestinationDirection for later turns.
							foreach (NumberClueSelection dir in dirs)
							{
								if (dir == NumberClueSelection.UpLine)
								{
									if (nc.UpLength < nc.UpSolutionLength)
									{
										//move up
										cr = nc.moveUp(NumberClueSelection.NumberBox, this, players);
										if (cr == null)
											atLineEnd = true;
									}
								}
								else if (dir == NumberClueSelection.DownLine)
								{
									if (nc.DownLength < nc.DownSolutionLength)
									{
										//move down
										cr = nc.moveDown(NumberClueSelection.NumberBox, this, players);
										if (cr == null)
											atLineEnd = true;
									}
								}
								else if (dir == NumberClueSelection.LeftLine)
								{
									if (nc.LeftLength < nc.LeftSolutionLength)
									{
										//move left
										cr = nc.moveLeft(NumberClueSelection.NumberBox, this, players);
										if (cr == null)
											atLineEnd = true;
									}
								}
								else if (dir == NumberClueSelection.RightLine)
								{
									if (nc.RightLength < nc.RightSolutionLength)
									{
										//move right
										cr = nc.moveRight(NumberClueSelection.NumberBox, this, players);
										if (cr == null)
											atLineEnd = true;
									}
								}

								// Stops at the first direction that actually moved. A null result
								// from an earlier direction may already have set atLineEnd before
								// a later direction succeeds.
								if (cr != null)
								{
									playerAI.DestinationDirection = dir;
									break;
								}
							}
						}

						// No move and no blocked line mean there is nothing left to do with this
						// clue.
						if (cr == null)
						{
							if (!atLineEnd)
							{
								//No available moves
								shouldGiveUp = true;
							}
						}
						else
						{
							//Move Cursor
							playerAI.Cursor.Col = cr.Col;
							playerAI.Cursor.Row = cr.Row;

							//Set up next Destination
							playerAI.DestinationPos.Col = cr.Col;
							playerAI.DestinationPos.Row = cr.Row;

							//Prevent insanity on selecting clues
							playerAI.HasMovedSelectedClue = true;

							//Gain Energy
							incrementEnergy(playerAI, players);
							playerAI.SelectedNumberClue.sparkle(puzzleSizeIndex, game);
						}
					}
					// Giving up clears both the selection and the destination, so the next turn
					// starts by choosing a new clue.
					if (shouldGiveUp)
					{
						playerAI.SelectedNumberClue = null;
						playerAI.DestinationPos = null;
						SoundManager.playHideShowSound();
					}
				}
				else
				{
					//Should I try and select a clue now?
					//If there is a Destination

					ColRow clueDestPos = playerAI.DestinationPos;

					// A destination is kept only while a selectable clue part still lies on it.
					// Otherwise it is dropped and a new target is chosen in this same turn.
					if (clueDestPos != null)
					{
						NumberClueAndDirection ncad =
							selectClueAtPos(clueDestPos, playerAI, players);

						NumberClue nc = null;

						if (ncad != null)
							nc = ncad.NC;

						if (nc != null)
						{
							// Selecting takes the exact part found under the cursor as
							// DestinationDirection. Clearing HasMovedSelectedClue keeps the random
							// give-up from firing until the AI has moved this clue once.
							if (playerAI.Cursor.Equals(clueDestPos))
							{
								//try and select a clue
								playerAI.SelectedNumberClue = nc;
								playerAI.DestinationDirection = ncad.NCS;
								playerAI.HasMovedSelectedClue = false;
								SoundManager.playSelectSound();
							}
							else
							{
								//move towards the Destination
								ColRow cr = nextFreeSquareFromAtoB(playerAI.Cursor, clueDestPos, players);
								if (cr == null)
								{
									playerAI.DestinationPos = null;
									clueDestPos = null;
								}
								else
								{
									//Move Cursor
									playerAI.Cursor.Col = cr.Col;
									playerAI.Cursor.Row = cr.Row;
									SoundManager.playCursorMoveSound();
								}
							}
						}
						else
						{
							playerAI.DestinationPos = null;
							clueDestPos = null;
						}
					}

					// Also reached in the same turn when the checks above have just cleared the
					// destination.
					if (clueDestPos == null)
					{
						//Work out what to do
						//	Select closest, less Selected clue
						NumberClue nc = findSelectableClue(playerAI, players);

						// With no clue to aim for, the AI steps to the first free neighbour in the
						// order up, left, down, right, or stays where it is if all four are
						// blocked.
						if (nc == null)
						{
							//move toward any clear space (wander - know no destination
							//									yet but-
							//									be in correct position in arena 
							//									for selecting a clue)

							int newC = -1;
							int newR = -1;
							if (isSquareRealAndFreeOfPlayers(playerAI.Cursor.Col,
								playerAI.Cursor.Row - 1, players))
							{
								newC = playerAI.Cursor.Col;
								newR = playerAI.Cursor.Row - 1;
							}
							else if (isSquareRealAndFreeOfPlayers(playerAI.Cursor.Col - 1,
								playerAI.Cursor.Row, players))
							{
								newC = playerAI.Cursor.Col - 1;
								newR = playerAI.Cursor.Row;
							}
							else if (isSquareRealAndFreeOfPlayers(playerAI.Cursor.Col,
								playerAI.Cursor.Row + 1, players))
							{
								newC = playerAI.Cursor.Col;
								newR = playerAI.Cursor.Row + 1;
							}
							else if (isSquareRealAndFreeOfPlayers(playerAI.Cursor.Col + 1,
								playerAI.Cursor.Row, players))
							{
								newC = playerAI.Cursor.Col + 1;
								newR = playerAI.Cursor.Row;
							}

							if (newC != -1)
							{
								//Move Cursor
								playerAI.Cursor.Col = newC;
								playerAI.Cursor.Row = newR;
								SoundManager.playCursorMoveSound();
							}

						}
						else
						{
							//Long New Destination
							//Sort Out Destinations
							NumberClueSelection[] dirs = getAllDirectionsRandom();
							// The first random direction whose line is still short supplies the
							// target, the end of that line. It is copied so that later in-place
							// updates of DestinationPos leave the clue's ColRow alone. If every
							// line is already full, no target is set.
							foreach (NumberClueSelection dir in dirs)
							{
								if (dir == NumberClueSelection.UpLine)
								{
									if (nc.UpLength < nc.UpSolutionLength)
									{
										//move up
										ColRow cr = nc.upLineEnd();
										playerAI.DestinationPos = new ColRow(cr.Col, cr.Row);
										break;
									}
								}
								else if (dir == NumberClueSelection.DownLine)
								{
									if (nc.DownLength < nc.DownSolutionLength)
									{
										//move down
										ColRow cr = nc.downLineEnd();
										playerAI.DestinationPos = new ColRow(cr.Col, cr.Row);
										break;
									}
								}
								else if (dir == NumberClueSelection.LeftLine)
								{
									if (nc.LeftLength < nc.LeftSolutionLength)
									{
										//move left
										ColRow cr = nc.leftLineEnd();
										playerAI.DestinationPos = new ColRow(cr.Col, cr.Row);
										break;
									}
								}
								else if (dir == NumberClueSelection.RightLine)
								{
									if (nc.RightLength < nc.RightSolutionLength)
									{
										//move right
										ColRow cr = nc.rightLineEnd();
										playerAI.DestinationPos = new ColRow(cr.Col, cr.Row);
										break;
									}
								}
							}
						}
					}
				}

				// Resets after every acting turn, whether or not anything changed.
				playerAI.resetAIMoveTimer();

			}
		}

//		---------------------------------------------------------
//		Graphics
//		---------------------------------------------------------
		
		public void draw(SpriteBatch spriteBatch, GameTime gameTime, 
			Texture2D clueGraphic, int offset, bool drawTheCursor)
		{
			// Clues are drawn first, then teleports, then the cursor on top.
			drawClues(spriteBatch, clueGraphic, offset);
			// Only the single cursor is passed here; the player array is null in single-player
			// drawing.
			drawTeleports(spriteBatch, clueGraphic, cursor, null, offset);

			if (drawTheCursor)
				drawPlayerCursor(spriteBatch, gameTime, offset,
					cursor,
					t2dCursors,
					selectedNumberClue,
					Color.White,
					null,
					null);
		}

		public void drawClues(SpriteBatch spriteBatch, Texture2D clueGraphic,
													   int offset)
		{
			// The selected clue takes the colour of game.Player's energy gauge when a player
			// object exists, and white otherwise.
			Player player = game.Player;

			Color gaugeColour = Color.White;
			if (player != null)
				gaugeColour = player.EnergyGauge.EnergyColour;

			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];
				nc.draw(spriteBatch, offset, 
					nc == selectedNumberClue, 
					gaugeColour,
					clueGraphic, 
					game);
			}
		}

		public void drawTeleports(SpriteBatch spriteBatch, 
			Texture2D clueGraphic, 
			ColRow singleCursor,
			Player[] players,
			int offset)
		{
			// Each pair draws itself. Either the single cursor or the player array is passed
			// through, and the other is null.
			for (int i = 0; i < teleportPairs.Count; i++)
			{
				TeleportPair tp = teleportPairs[i];
				
				tp.draw(spriteBatch, 
					clueGraphic, 
					singleCursor, 
					players, 
					offset,
					game);
			}
		}







//		=========================================================
//		Multiplayer Methods
//		=========================================================


		public void drawMulti(SpriteBatch spriteBatch, 
							  GameTime gameTime,
							  Texture2D clueGraphic, 
							  int offset, 
							  bool drawTheCursor,
							  Player[] players)
		{
			drawCluesMulti(spriteBatch, clueGraphic, offset, players);
			drawTeleports(spriteBatch, clueGraphic, null, players, offset);

			if (drawTheCursor)
			{
				// Cursors are drawn in array order, so a later player's cursor is drawn over an
				// earlier one on the same square.
				for (int i = 0; i < players.Length; i++)
				{
					Player player = players[i];
					if (player == null)
						continue;

					drawPlayerCursor(spriteBatch, 
						gameTime, 
						offset,
						player.Cursor,
						player.T2DCursors,
						player.SelectedNumberClue,
						player.EnergyGauge.EnergyColour,
						player,
						players);
				}
			}
		}

		public void drawCluesMulti(SpriteBatch spriteBatch, Texture2D clueGraphic,
													   int offset,
													   Player[] players)
		{
			// A clue held by several players takes the colour of the first of them in array order.
			// An unheld clue is drawn with isBeingSelected false, so the Gold default passed with
			// it is not shown as a selection.
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];
				bool isBeingSelected = false;
				Color isSelectedColour = Color.Gold;

				for (int j = 0; j < players.Length; j++)
				{
					Player player = players[j];
					if (player == null)
						continue;

					if (player.SelectedNumberClue == nc)
					{
						isBeingSelected = true;
						isSelectedColour = player.EnergyGauge.EnergyColour;
						break;
					}
				}

				nc.draw(spriteBatch, offset, 
					isBeingSelected,
					isSelectedColour,
					clueGraphic, 
					game);
			}
		}

		/// <summary>
		/// Draws one cursor with animated arrows showing which ways the clue it holds, or the clue
		/// under it, can still move. thisPlayer and players are null in single-player drawing, so
		/// the selection tests then ignore other players.
		/// </summary>
		public void drawPlayerCursor(SpriteBatch spriteBatch, GameTime gameTime,
			int offset,
			ColRow cr,
			Texture2D[] cursors,
			NumberClue selectedNC,
			Color playerColour,
			Player thisPlayer,
			Player[] players)
		{
			Texture2D cursorToUse = cursors[0];

			int BOX_SIZE = game.BoxSize;

			int XX;
			int YY;
			// Centre of the square in screen pixels. For example, with BoxSize 64, column 2 and
			// offset 0 this gives SAFE_X + 128 + 32 = SAFE_X + 160.
			XX = LaserLogicGame.SAFE_X + (cr.Col * BOX_SIZE) +
				  BOX_SIZE / 2 + offset;
			YY = LaserLogicGame.SAFE_Y + (cr.Row * BOX_SIZE) + 
				 BOX_SIZE / 2;

			// Pixel offsets from the square's centre to the image's top-left corner, set for each
			// cursor image.
			int off = -20;
			int offY = -3;

			// The grab image is used while a clue is held, the point image when a selectable clue
			// is under the cursor, and the idle image otherwise.
			if (selectedNC != null)
			{
				cursorToUse = cursors[1];
				off = -15;
				offY = -21;
			}
			else if (isSelectableClueAtPos(cr, thisPlayer, players))
			{
				cursorToUse = cursors[2];
				off = -20;
				offY = -3;
			}

			// Arrows are drawn for the held clue, or failing that for the clue the cursor would
			// pick up.
			NumberClue nc = selectedNC;
			if (nc == null)
			{
				NumberClueAndDirection ncAndD = 
					selectClueAtPos(cr, thisPlayer, players);
				if (ncAndD != null)
					nc = ncAndD.NC;
			}

			if (nc != null)
			{
				int arrowImageSize = 32;
				int arrowDisplacement = 32;
				int animationSpeed = 25;

				// animationOffset runs from 0 to 47 and advances by one every 25 ms, so the cycle
				// repeats every 1200 ms and the arrows slide from 32 to 79 pixels out from the
				// centre.
				int animationOffset = (int)(gameTime.
					TotalGameTime.TotalMilliseconds / animationSpeed) % 
					(arrowDisplacement + 16);
				arrowDisplacement = arrowDisplacement + animationOffset;

				float tempOpacity = 1.0f;
				// With offsets below 48, the fade factor falls from 1.0 to 1 - 47/50 = 0.06, so
				// the arrows fade as they move outward. Multiplying a Color by a float scales all
				// four of its channels.
				if (animationOffset < 50)
				{
					tempOpacity = tempOpacity - ((float)animationOffset / 50.0f);
				}
				Color drawColour = playerColour * tempOpacity;

				// Each arrow is drawn only for a direction in which the clue can still move.
				if (nc.canMoveLeft(this))
				{
					
					spriteBatch.Draw(game.T2DArrowLeft,
					new Rectangle(XX - (arrowImageSize / 2) - arrowDisplacement,
								  YY - (arrowImageSize / 2),
								  arrowImageSize,
								  arrowImageSize),
					drawColour);
				}

				if (nc.canMoveRight(this))
				{
					spriteBatch.Draw(game.T2DArrowRight,
						new Rectangle(XX - (arrowImageSize / 2) + arrowDisplacement,
							YY - (arrowImageSize / 2),
							arrowImageSize,
							arrowImageSize),
						drawColour);
				}

				if (nc.canMoveUp(this))
				{
					spriteBatch.Draw(game.T2DArrowUp,
					new Rectangle(XX - (arrowImageSize / 2),
								  YY - (arrowImageSize / 2) - arrowDisplacement,
								  arrowImageSize,
								  arrowImageSize),
					drawColour);
				}

				if (nc.canMoveDown(this))
				{
					spriteBatch.Draw(game.T2DArrowDown,
					new Rectangle(XX - (arrowImageSize / 2),
								  YY - (arrowImageSize / 2) + arrowDisplacement,
								  arrowImageSize,
								  arrowImageSize),
					drawColour);
				}
			}

			// The cursor is drawn last so it sits over the arrows.
			spriteBatch.Draw(cursorToUse, 
				new Vector2(XX + off, YY + offY), 
				Color.White);
		}



//		---------------------------------------------------------
//		Hint Helpers
//		---------------------------------------------------------
		private Hint findSquaresThatCannotBeReached(bool justReturnFirst)
		{
			// An empty square that no clue can reach can never be filled, which is why this hint
			// has the highest priority.
			List<Hint> hints = new List<Hint>();

			for (int c = 0; c < cols; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					if (isSquareTakenByClue(c, r))
					{
						continue;
					}
					
					List<NumberClue> reachers = reachables(c, r);
					if (reachers.Count != 0)
					{
						continue;
					}

					Hint hint = new HintSingleSquareNotReachable(
						new ColRow(c, r));
					if (justReturnFirst)
						return hint;
					
					hints.Add(hint);
				}
			}

			if (hints.Count == 1)
				return hints[0];

			if (hints.Count > 1)
				return new HintMultipleSquaresNotReachable(hints);

			return null;
		}

//		---------------------------------------------------------
//		Multiplayer Helper Methods
//		---------------------------------------------------------

		private bool isSquareTakenByPlayer(int c, int r, Player[] players)
		{
			// A null array means no player can block. The asking player is counted too.
			if (players == null)
				return false;
			for (int i = 0; i < players.Length; i++)
			{
				Player player = players[i];
				if (player == null)
					continue;

				if (player.Cursor.Col == c && player.Cursor.Row == r)
					return true;
			}
			return false;
		}

		private bool isSquareTakenByOtherPlayer(int c, int r, Player thisPlayer, Player[] players)
		{
			if (players == null)
				return false;
			for (int i = 0; i < players.Length; i++)
			{
				Player player = players[i];
				if (player == null)
					continue;
				if (player == thisPlayer)
					continue;

				if (player.Cursor.Col == c && player.Cursor.Row == r)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Expects a non-null array; selectClueAtPos checks for null before calling it.
		/// </summary>
		private bool isClueSelectedByAnotherPlayer(NumberClue nc, Player thisPlayer, Player[] players)
		{
			for (int i = 0; i < players.Length; i++)
			{
				Player player = players[i];
				if (player == null)
					continue;
				if (player == thisPlayer)
					continue;

				if (player.SelectedNumberClue == nc)
					return true;
			}
			return false;
		}

		private NumberClue findSelectableClue(Player playerAI, Player[] players)
		{
			// Starts at a random clue and wraps around once, so every clue is checked and the
			// first match counting from that start wins. For example, with 5 clues and start 3 it
			// visits 3, 4, 0, 1, 2. With no clues the loop does not run and null is returned.
			int cindex = randomNumber(clues.Count - 1);
			for (int n = clues.Count; n > 0; n--)
			{
				NumberClue nc = clues[cindex];

				if (!isClueSelectedByAnotherPlayer(nc, playerAI, players))
				{
					// A clue qualifies only if NumberClue.isLengthAvailable reports room to grow.
					if (nc.isLengthAvailable())
						return nc;
				}

				cindex++;
				if (cindex >= clues.Count)
					cindex = 0;
			}

			return null;
		}

		/// <summary>
		/// Chooses one AI step from a toward b, trying direct steps first and a detour otherwise.
		/// Null means it gives up.
		/// </summary>
		private ColRow nextFreeSquareFromAtoB(ColRow a, ColRow b, Player[] players)
		{
			ColRow possibleA = null;
			ColRow possibleB = null;

			//Try and find a Direct direction
			if (b.Col < a.Col)
				if (isSquareRealAndFreeOfPlayers(a.Col - 1, a.Row, players))
					possibleA = new ColRow(a.Col - 1, a.Row);
			// possibleA is the free column step toward b and possibleB the free row step. Each
			// stays null when a and b are already aligned on that axis, or when the square is off
			// the grid or has a cursor on it.
			if (b.Col > a.Col)
				if (isSquareRealAndFreeOfPlayers(a.Col + 1, a.Row, players))
					possibleA = new ColRow(a.Col + 1, a.Row);

			if (b.Row < a.Row)
				if (isSquareRealAndFreeOfPlayers(a.Col, a.Row - 1, players))
					possibleB = new ColRow(a.Col, a.Row - 1);
			if (b.Row > a.Row)
				if (isSquareRealAndFreeOfPlayers(a.Col, a.Row + 1, players))
					possibleB = new ColRow(a.Col, a.Row + 1);

			ColRow possible1;
			ColRow possible2;

			// The coin flip decides whether the column step or the row step is preferred when both
			// exist, so diagonal approaches vary from turn to turn.
			if (randomBoolean())
			{
				possible1 = possibleA;
				possible2 = possibleB;
			}
			else
			{
				possible2 = possibleA;
				possible1 = possibleB;
			}

			if (possible1 != null)
				return possible1;

			if (possible2 != null)
				return possible2;

			//Couldn't find direct

			//Need an indirect direction then, or a single intermediary space
			if (a.Col == b.Col)
			{
				// The two squares are adjacent in the same column and the direct square is
				// blocked. Any sideways step would move away, so no step is offered.
				if (Math.Abs(a.Row - b.Row) == 1)
				{
					//They are adjacent, one move will go somewhere we don't want it to
					return null;
				}
				else
				{
					//Set the intermediary space col below and above second pos
					int curR = a.Row + 1;
					if (b.Row < a.Row)
						curR = a.Row - 1;

					// Detour trace: with a = (2,2), b = (2,5) and (2,3) occupied, curR is 3, so
					// (1,3), (3,3), (1,2) and (3,2) are tried in that order.
					if (isSquareRealAndFreeOfPlayers(a.Col - 1, curR, players))
						return new ColRow(a.Col - 1, curR);
					else if (isSquareRealAndFreeOfPlayers(a.Col + 1, curR, players))
						return new ColRow(a.Col + 1, curR);
					else if (isSquareRealAndFreeOfPlayers(a.Col - 1, a.Row, players))
						return new ColRow(a.Col - 1, a.Row);
					else if (isSquareRealAndFreeOfPlayers(a.Col + 1, a.Row, players))
						return new ColRow(a.Col + 1, a.Row);

					return null; //give up - too tricky
				}
			}
			else if (a.Row == b.Row)
			{
				if (Math.Abs(a.Col - b.Col) == 1)
				{
					//They are adjacent, one move will go somewhere we don't want it to
					return null;
				}
				else
				{
					//Set the intermediary space col next to and after second pos
					int curC = a.Col + 1;
					if (b.Col < a.Col)
						curC = a.Col - 1;

					// The same detour turned sideways: with a = (1,4), b = (6,4) and (2,4)
					// blocked, curC is 2 and the order is (2,3), (2,5), (1,3), (1,5).
					if (isSquareRealAndFreeOfPlayers(curC, a.Row - 1, players))
						return new ColRow(curC, a.Row - 1);
					else if (isSquareRealAndFreeOfPlayers(curC, a.Row + 1, players))
						return new ColRow(curC, a.Row + 1);
					else if (isSquareRealAndFreeOfPlayers(a.Col, a.Row - 1, players))
						return new ColRow(a.Col, a.Row - 1);
					else if (isSquareRealAndFreeOfPlayers(a.Col, a.Row + 1, players))
						return new ColRow(a.Col, a.Row + 1);

					return null; //give up - too tricky
				}
			}
			else
			{
				//Set the intermediary space col next to and after second pos
				int curC = a.Col + 1;
				if (b.Col < a.Col)
					curC = a.Col - 1;

				int curR = a.Row + 1;
				if (b.Row < a.Row)
					curR = a.Row - 1;

				// Off both axes and with both direct steps blocked, only the diagonal square
				// toward b is tried. For example, a = (2,2) and b = (5,6) try (3,3).
				if (isSquareRealAndFreeOfPlayers(curC, curR, players))
					return new ColRow(curC, curR);

				return null; //give up - too tricky
			}
		}


		/// <summary>
		/// Counts lines, not clues: a clue whose up line is 1 of 2 and whose right line is 0 of 3
		/// adds 2.
		/// </summary>
		private int unfinishedClueLineCount()
		{
			int res = 0;
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];

				if (nc.UpLength < nc.UpSolutionLength)
					res++;
				if (nc.DownLength < nc.DownSolutionLength)
					res++;
				if (nc.LeftLength < nc.LeftSolutionLength)
					res++;
				if (nc.RightLength < nc.RightSolutionLength)
					res++;
			}

			return res;
		}

		/// <summary>
		/// A player below ENERGY_LEVEL_MAX gains one point. A full player instead takes one point
		/// from each other non-null player that has any left, so no gauge goes below 0. The sound
		/// plays in both cases.
		/// </summary>
		private void incrementEnergy(Player player, Player[] players)
		{
			//Full gauge - decrement all other players instead
			if (player.EnergyGauge.EnergyLevel < SavedData.ENERGY_LEVEL_MAX)
				player.EnergyGauge.setGaugeEnergyLevel(
					player.EnergyGauge.EnergyLevel + 1, false);
			else
			{
				//decrement all others
				for (int i = 0; i < players.Length; i++)
				{
					Player pl = players[i];
					if (pl == null)
						continue;
					if (pl == player)
						continue;

					if (pl.EnergyGauge.EnergyLevel > 0)
						pl.EnergyGauge.setGaugeEnergyLevel(
							pl.EnergyGauge.EnergyLevel - 1, false);
				}
			}

			SoundManager.playEnergyUpSound();
		}

		private void decrementEnergy(int n, Player player, Player[] players)
		{
			// Clamped at 0: a player with 3 energy who loses 5 ends at 0.
			int newLevel = player.EnergyGauge.EnergyLevel - n;
			if (newLevel < 0)
				newLevel = 0;

			player.EnergyGauge.setGaugeEnergyLevel(newLevel, false);

			SoundManager.playEnergyDownSound();
		}


        /// <summary>
        /// Multiplayer selection skips clues held by other players. A successful pick starts the
        /// hold countdown at HUMAN_HOLD_LENGTH_MS.
        /// </summary>
        private bool buttonSelectClue(Player p, Player[] players)
        {
			NumberClueAndDirection ncAndD =
				selectClueAtPos(p.Cursor, p, players);

            NumberClue nc = null;
			if (ncAndD != null)
				nc = ncAndD.NC;
            p.SelectedNumberClue = nc;


            if (p.SelectedNumberClue == null)
            {
                SoundManager.playNotAllowedSound();
                return false;
            }

			p.TimeToNextMoveMS = Player.HUMAN_HOLD_LENGTH_MS;

            SoundManager.playSelectSound();
            return true;
        }

        private void buttonMoveSelectedUp(Player p, Player[] players)
        {
			NumberClue nc = p.SelectedNumberClue;

			// If the grabbed part is another direction's line, the push is refused and
			// LastSelectedMove is cleared. Any other SelectedLine value, such as NumberBox, allows
			// all four directions.
			if ((nc.SelectedLine == NumberClueSelection.DownLine) ||
				(nc.SelectedLine == NumberClueSelection.LeftLine) ||
				(nc.SelectedLine == NumberClueSelection.RightLine))
			{
				p.LastSelectedMove = NumberClueSelection.NothingSelected;
                SoundManager.playNotAllowedSound();
				return;
			}

			// Below solution length the line may grow. A successful move puts the cursor on the
			// new end, gains energy and restarts the hold countdown; a refused move only plays a
			// sound.
			if (nc.UpLength < nc.UpSolutionLength)
			{
				ColRow cr = nc.moveUp(this, players);
				if (cr != null)
				{
                    p.Cursor.Col = cr.Col;
                    p.Cursor.Row = cr.Row;
					incrementEnergy(p, players);
					p.TimeToNextMoveMS = Player.HUMAN_HOLD_LENGTH_MS;
                    p.SelectedNumberClue.sparkle(puzzleSizeIndex, game);
				}
				else
				{
					SoundManager.playNotAllowedSound();
				}
			}
			else
			{
				// At solution length the first push costs ENERGY_BAD and records UpLine. Further
				// upward pushes only play a sound until a release or a refused other-line push
				// clears LastSelectedMove. For example, energy 8 falls to 3 on the first push and
				// stays at 3 on the second.
				if (p.LastSelectedMove == NumberClueSelection.UpLine)
				{
					SoundManager.playNotAllowedSound();
					return;
				}
				
				decrementEnergy(ENERGY_BAD, p, players);
				p.TimeToNextMoveMS = Player.HUMAN_HOLD_LENGTH_MS;
				p.LastSelectedMove = NumberClueSelection.UpLine;
			}
        }

		private void buttonMoveSelectedDown(Player p, Player[] players)
		{
			NumberClue nc = p.SelectedNumberClue;

			// Mirror of the upward version for the down line, with the same refusal, growth and
			// penalty rules.
			if ((nc.SelectedLine == NumberClueSelection.UpLine) ||
				(nc.SelectedLine == NumberClueSelection.LeftLine) ||
				(nc.SelectedLine == NumberClueSelection.RightLine))
			{
				p.LastSelectedMove = NumberClueSelection.NothingSelected;
                SoundManager.playNotAllowedSound();
				return;
			}

			if (nc.DownLength < nc.DownSolutionLength)
			{
				ColRow cr = nc.moveDown(this, players);
				if (cr != null)
				{
                    p.Cursor.Col = cr.Col;
                    p.Cursor.Row = cr.Row;
					incrementEnergy(p, players);
					p.TimeToNextMoveMS = Player.HUMAN_HOLD_LENGTH_MS;
                    p.SelectedNumberClue.sparkle(puzzleSizeIndex, game);
				}
				else
				{
					SoundManager.playNotAllowedSound();
				}
			}
			else
			{
				if (p.LastSelectedMove == NumberClueSelection.DownLine)
				{
					SoundManager.playNotAllowedSound();
					return;
				}
				
				decrementEnergy(ENERGY_BAD, p, players);
				p.TimeToNextMoveMS = Player.HUMAN_HOLD_LENGTH_MS;
				p.LastSelectedMove = NumberClueSelection.DownLine;
			}
		}

		private void buttonMoveSelectedLeft(Player p, Player[] players)
		{
			NumberClue nc = p.SelectedNumberClue;

			// Mirror of the upward version for the left line.
			if ((nc.SelectedLine == NumberClueSelection.UpLine) ||
				(nc.SelectedLine == NumberClueSelection.DownLine) ||
				(nc.SelectedLine == NumberClueSelection.RightLine))
			{
				p.LastSelectedMove = NumberClueSelection.NothingSelected;
                SoundManager.playNotAllowedSound();
				return;
			}

			if (nc.LeftLength < nc.LeftSolutionLength)
			{
				ColRow cr = nc.moveLeft(this, players);
				if (cr != null)
				{
                    p.Cursor.Col = cr.Col;
                    p.Cursor.Row = cr.Row;
					incrementEnergy(p, players);
					p.TimeToNextMoveMS = Player.HUMAN_HOLD_LENGTH_MS;
                    p.SelectedNumberClue.sparkle(puzzleSizeIndex, game);
				}
				else
				{
					SoundManager.playNotAllowedSound();
				}
			}
			else
			{
				if (p.LastSelectedMove == NumberClueSelection.LeftLine)
				{
					SoundManager.playNotAllowedSound();
					return;
				}
				
				decrementEnergy(ENERGY_BAD, p, players);
				p.TimeToNextMoveMS = Player.HUMAN_HOLD_LENGTH_MS;
				p.LastSelectedMove = NumberClueSelection.LeftLine;
			}
		}

		private void buttonMoveSelectedRight(Player p, Player[] players)
		{
			NumberClue nc = p.SelectedNumberClue;

			// Mirror of the upward version for the right line.
			if ((nc.SelectedLine == NumberClueSelection.UpLine) ||
				(nc.SelectedLine == NumberClueSelection.DownLine) ||
				(nc.SelectedLine == NumberClueSelection.LeftLine))
			{
				p.LastSelectedMove = NumberClueSelection.NothingSelected;
                SoundManager.playNotAllowedSound();
				return;
			}

			if (nc.RightLength < nc.RightSolutionLength)
			{
				ColRow cr = nc.moveRight(this, players);
				if (cr != null)
				{
                    p.Cursor.Col = cr.Col;
                    p.Cursor.Row = cr.Row;
					incrementEnergy(p, players);
					p.TimeToNextMoveMS = Player.HUMAN_HOLD_LENGTH_MS;
                    p.SelectedNumberClue.sparkle(puzzleSizeIndex, game);
				}
				else
				{
					SoundManager.playNotAllowedSound();
				}
			}
			else
			{
				if (p.LastSelectedMove == NumberClueSelection.RightLine)
				{
					SoundManager.playNotAllowedSound();
					return;
				}
				
				decrementEnergy(ENERGY_BAD, p, players);
				p.TimeToNextMoveMS = Player.HUMAN_HOLD_LENGTH_MS;
				p.LastSelectedMove = NumberClueSelection.RightLine;
			}
		}



//		---------------------------------------------------------
//		Puzzle Layout Queries (private)
//		---------------------------------------------------------

		private TeleportPair findTeleportPair(int c, int r, TeleportOrientation to)
		{
            // Either end of a pair matches through hasPosition, so a caller can reach the other
            // side with otherTeleport whichever end it started from.
            for (int i = 0; i < teleportPairs.Count; i++)
            {
                TeleportPair tp = teleportPairs[i];
				if (tp.Orientation == to &&
                    tp.hasPosition(c, r))
                {
                    return tp;
                }
            }
			
			return null;
		}

		private bool hasTeleportPair(int c, int r, TeleportOrientation to)
		{
			return findTeleportPair(c, r, to) != null;
		}

		/// <summary>
		/// Returns the first clue in list order, together with the part of it (number box or a
		/// line) found at the square, as a NumberClueAndDirection. This play-time lookup passes
		/// true to selectClue, while the generation lookup passes false.
		/// </summary>
		private NumberClueAndDirection selectClueAtPos(ColRow cr, Player thisPlayer, Player[] players)
		{
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue clue = clues[i];

				bool ignoreThisClue = false;

				// Other players' selections are skipped only when both player arguments are
				// non-null. Single-player callers pass nulls and see every clue.
				if (thisPlayer != null && players != null)
				{ //Ignore A clue that another player has selected
					ignoreThisClue =
						isClueSelectedByAnotherPlayer(clue, thisPlayer, players);
				}

				if (!ignoreThisClue)
				{
					NumberClueSelection ncSel = 
						clue.selectClue(cr.Col, cr.Row, this, true);
					if (ncSel != NumberClueSelection.NothingSelected)
					{
						return new NumberClueAndDirection(clue, ncSel);
					}
				}
			}

			return null;
		}

		private List<NumberClue> reachables(int c, int r)
		{
			// Collects, in list order, every clue for which canReachSquare is true. The hint
			// finders use only the count and, when there is exactly one reacher, which clue it is.
			List<NumberClue> reachers = new List<NumberClue>();

			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];

				if (nc.canReachSquare(c, r, this))
					reachers.Add(nc);
			}

			return reachers;
		}

		//Hints will merge going in same directions
		//that only have sections of the same number added
		//so, if only one direction has been used elsewhere
		//many Hints can become single clue builds
		private List<Hint> mergeHintsKeepingLonger(List<Hint> hints)
		{
			// Takes the first hint and looks for one later hint that HintSingle.isMatch pairs with
			// it. If one is found, both are removed and their biggerHint is appended to the end so
			// it can merge again; an unmatched hint goes to the output. Each pass shrinks the
			// input by one, so the loop ends, and the input list is left empty.
			List<Hint> alreadyNodded = new List<Hint>();

			while (hints.Count > 0)
			{
				HintSingle hintNod = (HintSingle)hints[0];
				hints.RemoveAt(0);
				HintSingle additionalHint = null;
				for (int i = 0; i < hints.Count; i++)
				{
					HintSingle hs = (HintSingle)hints[i];
					if (HintSingle.isMatch(hintNod, hs))
					{
						additionalHint = hs;
						hints.RemoveAt(i);
						break;
					}
				}

				// Example: for three matching hints A, B and C, A and B become AB at the end,
				// giving [C, AB]. C and AB then become ABC, which matches nothing and is output
				// alone.
				if (additionalHint == null)
					alreadyNodded.Add(hintNod);
				else
					hints.Add(
						HintSingle.biggerHint(hintNod, additionalHint));
			}

			return alreadyNodded;
		}

//		---------------------------------------------------------
//		Puzzle Layout Queries (private - NumberClue)
//		---------------------------------------------------------

		private NumberClueSelection[] getAllDirectionsRandom()
		{
			// All four line directions, in shuffled order.
			NumberClueSelection[] dirs = new NumberClueSelection[4];
			dirs[0] = NumberClueSelection.LeftLine;
			dirs[1] = NumberClueSelection.RightLine;
			dirs[2] = NumberClueSelection.UpLine;
			dirs[3] = NumberClueSelection.DownLine;

			return mixUpDirections(dirs);
		}

		private NumberClueSelection[] getRandomDirections()
		{
            NumberClueSelection myLeft = NumberClueSelection.LeftLine;
            NumberClueSelection myRight = NumberClueSelection.RightLine;
            NumberClueSelection myUp = NumberClueSelection.UpLine;
            NumberClueSelection myDown = NumberClueSelection.DownLine;

			// Each pass keeps each direction with a chance of 4 in 5 (it is dropped when
			// randomNumber(4) is 0) and repeats only if all four were dropped, so 1 to 4
			// directions result. numberSet carries over between passes, but a further pass only
			// happens while it is still 0, so it ends equal to the number of directions kept.
			int numberSet = 0;

			while (numberSet == 0)
			{
				//ignore some of them
				int n = randomNumber(4);
				if (n == 0)
					myLeft = NumberClueSelection.NothingSelected;
				else
				{
					myLeft = NumberClueSelection.LeftLine;
					numberSet++;
				}

				n = randomNumber(4);
				if (n == 0)
					myRight = NumberClueSelection.NothingSelected;
				else
				{
					myRight = NumberClueSelection.RightLine;
					numberSet++;
				}

				n = randomNumber(4);
				if (n == 0)
					myUp = NumberClueSelection.NothingSelected;
				else
				{
					myUp = NumberClueSelection.UpLine;
					numberSet++;
				}

				n = randomNumber(4);
				if (n == 0)
					myDown = NumberClueSelection.NothingSelected;
				else
				{
					myDown = NumberClueSelection.DownLine;
					numberSet++;
				}
			}

			// The array is sized to the number kept and filled in the fixed order left, right, up,
			// down before shuffling.
			NumberClueSelection[] dirs = new NumberClueSelection[numberSet];

			int j = 0;
			if (myLeft != NumberClueSelection.NothingSelected)
				dirs[j++] = NumberClueSelection.LeftLine;
			if (myRight != NumberClueSelection.NothingSelected)
				dirs[j++] = NumberClueSelection.RightLine;
			if (myUp != NumberClueSelection.NothingSelected)
				dirs[j++] = NumberClueSelection.UpLine;
			if (myDown != NumberClueSelection.NothingSelected)
				dirs[j++] = NumberClueSelection.DownLine;

			//Mix them up
			return mixUpDirections(dirs);
		}

		private NumberClueSelection[] mixUpDirections(
			NumberClueSelection[] dirs)
		{
			// Draws a random index and probes forward, wrapping, past entries already taken. Each
			// taken entry is marked NothingSelected in the input, which ends up entirely
			// NothingSelected. The input must start with no NothingSelected entries. Example: from
			// [L, R, U, D], draws of 2 and then 2 give U and then D, because index 2 is taken and
			// the probe moves on to 3.
			NumberClueSelection[] r = new NumberClueSelection[dirs.Length];

			for (int i = 0; i < dirs.Length; i++)
			{
				int n = randomNumber(dirs.Length - 1);
				while (dirs[n] == NumberClueSelection.NothingSelected)
				{
					n++;
					if (n >= dirs.Length)
					{
						n = 0;
					}
				}
				r[i] = dirs[n];
				dirs[n] = NumberClueSelection.NothingSelected;
			}

			return r;
		}

//		---------------------------------------------------------
//		Puzzle Layout Queries (private - createPuzzle)
//		---------------------------------------------------------

		private bool isSquareReal(int c, int r)
		{
			// A plain bounds test; teleports play no part.
			if (c < 0 || c >= cols)
				return false;
			if (r < 0 || r >= rows)
				return false;
			return true;
		}

		private bool isSquareNotRealOrIsTaken(ColRow cr)
		{
			return isSquareNotRealOrIsTaken(cr.Col, cr.Row);
		}

		private bool isSquareNotRealOrIsTaken(int c, int r)
		{
			// Off-grid squares count as taken, so in the generation checks the grid edges act like
			// existing clues.
			return !isSquareReal(c, r) || isSquareTakenByClue(c, r);
		}

		private bool isSquareRealAndEmpty(int c, int r)
		{
			return isSquareReal(c, r) && isSquareEmpty(c, r);
		}

		private bool isSquareEmpty(ColRow cr)
		{
			return isSquareEmpty(cr.Col, cr.Row);
		}

		private bool isSquareEmpty(int c, int r)
		{
			return !isSquareTakenByClue(c, r);
		}

		/// <summary>
		/// An empty square whose four neighbours, found through teleports, are each off the grid or
		/// covered by a clue. With no free neighbour, a new clue's line cannot reach it, so it can
		/// only be filled by extending a neighbouring clue or by placing a zero clue on it.
		/// </summary>
		private bool isSquareEmptyAndBlocked(int c, int r)
		{
			if (isSquareTakenByClue(c, r))
				return false;

			ColRow current = new ColRow(c, r);
			if (nextSquareUpFromIfFree(current,
				SquareCheck.IsSquareTakenByClue) != null)
				return false;
			if (nextSquareDownFromIfFree(current,
				SquareCheck.IsSquareTakenByClue) != null)
				return false;
			if (nextSquareLeftFromIfFree(current,
				SquareCheck.IsSquareTakenByClue) != null)
				return false;
			if (nextSquareRightFromIfFree(current,
				SquareCheck.IsSquareTakenByClue) != null)
				return false;
			
			return true;
		}

		/// <summary>
		/// Only the number square counts here, unlike isSquareTakenByClue, which also counts line
		/// squares.
		/// </summary>
		private bool isSquareCluePosition(int c, int r)
		{
			return whichClueIfAnyHasThisPosition(c, r) != null;
		}

		private bool isSquareNotRealOrCluePosition(int c, int r)
		{
			return !isSquareReal(c, r) || isSquareCluePosition(c, r);
		}

		/// <summary>
		/// Scans the whole grid. createLargeClue uses it to reject a clue that would leave a square
		/// stranded.
		/// </summary>
		private bool isASquareEmptyAndBlocked()
		{
			for (int c = 0; c < cols; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					if (isSquareEmptyAndBlocked(c, r))
						return true;
				}
			}

			return false;
		}

		private NumberClue whichClueIfAnyHasThisPosition(int c, int r)
		{
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc2;
				nc2 = clues[i];
				if (nc2.Col == c && nc2.Row == r)
				{
					return nc2;
				}
			}

			return null;
		}

		private NumberClue whichClueIfAnyTakesSquare(ColRow cr)
		{
			return whichClueIfAnyTakesSquare(cr.Col, cr.Row);
		}

		/// <summary>
		/// Returns the first clue in list order that covers the square with its number or one of
		/// its lines.
		/// </summary>
		private NumberClue whichClueIfAnyTakesSquare(int c, int r)
		{
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc2;
				nc2 = clues[i];
				if (nc2.isSquareTaken(c, r))
				{
					return nc2;
				}
			}

			return null;
		}

		/// <summary>
		/// Finds a clue that can grow one square in direction ncs from the given neighbour square.
		/// Either selectClue reports the ncs line at that square, or it reports the number box
		/// while the ncs line is still length 0, so the line would start from the box. The false
		/// argument selects the generation-time mode of selectClue.
		/// </summary>
		private NumberClue findNumberClueCanExtendOneInDirection(ColRow cr,
			NumberClueSelection ncs)
		{
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc2;

				nc2 = clues[i];

				NumberClueSelection selection =
					nc2.selectClue(cr.Col, cr.Row, this, false);
				if (selection == ncs)
				{
					return nc2;
				}
				else if (selection == NumberClueSelection.NumberBox)
				{
					if (ncs == NumberClueSelection.LeftLine)
					{
						if (nc2.LeftLength == 0)
							return nc2;
					}
					else if (ncs == NumberClueSelection.RightLine)
					{
						if (nc2.RightLength == 0)
							return nc2;
					}
					else if (ncs == NumberClueSelection.UpLine)
					{
						if (nc2.UpLength == 0)
							return nc2;
					}
					else if (ncs == NumberClueSelection.DownLine)
					{
						if (nc2.DownLength == 0)
							return nc2;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Finds the first empty blocked square in column-major order and fills it. It tries, in
		/// order, growing the clue on its left rightward, the clue on its right leftward, the clue
		/// above downward and the clue below upward; if none can grow, a zero clue is placed on the
		/// square. Null means no blocked square exists.
		/// </summary>
		private string extendClueToBlockedSingleOrCreateZeroClue()
		{
			// 0 Box!
			for (int c = 0; c < cols; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					if (isSquareEmptyAndBlocked(c, r))
					{
						//add itself as a zero or extend a clue towards
						//pos

						if (c > 0)
						{
							// The edge test keeps a null neighbour from reaching
							// findNumberClueCanExtendOneInDirection, which reads its Col and Row.
							// The neighbour may lie across a vertical teleport.
							ColRow l2 = nextSquareLeftFrom(c, r);
							NumberClue nc2 =
								findNumberClueCanExtendOneInDirection(l2,
								NumberClueSelection.RightLine);
							if (nc2 != null)
							{
								// Adds 1 to the clue's right solution length and extends it over
								// the blocked square, then makes it the selected clue.
								nc2.addSolutionLengthAndExtend(NumberClueSelection.RightLine, 1, this);
								selectedNumberClue = nc2;

								string debugInfo = 
									"Extend R to Blocked Single (ccc=" + 
									createClueCount + ")";
								nc2.addDebugInfo(debugInfo);

								return debugInfo;
							}
						}

						if (c < cols - 1)
						{
							ColRow l2 = nextSquareRightFrom(c, r);
							NumberClue nc2 =
								findNumberClueCanExtendOneInDirection(l2,
								NumberClueSelection.LeftLine);
							if (nc2 != null)
							{
								nc2.addSolutionLengthAndExtend(NumberClueSelection.LeftLine, 1, this);
								selectedNumberClue = nc2;

								string debugInfo = 
									"Extend L to Blocked Single (ccc=" + 
									createClueCount + ")";
								nc2.addDebugInfo(debugInfo);

								return debugInfo;
							}
						}

						if (r > 0)
						{
							ColRow l2 = nextSquareUpFrom(c, r);
							NumberClue nc2 =
								findNumberClueCanExtendOneInDirection(l2,
								NumberClueSelection.DownLine);
							if (nc2 != null)
							{
								nc2.addSolutionLengthAndExtend(NumberClueSelection.DownLine, 1, this);
								selectedNumberClue = nc2;

								string debugInfo = 
									"Extend D to Blocked Single (ccc=" + 
									createClueCount + ")";
								nc2.addDebugInfo(debugInfo);

								return debugInfo;
							}
						}

						if (r < rows - 1)
						{
							ColRow l2 = nextSquareDownFrom(c, r);
							NumberClue nc2 =
								findNumberClueCanExtendOneInDirection(l2,
								NumberClueSelection.UpLine);
							if (nc2 != null)
							{
								nc2.addSolutionLengthAndExtend(NumberClueSelection.UpLine, 1, this);
								selectedNumberClue = nc2;

								string debugInfo = 
									"Extend U to Blocked Single (ccc=" + 
									createClueCount + ")";
								nc2.addDebugInfo(debugInfo);

								return debugInfo;
							}
						}

						// No neighbour can grow, so the square becomes a clue of its own with no
						// lines.
						NumberClue nc = new NumberClue(
							NumberClueCreationMethod.cmZeroClue, c, r, this);
						selectedNumberClue = nc;
						return "Zero Clue";
					}
				}
			}

			return null;
		}

//		2x1
		private string create2x1Clue()
		{
			// Looks for two empty squares side by side, cr and l2 to its right, whose six outer
			// neighbours (found through teleports) are all off the grid or covered. Such a pair
			// can be filled only from those neighbours or by a clue inside it. The first such pair
			// in column-major order is filled and the method returns.
			for (int c = 0; c < cols; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					ColRow cr = new ColRow(c, r);
					if (isSquareEmpty(cr))
					{
						//  01      0
						//  2 ->  2 1   
						//  3    3
                        //  47     47
						//  56     56

                        ColRow l0 = nextSquareLeftFrom(cr);
                        if (l0 == null || isSquareNotRealOrIsTaken(l0))
                        {
                            ColRow l1 = nextSquareUpFrom(cr);
                            if (l1 == null || isSquareNotRealOrIsTaken(l1))
                            {
                                ColRow l2 = nextSquareRightFrom(cr);
                                if (l2 != null && isSquareEmpty(l2))
                                {
                                    ColRow l3 = nextSquareUpFrom(l2);
                                    if (l3 == null || isSquareNotRealOrIsTaken(l3))
                                    {
                                        ColRow l4 = nextSquareRightFrom(l2);
                                        if (l4 == null || isSquareNotRealOrIsTaken(l4))
                                        {
                                             ColRow l5 = nextSquareDownFrom(l2);
                                             if (l5 == null || isSquareNotRealOrIsTaken(l5))
                                             {
                                                  ColRow l6 = nextSquareDownFrom(cr);
                                                  if (l6 == null || isSquareNotRealOrIsTaken(l6))
                                                  {
													NumberClue nc01 = null;
													NumberClueSelection ncs01 = NumberClueSelection.NothingSelected;
													NumberClue nc23 = null;
													NumberClueSelection ncs23 = NumberClueSelection.NothingSelected;

													// nc01 is a clue that can grow into cr, tried from
													// its left, above and below in that order; nc23 does
													// the same for l2, from its right, above and below.
													if (nc01 == null && l0 != null)
													{
														NumberClue nc =
															findNumberClueCanExtendOneInDirection(l0,
															NumberClueSelection.RightLine);
														if (nc != null)
														{
															nc01 = nc;
															ncs01 = NumberClueSelection.RightLine;
														}
													}

													if (nc01 == null && l1 != null)
													{
														NumberClue nc =
															findNumberClueCanExtendOneInDirection(l1,
															NumberClueSelection.DownLine);
														if (nc != null)
														{
															nc01 = nc;
															ncs01 = NumberClueSelection.DownLine;
														}
													}

													if (nc01 == null && l6 != null)
													{
														NumberClue nc =
															findNumberClueCanExtendOneInDirection(l6,
															NumberClueSelection.UpLine);
														if (nc != null)
														{
															nc01 = nc;
															ncs01 = NumberClueSelection.UpLine;
														}
													}

                                                    if (nc23 == null && l4 != null)
                                                    {
                                                        NumberClue nc =
                                                            findNumberClueCanExtendOneInDirection(l4,
                                                            NumberClueSelection.LeftLine);
                                                        if (nc != null)
                                                        {
                                                            nc23 = nc;
                                                            ncs23 = NumberClueSelection.LeftLine;
                                                        }
                                                    }

                                                    if (nc23 == null && l3 != null)
                                                    {
                                                        NumberClue nc =
                                                            findNumberClueCanExtendOneInDirection(l3,
                                                            NumberClueSelection.DownLine);
                                                        if (nc != null)
                                                        {
                                                            nc23 = nc;
                                                            ncs23 = NumberClueSelection.DownLine;
                                                        }
                                                    }

                                                    if (nc23 == null && l5 != null)
                                                    {
                                                        NumberClue nc =
                                                            findNumberClueCanExtendOneInDirection(l5,
                                                            NumberClueSelection.UpLine);
                                                        if (nc != null)
                                                        {
                                                            nc23 = nc;
                                                            ncs23 = NumberClueSelection.UpLine;
                                                        }
                                                    }

													// If both squares can be reached from outside, each
													// neighbour grows by 1 and no new clue is made.
													if (nc01 != null && nc23 != null)
													{
														nc01.addSolutionLengthAndExtend(ncs01, 1, this);
														nc23.addSolutionLengthAndExtend(ncs23, 1, this);
														selectedNumberClue = nc01;

														nc01.addDebugInfo("2x1 extended " + ncs01 + " (ccc = " + createClueCount + ")");
														nc23.addDebugInfo("2x1 extended " + ncs23 + " (ccc = " + createClueCount + ")");

														return "2x1 extended " + ncs01 + "/" + ncs23;
													}
													
													//one side can extend, the other cannot
													if (l0 != null)
													{
														// Otherwise a clue on the left may cross both
														// squares by growing 2, but only if its Number is at
														// most MAX_CLUE_NUMBER - 2 (12). A clue on the right
														// is tried next.
														NumberClue nc =
															findNumberClueCanExtendOneInDirection(l0,
															NumberClueSelection.RightLine);
														if (nc != null)
														{
															if (nc.Number <= MAX_CLUE_NUMBER - 2)
															{
																nc.addSolutionLengthAndExtend(
																	NumberClueSelection.RightLine, 2, this);
																selectedNumberClue = nc;

																string debugInfo = 
																	"2x1 extended 2 right (ccc = " + 
																		createClueCount + ")";
																nc.addDebugInfo(debugInfo);

																return debugInfo;
															}
														}
													}

                                                    if (l4 != null)
                                                    {
                                                        NumberClue nc =
                                                            findNumberClueCanExtendOneInDirection(l4,
                                                            NumberClueSelection.LeftLine);
                                                        if (nc != null)
                                                        {
                                                            if (nc.Number <= MAX_CLUE_NUMBER - 2)
                                                            {
                                                                nc.addSolutionLengthAndExtend(
                                                                    NumberClueSelection.LeftLine, 2, this);
																selectedNumberClue = nc;

																string debugInfo = 
																	"2x1 extended 2 left (ccc = " + 
																		createClueCount + ")";
																nc.addDebugInfo(debugInfo);

																return debugInfo;
                                                            }
                                                        }
                                                    }

													//create a new clue between two tiles

													int n = randomNumber(1);
													// Failing that, a new clue is placed on one of the
													// two squares with a single line to the other,
													// picked by coin flip.
													if (n == 0)
													{
														nc01 = new NumberClue(
															NumberClueCreationMethod.cm2x1Clue,
															cr.Col, 
															cr.Row, this);
														nc01.addSolutionLengthAndExtend(
															NumberClueSelection.RightLine, 
															1, this);
														selectedNumberClue = nc01;

														string debugInfo = 
															"2x1 left (ccc = " + 
															createClueCount + ")";
														nc01.addDebugInfo(debugInfo);

														return debugInfo;
													}
													else
													{
														nc23 = new NumberClue(
															NumberClueCreationMethod.cm2x1Clue,
															l2.Col,
															l2.Row, this);
														nc23.addSolutionLengthAndExtend(
															NumberClueSelection.LeftLine, 
															1, this);
														selectedNumberClue = nc23;

														string debugInfo = 
															"2x1 right (ccc = " + 
															createClueCount + ")";
														nc23.addDebugInfo(debugInfo);

														return debugInfo;
													}
												}
                                             }
                                        }
                                    }
                                }
                            }
                        }
					}
				}
			}
			return null;
		}

		private string create1x2Clue()
		{
			// Vertical version of create2x1Clue: cr and l7 below it, with all six outer neighbours
			// off the grid or covered.
			for (int c = 0; c < cols; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					ColRow cr = new ColRow(c, r);
					if (isSquareEmpty(cr))
					{
						//  01      0
						//  2 ->  2    
						//   3      1
                        //   36      36
                        //   47      47

						ColRow l0 = nextSquareLeftFrom(cr);
						if (l0 == null || isSquareNotRealOrIsTaken(l0))
						{
							ColRow l1 = nextSquareUpFrom(cr);
							if (l1 == null || isSquareNotRealOrIsTaken(l1))
							{
								ColRow l3 = nextSquareRightFrom(cr);
								if (l3 == null || isSquareNotRealOrIsTaken(l3))
								{
									ColRow l7 = nextSquareDownFrom(cr);
									if (l7 != null && isSquareEmpty(l7))
									{
										ColRow l6 = nextSquareLeftFrom(l7);
										if (l6 == null || isSquareNotRealOrIsTaken(l6))
										{
											ColRow l4 = nextSquareRightFrom(l7);
											if (l4 == null || isSquareNotRealOrIsTaken(l4))
											{
												ColRow l5 = nextSquareDownFrom(l7);
												if (l5 == null || isSquareNotRealOrIsTaken(l5))
												{
													NumberClue nc01 = null;
													NumberClueSelection ncs01 = 
														NumberClueSelection.NothingSelected;
													NumberClue nc23 = null;
													NumberClueSelection ncs23 = 
														NumberClueSelection.NothingSelected;

													// cr can be entered from its left, above or right,
													// and l7 from its right, left or below, each list
													// tried in that order.
													if (nc01 == null && l0 != null)
													{
														NumberClue nc =
															findNumberClueCanExtendOneInDirection(l0,
															NumberClueSelection.RightLine);
														if (nc != null)
														{
															nc01 = nc;
															ncs01 = NumberClueSelection.RightLine;
														}
													}

													if (nc01 == null && l1 != null)
													{
														NumberClue nc =
															findNumberClueCanExtendOneInDirection(l1,
															NumberClueSelection.DownLine);
														if (nc != null)
														{
															nc01 = nc;
															ncs01 = NumberClueSelection.DownLine;
														}
													}

													if (nc01 == null && l3 != null)
													{
														NumberClue nc =
															findNumberClueCanExtendOneInDirection(l3,
															NumberClueSelection.LeftLine);
														if (nc != null)
														{
															nc01 = nc;
															ncs01 = NumberClueSelection.LeftLine;
														}
													}

                                                    if (nc23 == null && l4 != null)
                                                    {
                                                        NumberClue nc =
                                                            findNumberClueCanExtendOneInDirection(l4,
                                                            NumberClueSelection.LeftLine);
                                                        if (nc != null)
                                                        {
                                                            nc23 = nc;
                                                            ncs23 = NumberClueSelection.LeftLine;
                                                        }
                                                    }

                                                    if (nc23 == null && l6 != null)
                                                    {
                                                        NumberClue nc =
                                                            findNumberClueCanExtendOneInDirection(l6,
                                                            NumberClueSelection.RightLine);
                                                        if (nc != null)
                                                        {
                                                            nc23 = nc;
                                                            ncs23 = NumberClueSelection.RightLine;
                                                        }
                                                    }

													if (nc23 == null && l5 != null)
													{
														NumberClue nc =
															findNumberClueCanExtendOneInDirection(l5,
															NumberClueSelection.UpLine);
														if (nc != null)
														{
															nc23 = nc;
															ncs23 = NumberClueSelection.UpLine;
														}
													}

                                                    if (nc01 != null && nc23 != null)
                                                    {
                                                        nc01.addSolutionLengthAndExtend(ncs01, 1, this);
                                                        nc23.addSolutionLengthAndExtend(ncs23, 1, this);
                                                        selectedNumberClue = nc01;

														nc01.addDebugInfo("1x2 extended " + ncs01 + " (ccc = " + createClueCount + ")");
														nc23.addDebugInfo("1x2 extended " + ncs23 + " (ccc = " + createClueCount + ")");

														return "1x2 extended " + ncs01 + "/" + ncs23;
                                                    }
                                                    
                                                    //one side can extend, the other cannot
                                                    if (l1 != null)
                                                    {
                                                        // A two-square growth is tried only from above (a
                                                        // down line) or from below (an up line), with the
                                                        // same Number limit.
                                                        NumberClue nc =
                                                            findNumberClueCanExtendOneInDirection(l1,
                                                            NumberClueSelection.DownLine);
                                                        if (nc != null)
                                                        {
                                                            if (nc.Number <= MAX_CLUE_NUMBER - 2)
                                                            {
                                                                nc.addSolutionLengthAndExtend(
                                                                    NumberClueSelection.DownLine, 2, this);
                                                                selectedNumberClue = nc;

                                                                string debugInfo =
                                                                    "1x2 extended 2 down (ccc = " +
                                                                        createClueCount + ")";
                                                                nc.addDebugInfo(debugInfo);

                                                                return debugInfo;
                                                            }
                                                        }
                                                    }

                                                    if (l5 != null)
                                                    {
                                                        NumberClue nc =
                                                            findNumberClueCanExtendOneInDirection(l5,
                                                            NumberClueSelection.UpLine);
                                                        if (nc != null)
                                                        {
                                                            if (nc.Number <= MAX_CLUE_NUMBER - 2)
                                                            {
                                                                nc.addSolutionLengthAndExtend(
                                                                    NumberClueSelection.UpLine, 2, this);
                                                                selectedNumberClue = nc;

                                                                string debugInfo =
                                                                    "1x2 extended 2 up (ccc = " +
                                                                        createClueCount + ")";
                                                                nc.addDebugInfo(debugInfo);

                                                                return debugInfo;
                                                            }
                                                        }
                                                    }

                                                    //create a new clue between two tiles

                                                    int n = randomNumber(1);
                                                    // A new clue goes either on the top square with a
                                                    // down line, or on the bottom square with an up
                                                    // line.
                                                    if (n == 0)
                                                    {
                                                        nc01 = new NumberClue(
                                                            NumberClueCreationMethod.cm1x2Clue,
                                                            cr.Col, 
                                                            cr.Row, this);
                                                        nc01.addSolutionLengthAndExtend(
                                                            NumberClueSelection.DownLine,
                                                            1, this);
                                                        selectedNumberClue = nc01;

                                                        string debugInfo =
                                                            "1x2 up (ccc = " +
                                                            createClueCount + ")";
                                                        nc01.addDebugInfo(debugInfo);

                                                        return debugInfo;
                                                    }
                                                    else
                                                    {
                                                        nc23 = new NumberClue(
														 				NumberClueCreationMethod.cm1x2Clue,
														 				l7.Col,
                                                        				l7.Row, this);
                                                        nc23.addSolutionLengthAndExtend(
														 									NumberClueSelection.UpLine, 
														 									1, this);
                                                        selectedNumberClue = nc23;

                                                        string debugInfo =
                                                            "1x2 down (ccc = " +
                                                            createClueCount + ")";
                                                        nc23.addDebugInfo(debugInfo);

                                                        return debugInfo;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
					}
				}
			}

			return null;
		}

		private string create2x2Clues()
		{
			// Looks for a 2x2 block of empty squares: cr, l3 to its right, l5 below l3 and l6 to
			// the left of l5. All eight outer neighbours must be off the grid or covered.
			for (int c = 0; c < cols; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					ColRow cr = new ColRow(c, r);
					if (isSquareEmpty(cr))
					{
						//  01    0  
						//  2 ->  2 
						//  3     1  
						//   36      
						//   4

						ColRow l0 = nextSquareLeftFrom(cr);
						if (l0 == null || isSquareNotRealOrIsTaken(l0))
						{
							ColRow l1 = nextSquareUpFrom(cr);
							if (l1 == null || isSquareNotRealOrIsTaken(l1))
							{
								ColRow l3 = nextSquareRightFrom(cr);
								if (l3 != null && isSquareEmpty(l3))
								{
									ColRow l2 = nextSquareUpFrom(l3);
									if (l2 == null || isSquareNotRealOrIsTaken(l2))
									{
										ColRow l4 = nextSquareRightFrom(l3);
										if (l4 == null || isSquareNotRealOrIsTaken(l4))
										{
											ColRow l5 = nextSquareDownFrom(l3);
											if (l5 != null && isSquareEmpty(l5))
											{
												ColRow l4b = nextSquareRightFrom(l5);
												if (l4b == null || isSquareNotRealOrIsTaken(l4b))
												{
													ColRow l7 = nextSquareDownFrom(l5);
													if (l7 == null || isSquareNotRealOrIsTaken(l7))
													{
														ColRow l6 = nextSquareLeftFrom(l5);
														if (l6 != null && isSquareEmpty(l6))
														{
															ColRow l7b = nextSquareDownFrom(l6);
															if (l7b == null || isSquareNotRealOrIsTaken(l7b))
															{
																ColRow l6b = nextSquareLeftFrom(l6);
																if (l6b == null || isSquareNotRealOrIsTaken(l6b))
																{
																	// Going up from l6 must land back on cr, so
																	// teleports cannot turn the four squares into
																	// anything other than a closed block.
																	ColRow crCheck = nextSquareUpFrom(l6);
																	if (crCheck != null && crCheck.Equals(cr))
																	{
																		// If any outer neighbour clue can grow one square
																		// into the block, it does so and the method returns.
																		// This fills only one square per call and leaves the
																		// other three to later calls. Neighbours are tried
																		// in the order l0, l1, l2, l4, l4b, l7, l7b, l6b.
																		NumberClue ncCheck;
																		NumberClue nc;
																		if (l0 != null)
																		{
																			nc =
																				findNumberClueCanExtendOneInDirection(l0,
																				NumberClueSelection.RightLine);
																			if (nc != null)
																			{
																				nc.addSolutionLengthAndExtend(NumberClueSelection.RightLine, 1, this);
																				selectedNumberClue = nc;

																				string debugInfo = 
																					"2x2 extend R (ccc = " + 
																						createClueCount + ")";
																				nc.addDebugInfo(debugInfo);

																				return debugInfo;
																			}
																		}

																		if (l1 != null)
																		{
																			nc =
																				findNumberClueCanExtendOneInDirection(l1,
																				NumberClueSelection.DownLine);
																			if (nc != null)
																			{
																				nc.addSolutionLengthAndExtend(NumberClueSelection.DownLine, 1, this);
																				selectedNumberClue = nc;

																				string debugInfo = 
																					"2x2 extend D (ccc = " + 
																						createClueCount + ")";
																				nc.addDebugInfo(debugInfo);

																				return debugInfo;
																			}
																		}

																		if (l2 != null)
																		{
																			nc =
																				findNumberClueCanExtendOneInDirection(l2,
																				NumberClueSelection.DownLine);
																			if (nc != null)
																			{
																				nc.addSolutionLengthAndExtend(NumberClueSelection.DownLine, 1, this);
																				selectedNumberClue = nc;

																				string debugInfo = 
																					"2x2 extend D (ccc = " + 
																						createClueCount + ")";
																				nc.addDebugInfo(debugInfo);

																				return debugInfo;
																			}
																		}

																		if (l4 != null)
																		{
																			nc =
																				findNumberClueCanExtendOneInDirection(l4,
																				NumberClueSelection.LeftLine);
																			if (nc != null)
																			{
																				nc.addSolutionLengthAndExtend(NumberClueSelection.LeftLine, 1, this);
																				selectedNumberClue = nc;

																				string debugInfo = 
																					"2x2 extend L (ccc = " + 
																						createClueCount + ")";
																				nc.addDebugInfo(debugInfo);

																				return debugInfo;
																			}
																		}

																		if (l4b != null)
																		{
																			nc =
																				findNumberClueCanExtendOneInDirection(l4b,
																				NumberClueSelection.LeftLine);
																			if (nc != null)
																			{
																				nc.addSolutionLengthAndExtend(NumberClueSelection.LeftLine, 1, this);
																				selectedNumberClue = nc;

																				string debugInfo = 
																					"2x2 extend L (ccc = " + 
																						createClueCount + ")";
																				nc.addDebugInfo(debugInfo);

																				return debugInfo;
																			}
																		}

																		if (l7 != null)
																		{
																			nc =
																				findNumberClueCanExtendOneInDirection(l7,
																				NumberClueSelection.UpLine);
																			if (nc != null)
																			{
																				nc.addSolutionLengthAndExtend(NumberClueSelection.UpLine, 1, this);
																				selectedNumberClue = nc;

																				string debugInfo = 
																					"2x2 extend U (ccc = " + 
																						createClueCount + ")";
																				nc.addDebugInfo(debugInfo);

																				return debugInfo;
																			}
																		}

																		if (l7b != null)
																		{
																			nc =
																				findNumberClueCanExtendOneInDirection(l7b,
																				NumberClueSelection.UpLine);
																			if (nc != null)
																			{
																				nc.addSolutionLengthAndExtend(NumberClueSelection.UpLine, 1, this);
																				selectedNumberClue = nc;

																				string debugInfo = 
																					"2x2 extend U (ccc = " + 
																						createClueCount + ")";
																				nc.addDebugInfo(debugInfo);

																				return debugInfo;
																			}
																		}

																		if (l6b != null)
																		{
																			nc =
																				findNumberClueCanExtendOneInDirection(l6b,
																				NumberClueSelection.RightLine);
																			if (nc != null)
																			{
																				nc.addSolutionLengthAndExtend(NumberClueSelection.RightLine, 1, this);
																				selectedNumberClue = nc;

																				string debugInfo = 
																					"2x2 extend R (ccc = " + 
																						createClueCount + ")";
																				nc.addDebugInfo(debugInfo);

																				return debugInfo;
																			}
																		}

																		// Otherwise two parallel length-1 clues fill the
																		// block: left column pointing right (n = 0), right
																		// column pointing left (1), top row pointing down
																		// (2) or bottom row pointing up (3). A layout that
																		// would put a clue on a grid corner is rejected and
																		// drawn again.
																		while (true)
																		{
																			int n = randomNumber(3);
																			if (n == 0)
																			{
																				if (isCornerSquare(cr))
																					continue;
																				if (isCornerSquare(l6))
																					continue;

																				ncCheck = new NumberClue(
																					NumberClueCreationMethod.cm2x2Clues,
																					cr.Col,
																					cr.Row, this);
																				ncCheck.addSolutionLengthAndExtend(
																					NumberClueSelection.RightLine, 1, this);
																				ncCheck.addDebugInfo(
																					"2x2 left top clue (ccc = " + 
																						createClueCount + ")");

																				ncCheck = new NumberClue(
																					NumberClueCreationMethod.cm2x2Clues,
																					l6.Col,
																					l6.Row, this);
																				ncCheck.addSolutionLengthAndExtend(
																					NumberClueSelection.RightLine, 1, this);
																				ncCheck.addDebugInfo(
																					"2x2 left bottom clue (ccc = " + 
																						createClueCount + ")");

																				// Only the second of the two new clues becomes the
																				// selection.
																				selectedNumberClue = ncCheck;
																				return "2x2 left";
																			}

																			if (n == 1)
																			{
																				if (isCornerSquare(l3))
																					continue;
																				if (isCornerSquare(l5))
																					continue;

																				ncCheck = new NumberClue(
																					NumberClueCreationMethod.cm2x2Clues,
																					l3.Col,
																					l3.Row, this);
																				ncCheck.addSolutionLengthAndExtend(
																					NumberClueSelection.LeftLine, 1, this);
																				ncCheck.addDebugInfo(
																					"2x2 right top clue (ccc = " + 
																					   createClueCount + ")");
																				
																				ncCheck = new NumberClue(
																					NumberClueCreationMethod.cm2x2Clues,
																					l5.Col,
																					l5.Row, this);
																				ncCheck.addSolutionLengthAndExtend(
																					NumberClueSelection.LeftLine, 1, this);
																				ncCheck.addDebugInfo(
																					"2x2 right bottom clue (ccc = " + 
																						createClueCount + ")");

																				selectedNumberClue = ncCheck;
																				return "2x2 right";
																			}

																			if (n == 2)
																			{
																				if (isCornerSquare(cr))
																					continue;
																				if (isCornerSquare(l3))
																					continue;

																				ncCheck = new NumberClue(
																					NumberClueCreationMethod.cm2x2Clues,
																					cr.Col,
																					cr.Row, this);
																				ncCheck.addSolutionLengthAndExtend(
																					NumberClueSelection.DownLine, 1, this);
																				ncCheck.addDebugInfo(
																					"2x2 top left clue (ccc = " + 
																					createClueCount + ")");
																				
																				ncCheck = new NumberClue(
																					NumberClueCreationMethod.cm2x2Clues,
																					l3.Col,
																					l3.Row, this);
																				ncCheck.addSolutionLengthAndExtend(
																					NumberClueSelection.DownLine, 1, this);
																				ncCheck.addDebugInfo(
																					"2x2 top right clue (ccc = " + 
																						createClueCount + ")");

																				selectedNumberClue = ncCheck;
																				return "2x2 top";
																			}

																			// n is 3 here, so the bottom layout is taken unless
																			// it would use a corner.
																			if (isCornerSquare(l6) || isCornerSquare(l5))
																				continue;
																			else
																				break;
																		}

																		ncCheck = new NumberClue(
																			NumberClueCreationMethod.cm2x2Clues,
																			l6.Col,
																			l6.Row, this);
																		ncCheck.addSolutionLengthAndExtend(
																			NumberClueSelection.UpLine, 1, this);
																		ncCheck.addDebugInfo(
																			"2x2 bottom left clue (ccc = " + 
																				createClueCount + ")");

																		ncCheck = new NumberClue(
																			NumberClueCreationMethod.cm2x2Clues,
																			l5.Col,
																			l5.Row, this);
																		ncCheck.addSolutionLengthAndExtend(
																			NumberClueSelection.UpLine, 1, this);
																		ncCheck.addDebugInfo(
																			"2x2 bottom right clue (ccc = " + 
																				createClueCount + ")");

																		selectedNumberClue = ncCheck;
																		return "2x2 bottom";
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return null;
		}

		private string create3x2Clues()
		{
			// Looks for an empty block three wide and two tall: top row cr, l3, l4 and bottom row
			// l8, l6b, l5. All ten outer neighbours must be off the grid or covered.
			for (int c = 0; c < cols; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					ColRow cr = new ColRow(c, r);
					if (isSquareEmpty(cr))
					{
						// check surrounds

						ColRow l0 = nextSquareLeftFrom(cr);
						if (l0 == null || isSquareNotRealOrIsTaken(l0))
						{
							ColRow l1 = nextSquareUpFrom(cr);
							if (l1 == null || isSquareNotRealOrIsTaken(l1))
							{
								ColRow l3 = nextSquareRightFrom(cr);
								if (l3 != null && isSquareEmpty(l3))
								{
									ColRow l2 = nextSquareUpFrom(l3);
									if (l2 == null || isSquareNotRealOrIsTaken(l2))
									{
										ColRow l4 = nextSquareRightFrom(l3);
										if (l4 != null && isSquareEmpty(l4))
										{
											ColRow l4b = nextSquareUpFrom(l4);
											if (l4b == null || isSquareNotRealOrIsTaken(l4b))
											{
												ColRow l5b = nextSquareRightFrom(l4);
												if (l5b == null || isSquareNotRealOrIsTaken(l5b))
												{
													ColRow l5 = nextSquareDownFrom(l4);
													if (l5 != null && isSquareEmpty(l5))
													{
														ColRow l6 = nextSquareRightFrom(l5);
														if (l6 == null || isSquareNotRealOrIsTaken(l6))
														{
															ColRow l7 = nextSquareDownFrom(l5);
															if (l7 == null || isSquareNotRealOrIsTaken(l7))
															{
																ColRow l6b = nextSquareLeftFrom(l5);
																if (l6b != null && isSquareEmpty(l6b))
																{
																	ColRow l7b = nextSquareDownFrom(l6b);
																	if (l7b == null || isSquareNotRealOrIsTaken(l7b))
																	{
																		ColRow l8 = nextSquareLeftFrom(l6b);
																		if (l8 != null && isSquareEmpty(l8))
																		{
																			ColRow l9 = nextSquareDownFrom(l8);
																			if (l9 == null || isSquareNotRealOrIsTaken(l9))
																			{
																				ColRow l10 = nextSquareLeftFrom(l8);
																				if (l10 == null || isSquareNotRealOrIsTaken(l10))
																				{
																					// Up from l8 must reach cr, and up from l6b must
																					// reach l3, so the two rows line up column by
																					// column.
																					ColRow crCheck = nextSquareUpFrom(l8);
																					if (crCheck != null && crCheck.Equals(cr))
																					{
																						crCheck = nextSquareUpFrom(l6b);
																						if (crCheck != null && crCheck.Equals(l3))
																						{
																							NumberClue nc;
																							int n = randomNumber(2);

																							if (n == 0)
																							{																							
																								nc = new NumberClue(
																									NumberClueCreationMethod.cm3x2Clues,
																									cr.Col, 
																									cr.Row, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.RightLine, 
																									2, this);
																								nc.addDebugInfo(
																									"3x2 top left clue right line=2 (ccc = " + 
																										createClueCount + ")");

																								n = randomNumber(1);
																								if (n == 0)
																								{
																									nc = new NumberClue(
																										NumberClueCreationMethod.cm3x2Clues,
																										l8.Col,
																										l8.Row, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.RightLine, 
																										2, this);

																									nc.addDebugInfo(
																										"3x2 bottom left clue right line=2 (ccc = " + 
																											createClueCount + ")");

																									selectedNumberClue = nc;
																									return "3x2 case 0";
																								}
																								else
																								{
																									nc = new NumberClue(
																										NumberClueCreationMethod.cm3x2Clues,
																										l6b.Col,
																										l6b.Row, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.LeftLine, 
																										1, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.RightLine, 
																										1, this);

																									nc.addDebugInfo(
																										"3x2 bottom middle clue (ccc = " + 
																											createClueCount + ")");

																									selectedNumberClue = nc;
																									return "3x2 case 1";
																								}
																							}

																							if (n == 1)
																							{
																								nc = new NumberClue(
																									NumberClueCreationMethod.cm3x2Clues,
																									l3.Col,
																									l3.Row, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.LeftLine, 
																									1, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.RightLine, 
																									1, this);

																								nc.addDebugInfo(
																									"3x2 top middle clue (ccc = " + 
																										createClueCount + ")");

																								// Any of the three bottom layouts may follow a
																								// middle top clue.
																								n = randomNumber(2);
																								if (n == 0)
																								{
																									nc = new NumberClue(
																										NumberClueCreationMethod.cm3x2Clues,
																										l8.Col,
																										l8.Row, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.RightLine, 
																										2, this);

																									nc.addDebugInfo(
																										"3x2 bottom left clue right line=2 (ccc = " + 
																											createClueCount + ")");

																									selectedNumberClue = nc;
																									return "3x2 case 2";
																								}
																								else if (n == 1)
																								{
																									nc = new NumberClue(
																										NumberClueCreationMethod.cm3x2Clues,
																										l6b.Col,
																										l6b.Row, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.LeftLine, 
																										1, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.RightLine, 
																										1, this);

																									nc.addDebugInfo(
																										"3x2 bottom middle clue (ccc = " + 
																											createClueCount + ")");

																									selectedNumberClue = nc;
																									return "3x2 case 3";
																								}
																								else
																								{
																									nc = new NumberClue(
																										NumberClueCreationMethod.cm3x2Clues,
																										l5.Col,
																										l5.Row, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.LeftLine, 
																										2, this);

																									nc.addDebugInfo(
																										"3x2 bottom right clue left line=2 (ccc = " + 
																											createClueCount + ")");

																									selectedNumberClue = nc;
																									return "3x2 case 4";
																								}
																							}

																							// n was 2: a top-right clue, followed by either a
																							// bottom-middle or a bottom-right clue.
																							nc = new NumberClue(
																								NumberClueCreationMethod.cm3x2Clues,
																								l4.Col,
																								l4.Row, this);
																							nc.addSolutionLengthAndExtend(
																								NumberClueSelection.LeftLine, 
																								2, this);

																							nc.addDebugInfo(
																								"3x2 top right clue left line=2 (ccc = " + 
																									createClueCount + ")");

																							n = randomNumber(1);
																							if (n == 0)
																							{
																								nc = new NumberClue(
																									NumberClueCreationMethod.cm3x2Clues,
																									l6b.Col,
																									l6b.Row, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.LeftLine, 
																									1, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.RightLine, 
																									1, this);

																								nc.addDebugInfo(
																									"3x2 bottom middle clue (ccc = " + 
																										createClueCount + ")");

																								selectedNumberClue = nc;
																								return "3x2 case 5";
																							}
																							else
																							{
																								nc = new NumberClue(
																									NumberClueCreationMethod.cm3x2Clues,
																									l5.Col,
																									l5.Row, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.LeftLine, 
																									2, this);

																								nc.addDebugInfo(
																									"3x2 bottom right clue left line=2 (ccc = " + 
																										createClueCount + ")");

																								selectedNumberClue = nc;
																								return "3x2 case 6";
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return null;
		}

		private string create2x3Clues()
		{
			// Column version of create3x2Clues: left column cr, l9, l6b and right column l3, l5,
			// l7, two wide and three tall, with all ten outer neighbours off the grid or covered.
			for (int c = 0; c < cols; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					ColRow cr = new ColRow(c, r);
					if (isSquareEmpty(cr))
					{
						// check surrounds

						ColRow l0 = nextSquareLeftFrom(cr);
						if (l0 == null || isSquareNotRealOrIsTaken(l0))
						{
							ColRow l1 = nextSquareUpFrom(cr);
							if (l1 == null || isSquareNotRealOrIsTaken(l1))
							{
								ColRow l3 = nextSquareRightFrom(cr);
								if (l3 != null && isSquareEmpty(l3))
								{
									ColRow l2 = nextSquareUpFrom(l3);
									if (l2 == null || isSquareNotRealOrIsTaken(l2))
									{
										ColRow l4 = nextSquareRightFrom(l3);
										if (l4 == null || isSquareNotRealOrIsTaken(l4))
										{
											ColRow l5 = nextSquareDownFrom(l3);
											if (l5 != null && isSquareEmpty(l5))
											{
												ColRow l4b = nextSquareRightFrom(l5);
												if (l4b == null || isSquareNotRealOrIsTaken(l4b))
												{
													ColRow l7 = nextSquareDownFrom(l5);
													if (l7 != null && isSquareEmpty(l7))
													{
														ColRow l6 = nextSquareRightFrom(l7);
														if (l6 == null || isSquareNotRealOrIsTaken(l6))
														{
															ColRow l7b = nextSquareDownFrom(l7);
															if (l7b == null || isSquareNotRealOrIsTaken(l7b))
															{
																ColRow l6b = nextSquareLeftFrom(l7);
																if (l6b != null && isSquareEmpty(l6b))
																{
																	ColRow l11 = nextSquareDownFrom(l6b);
																	if (l11 == null || isSquareNotRealOrIsTaken(l11))
																	{
																		ColRow l10 = nextSquareLeftFrom(l6b);
																		if (l10 == null || isSquareNotRealOrIsTaken(l10))
																		{
																			ColRow l9 = nextSquareUpFrom(l6b);
																			if (l9 != null && isSquareEmpty(l9))
																			{
																				ColRow l9b = nextSquareLeftFrom(l9);
																				if (l9b == null || isSquareNotRealOrIsTaken(l9b))
																				{
																					// Up from l9 must reach cr, and right from l9 must
																					// reach l5, which ties the middle squares of both
																					// columns into the block.
																					ColRow crCheck = nextSquareUpFrom(l9);
																					if (crCheck != null && crCheck.Equals(cr))
																					{
																						crCheck = nextSquareRightFrom(l9);
																						if (crCheck != null && crCheck.Equals(l5))
																						{
																							NumberClue nc;
																							int n = randomNumber(2);

																							if (n == 0)
																							{																							
																								nc = new NumberClue(
																									NumberClueCreationMethod.cm2x3Clues,
																									cr.Col,
																									cr.Row, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.DownLine, 
																									2, this);
																								nc.addDebugInfo(
																									"2x3 left top clue down line=2 (ccc = " + 
																										createClueCount + ")");

																								n = randomNumber(1);
																								if (n == 0)
																								{
																									nc = new NumberClue(
																										NumberClueCreationMethod.cm2x3Clues,
																										l3.Col,
																										l3.Row, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.DownLine, 
																										2, this);

																									nc.addDebugInfo(
																										"2x3 right top clue down line=2 (ccc = " + 
																											createClueCount + ")");

																									selectedNumberClue = nc;
																									return "2x3 case 0";
																								}
																								else
																								{
																									nc = new NumberClue(
																										NumberClueCreationMethod.cm2x3Clues,
																										l5.Col,
																										l5.Row, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.UpLine, 
																										1, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.DownLine, 
																										1, this);

																									nc.addDebugInfo(
																										"2x3 right middle clue (ccc = " + 
																											createClueCount + ")");

																									selectedNumberClue = nc;
																									return "2x3 case 1";
																								}
																							}

																							if (n == 1)
																							{
																								nc = new NumberClue(
																									NumberClueCreationMethod.cm2x3Clues,
																									l9.Col,
																									l9.Row, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.UpLine, 
																									1, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.DownLine, 
																									1, this);

																								nc.addDebugInfo(
																									"2x3 left middle clue (ccc = " + 
																										createClueCount + ")");

																								n = randomNumber(2);
																								if (n == 0)
																								{
																									nc = new NumberClue(
																										NumberClueCreationMethod.cm2x3Clues,
																										l3.Col,
																										l3.Row, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.DownLine, 
																										2, this);

																									nc.addDebugInfo(
																										"2x3 right top clue (ccc = " + 
																											createClueCount + ")");

																									selectedNumberClue = nc;
																									return "2x3 case 2";
																								}
																								else if (n == 1)
																								{
																									nc = new NumberClue(
																										NumberClueCreationMethod.cm2x3Clues,
																										l5.Col,
																										l5.Row, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.UpLine, 
																										1, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.DownLine, 
																										1, this);

																									nc.addDebugInfo(
																										"2x3 right middle clue (ccc = " + 
																											createClueCount + ")");

																									selectedNumberClue = nc;
																									return "2x3 case 3";
																								}
																								else
																								{
																									nc = new NumberClue(
																										NumberClueCreationMethod.cm2x3Clues,
																										l7.Col,
																										l7.Row, this);
																									nc.addSolutionLengthAndExtend(
																										NumberClueSelection.UpLine, 
																										2, this);

																									nc.addDebugInfo(
																										"2x3 right bottom clue (ccc = " + 
																											createClueCount + ")");

																									selectedNumberClue = nc;
																									return "2x3 case 4";
																								}
																							}

																							// n was 2: a bottom-left clue, followed by either a
																							// right-middle or a right-bottom clue.
																							nc = new NumberClue(
																								NumberClueCreationMethod.cm2x3Clues,
																								l6b.Col,
																								l6b.Row, this);
																							nc.addSolutionLengthAndExtend(
																								NumberClueSelection.UpLine, 
																								2, this);

																							nc.addDebugInfo(
																								"2x3 left bottom clue (ccc = " + 
																									createClueCount + ")");

																							n = randomNumber(1);
																							if (n == 0)
																							{
																								nc = new NumberClue(
																									NumberClueCreationMethod.cm2x3Clues,
																									l5.Col,
																									l5.Row, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.UpLine, 
																									1, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.DownLine, 
																									1, this);

																								nc.addDebugInfo(
																									"2x3 right middle clue (ccc = " + 
																										createClueCount + ")");

																								selectedNumberClue = nc;
																								return "2x3 case 5";
																							}
																							else
																							{
																								nc = new NumberClue(
																									NumberClueCreationMethod.cm2x3Clues,
																									l7.Col,
																									l7.Row, this);
																								nc.addSolutionLengthAndExtend(
																									NumberClueSelection.UpLine, 
																									2, this);

																								nc.addDebugInfo(
																									"2x3 right bottom clue (ccc = " + 
																										createClueCount + ")");

																								selectedNumberClue = nc;
																								return "2x3 case 6";
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// A coin flip picks a forward scan from column 0 or a backward scan from the last column.
		/// The first uncovered square where the snuggle test succeeds gets the clue.
		/// </summary>
		private string createSnuggleClue()
		{
			// get search direction 0 to 1
			int n = randomNumber(1);
			string debugInfo = null;
			
			// search left to right
			if (n == 0)
			{
				for (int c = 0; c <  cols; c++)
				{
					for (int r = 0; r < rows; r++)
					{
						if (!isSquareTakenByClue(c, r))
						{
							debugInfo = createSnuggleClue(c, r);
							if (debugInfo != null)
								return debugInfo;
						}
					}
				}
			}
			else
			{
				// search right to left
				for (int c = cols - 1; c >= 0; c--)
				{
					for (int r = rows - 1; r >= 0; r--)
					{
						if (!isSquareTakenByClue(c, r))
						{
							debugInfo = createSnuggleClue(c, r);
							if (debugInfo != null)
								return debugInfo;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Measures the free run from the square in each direction, through teleports, up to the
		/// edge or the first covered square. Every square on a run must have both of its side
		/// neighbours off the grid or covered; a single empty side square fails the test. On
		/// success a clue is made whose four lines cover exactly those runs, which may all be zero.
		/// </summary>
		private string createSnuggleClue(int c, int r)
		{
			// up
			ColRow centre = new ColRow(c, r);
			int uplen = 0;

			ColRow current;
			for (current = nextSquareUpFromIfFree(centre,
				 SquareCheck.IsSquareTakenByClue); current != null; 
				 current = nextSquareUpFromIfFree(current,
				 SquareCheck.IsSquareTakenByClue))
			{
				uplen++;
				
				// The up and down runs check left and right neighbours; the left and right runs
				// below check up and down neighbours.
				ColRow left = nextSquareLeftFrom(current);
				if (left != null)
					if (isSquareEmpty(left))
						return null;

				ColRow right = nextSquareRightFrom(current);
				if (right != null)
					if (isSquareEmpty(right))
						return null;
			}

			// down
			int downlen = 0;
			for (current = nextSquareDownFromIfFree(centre,
				 SquareCheck.IsSquareTakenByClue); current != null; 
				 current = nextSquareDownFromIfFree(current,
				 SquareCheck.IsSquareTakenByClue))
			{
				downlen++;

				ColRow left = nextSquareLeftFrom(current);
				if (left != null)
					if (isSquareEmpty(left))
						return null;

				ColRow right = nextSquareRightFrom(current);
				if (right != null)
					if (isSquareEmpty(right))
						return null;
			}

			// left
			int leftLen = 0;
			for (current = nextSquareLeftFromIfFree(centre,
				 SquareCheck.IsSquareTakenByClue); current != null; 
				 current = nextSquareLeftFromIfFree(current,
				 SquareCheck.IsSquareTakenByClue))
			{
				leftLen++;

				ColRow up = nextSquareUpFrom(current);
				if (up != null)
					if (isSquareEmpty(up))
						return null;

				ColRow down = nextSquareDownFrom(current);
				if (down != null)
					if (isSquareEmpty(down))
						return null;
			}

			// right
			int rightLen = 0;
			for (current = nextSquareRightFromIfFree(centre,
				 SquareCheck.IsSquareTakenByClue); current != null; 
				 current = nextSquareRightFromIfFree(current,
				 SquareCheck.IsSquareTakenByClue))
			{
				rightLen++;

				ColRow up = nextSquareUpFrom(current);
				if (up != null)
					if (isSquareEmpty(up))
						return null;

				ColRow down = nextSquareDownFrom(current);
				if (down != null)
					if (isSquareEmpty(down))
						return null;
			}

			// Example: runs of up 0, down 2, left 1 and right 0 give a clue with a down line of 2
			// and a left line of 1, covering three squares besides its number square.
			NumberClue nc = new NumberClue(
				NumberClueCreationMethod.cmSnuggleClue, c, r, this);

			nc.addSolutionLengthAndExtend(NumberClueSelection.LeftLine, leftLen, this);
			nc.addSolutionLengthAndExtend(NumberClueSelection.RightLine, rightLen, this);
			nc.addSolutionLengthAndExtend(NumberClueSelection.UpLine, uplen, this);
			nc.addSolutionLengthAndExtend(NumberClueSelection.DownLine, downlen, this);
			nc.addDebugInfo("(ccc = " + createClueCount + ")");

			selectedNumberClue = nc;

			return "Snuggle";
		}

		/// <summary>
		/// While there are no more clues than teleport pairs, first tries to place a clue in line
		/// with a random teleport end. Otherwise it starts from a random square, takes the next
		/// uncovered square in row-major order and builds a large clue there. It always returns a
		/// description.
		/// </summary>
		private string createLargeClue()
		{
            // A copy, so pairs can be removed as they are tried without changing the board.
            List<TeleportPair> checkTeleports =
                new List<TeleportPair>(teleportPairs);

            //For each teleport that is not adjacent too another
            if (NumberOfClues <= checkTeleports.Count)
            {
                while (checkTeleports.Count > 0)
                {
                    // Pairs are drawn at random without repeats, and for each pair the first end
                    // is tried before the second.
                    int tcindex = randomNumber(checkTeleports.Count - 1);
                    TeleportPair tcp = checkTeleports[tcindex];
                    checkTeleports.RemoveAt(tcindex);

                    // emptySpaceAlignedIfNoneAlready gives a free square in line with this
                    // teleport end, or null when that end is not suitable.
                    ColRow cr = emptySpaceAlignedIfNoneAlready(tcp.Teleport1, tcp.Orientation);
                    if (cr != null)
                    {
						string orientationLetter = "H";
						if (tcp.Orientation == TeleportOrientation.VERTICAL)
							orientationLetter = "V";

						string debugInfo = "Large TP " +orientationLetter + "(" +
							tcp.Teleport1.Position.Col + "," + 
							tcp.Teleport1.Position.Row + ") (ccc = " +
							createClueCount + ")";
						createLargeClue(cr.Col, cr.Row, 
							NumberClueCreationMethod.cmLargeTPClue,
							debugInfo);
						return debugInfo;
                    }
                    cr = emptySpaceAlignedIfNoneAlready(tcp.Teleport2, tcp.Orientation);
                    if (cr != null)
                    {
						string orientationLetter = "H";
						if (tcp.Orientation == TeleportOrientation.VERTICAL)
							orientationLetter = "V";

						string debugInfo = "Large TP " +orientationLetter + "(" +
							tcp.Teleport2.Position.Col + "," + 
							tcp.Teleport2.Position.Row + ") (ccc = " +
							createClueCount + ")";
                        createLargeClue(cr.Col, cr.Row, 
							NumberClueCreationMethod.cmLargeTPClue,
							debugInfo);
                        return debugInfo;
                    }
                }
            }


            // Random start for the fallback scan: n is a column from 0 to cols-1 and m a row from
            // 0 to rows-1.
            int n = randomNumber(cols - 1);
            int m = randomNumber(rows - 1);

            // Walks forward along a row and then on to the next row, wrapping, until an uncovered
            // square is found.
            while (isSquareTakenByClue(n, m))
            {
                n++;
                if (n >= cols)
                {
                    n = 0;
                    m++;
                    if (m >= cols)
                        m = 0;
                }
            }

			createLargeClue(n, m, 
				NumberClueCreationMethod.cmLargeClue,
				"(ccc = " + createClueCount + ")");

            return "Large";
        }

		/// <summary>
		/// Tries free squares from (c,r) onward, each with freshly drawn lengths, and keeps the
		/// first clue that covers at least two squares without leaving an empty blocked square. The
		/// first square's attempt is remembered as a fallback. When the scan comes back round to
		/// it, the fallback is built there, even if it covers fewer than two squares or blocks one.
		/// </summary>
		private void createLargeClue(int c, int r, 
			NumberClueCreationMethod cm, string debugInfo)
		{
            int[] best = null;
			int cbest = -1;
            int rbest = -1;
			int[] res;

            do
			{
				res = createClueLengths(c, r, cm, false);
				// A random subset of directions may give fewer than two squares, so a second try
				// uses all four directions with a larger tally.
				if (res[0] + res[1] + res[2] + res[3] < 2)
					res = createClueLengths(c, r, cm, true);
                    if (res[0] + res[1] + res[2] + res[3] > 1)
                    {
                        NumberClue nc = new NumberClue(cm, 
                                                       c, r, this);
                        nc.addSolutionLengthAndExtend(
                            NumberClueSelection.UpLine, res[0], this);
                        nc.addSolutionLengthAndExtend(
                            NumberClueSelection.DownLine, res[1], this);
                        nc.addSolutionLengthAndExtend(
                            NumberClueSelection.LeftLine, res[2], this);
                        nc.addSolutionLengthAndExtend(
                            NumberClueSelection.RightLine, res[3], this);

						nc.addDebugInfo(debugInfo);

						// A clue that would strand an empty square is removed again; removeClue
						// frees its squares.
						if (isASquareEmptyAndBlocked())
                        {
                            removeClue(nc);
                            if (best == null)
                            {
                                best = res;
                                cbest = c;
                                rbest = r;
                            }
                        }
                        else
                        {
                            selectedNumberClue = nc;
                            return;
                        }

                    }
                    else
                    {
                        if (best == null)
                        {
                            best = res;
                            cbest = c;
                            rbest = r;
                        }
                    }

				
				// find next free square
				for (;;)
				{
					// Moves on to the next uncovered square. The loop ends because the fallback
					// square is still uncovered, every rejected clue having been removed.
					c++;
					if (c >= cols)
					{
						c = 0;
						r++;
						if (r >= cols)
							r = 0;
					}
					if (!isSquareTakenByClue(c, r))
						break;
				}

			} while (c != cbest || r != rbest);

			// The fallback lengths were drawn when the board looked as it does now, since every
			// rejected clue was removed.
			NumberClue nc2 = new NumberClue(cm, 
				cbest, rbest, this);
			nc2.addSolutionLengthAndExtend(
				NumberClueSelection.UpLine, best[0], this);
			nc2.addSolutionLengthAndExtend(
				NumberClueSelection.DownLine, best[1], this);
			nc2.addSolutionLengthAndExtend(
				NumberClueSelection.LeftLine, best[2], this);
			nc2.addSolutionLengthAndExtend(
				NumberClueSelection.RightLine, best[3], this);

			nc2.addDebugInfo(debugInfo);

			selectedNumberClue = nc2;
		}

		/// <summary>
		/// Draws line lengths for a clue at (c,r) and returns them as up, down, left, right in
		/// indexes 0 to 3. A total tally is shared out over the chosen directions in order: each
		/// takes as much as remains, limited by its distance to the grid edge and by the free run
		/// of squares.
		/// </summary>
		private int[] createClueLengths(int c, int r,
									    NumberClueCreationMethod cm,
										bool useAllDirections)
		{
			int[] result = new int[4];

			// The tally is rows - 3 plus 0 to 7, capped at MAX_CLUE_NUMBER, so on 8 rows it is 5
			// to 12. The all-directions retry uses rows + 2 without the cap.
			int tally = rows - 3 + randomNumber(7);
			if (tally > MAX_CLUE_NUMBER)
				tally = MAX_CLUE_NUMBER;
			NumberClueSelection[] dirs = null;
			if (useAllDirections)
			{
				dirs = getAllDirectionsRandom();
				tally = rows + 2;
			}
			else
			{
				dirs = getRandomDirections();
			}

			int newTally = tally;

			// for each direction
			for (int i = 0; i < dirs.Length; i++)
			{
				NumberClueSelection d = dirs[i];

				int tryLength = newTally;

				
				// This is the edge distance on the plain grid; teleports are not considered here,
				// though the walk below follows them.
				int boundLength = 0;
				if (d == NumberClueSelection.LeftLine)
					boundLength = c;
				if (d == NumberClueSelection.RightLine)
					boundLength = cols - c - 1;
				if (d == NumberClueSelection.UpLine)
					boundLength = r;
				if (d == NumberClueSelection.DownLine)
					boundLength = rows - r - 1;


				if (!useAllDirections)
				{
					// In random mode the limit shrinks by 0 to 2, which can bring it to 0 or
					// below, in which case that direction gets nothing.
					boundLength = boundLength - randomNumber(2);
				}

				if (boundLength < tryLength)
					tryLength = boundLength;


				int ttally = 0;
				ColRow cr = new ColRow(c, r);
				// Walks one free square at a time and stops early at an edge or a covered square,
				// so ttally ends as the number of squares actually free.
				for (; ttally < tryLength; ttally++)
				{
					if (d == NumberClueSelection.UpLine)
					{
						cr = nextSquareUpFromIfFree(cr,
							SquareCheck.IsSquareTakenByClue);
						if (cr == null)
							break;
					}
					else if (d == NumberClueSelection.DownLine)
					{
						cr = nextSquareDownFromIfFree(cr,
							SquareCheck.IsSquareTakenByClue);
						if (cr == null)
							break;
					}
					else if (d == NumberClueSelection.LeftLine)
					{
						cr = nextSquareLeftFromIfFree(cr,
							SquareCheck.IsSquareTakenByClue);
						if (cr == null)
							break;
					}
					else if (d == NumberClueSelection.RightLine)
					{
						cr = nextSquareRightFromIfFree(cr,
							SquareCheck.IsSquareTakenByClue);
						if (cr == null)
							break;
					}

					if (isSquareTakenByClue(cr.Col, cr.Row))
					{
						break;
					}
				}

				if (ttally > 0)
				{
					if (d == NumberClueSelection.UpLine)
						result[0] = ttally;
					else if (d == NumberClueSelection.DownLine)
						result[1] = ttally;
					else if (d == NumberClueSelection.LeftLine)
						result[2] = ttally;
					else if (d == NumberClueSelection.RightLine)
						result[3] = ttally;

					// Example: on an 8x8 grid with c = 2, r = 5, tally 7 and directions right then
					// up, right is limited to 5 - 1 = 4 and walks 4, leaving 3. Up is then limited
					// to 3, giving result[3] = 4 and result[0] = 3.
					newTally = newTally - ttally;
				}
			}

			return result;
		}

		/// <summary>
		/// Checks clues whose number square lies on each grid edge in turn (left, right, top,
		/// bottom), skipping clues made by the 2x2 strategy. It looks for cases where two of the
		/// number square's neighbours are off the grid or other number squares and the nearby
		/// squares hold no teleports of the orientations checked. The first match is moved along
		/// one of its lines by moveNumberClue and its description returned; null means nothing
		/// matched.
		/// </summary>
		private string adjustToPreventBlocking()
		{
			NumberClue nc;

			// bad LHS vertical
			for  (int r = 0; r < rows; r++)
			{
				int c = 0;
				nc = whichClueIfAnyHasThisPosition(c, r);
				if (nc != null && 
					nc.CreationMethod != NumberClueCreationMethod.cm2x2Clues)
				{
					// Left edge with the squares above and below both unusable: the clue slides
					// right along its right line.
					if (isSquareNotRealOrCluePosition(c, r - 1) &&
						isSquareNotRealOrCluePosition(c, r + 1) &&
						!hasTeleportPair(c, r - 1, TeleportOrientation.HORIZONTAL) &&
						!hasTeleportPair(c, r, TeleportOrientation.HORIZONTAL))
					{
						return moveNumberClue(nc, nc.RightLength, 
							NumberClueSelection.RightLine);
					}
					// Left edge with the squares above and to the right unusable: it slides down
					// along its down line.
					if (isSquareNotRealOrCluePosition(c, r - 1) &&
						isSquareNotRealOrCluePosition(c + 1, r))
					{
						if (!hasTeleportPair(c, r - 1, TeleportOrientation.HORIZONTAL))
							if (!hasTeleportPair(c, r, TeleportOrientation.VERTICAL))
								return moveNumberClue(nc, nc.DownLength, 
									NumberClueSelection.DownLine);
					}
					// Left edge with the squares below and to the right unusable: it slides up
					// along its up line.
					if (isSquareNotRealOrCluePosition(c, r + 1) &&
						isSquareNotRealOrCluePosition(c + 1, r))
					{
						if (!hasTeleportPair(c, r, TeleportOrientation.HORIZONTAL))
							if (!hasTeleportPair(c, r, TeleportOrientation.VERTICAL))
								return moveNumberClue(nc, nc.UpLength, 
									NumberClueSelection.UpLine);
					}
				}
			}

			// bad RHS vertical
			for  (int r = 0; r < rows; r++)
			{
				int c = cols - 1;
				nc = whichClueIfAnyHasThisPosition(c, r);
				if (nc != null && 
					nc.CreationMethod != NumberClueCreationMethod.cm2x2Clues)
				{
					// The right edge mirrors the left: above and below unusable slides left, above
					// and left unusable slides down, below and left unusable slides up.
					if (isSquareNotRealOrCluePosition(c, r - 1) &&
						isSquareNotRealOrCluePosition(c, r + 1))
					{
						if (!hasTeleportPair(c, r - 1, TeleportOrientation.HORIZONTAL))
							if (!hasTeleportPair(c, r, TeleportOrientation.HORIZONTAL))
								return moveNumberClue(nc, nc.LeftLength, 
									NumberClueSelection.LeftLine);
					}
					if (isSquareNotRealOrCluePosition(c, r - 1) &&
						isSquareNotRealOrCluePosition(c - 1, r))
					{
						if (!hasTeleportPair(c, r - 1, TeleportOrientation.HORIZONTAL))
							if (!hasTeleportPair(c - 1, r, TeleportOrientation.VERTICAL))
								return moveNumberClue(nc, nc.DownLength, 
									NumberClueSelection.DownLine);
					}
					if (isSquareNotRealOrCluePosition(c, r + 1) &&
						isSquareNotRealOrCluePosition(c - 1, r))
					{
						if (!hasTeleportPair(c, r, TeleportOrientation.HORIZONTAL))
							if (!hasTeleportPair(c - 1, r, TeleportOrientation.VERTICAL))
								return moveNumberClue(nc, nc.UpLength, 
									NumberClueSelection.UpLine);
					}
				}
			}

			// bad top horizontal
			for  (int c = 0; c < cols; c++)
			{
				int r = 0;
				nc = whichClueIfAnyHasThisPosition(c, r);
				if (nc != null && 
					nc.CreationMethod != NumberClueCreationMethod.cm2x2Clues)
				{
					// Top edge: left and right unusable slides down, left and below unusable
					// slides right, right and below unusable slides left.
					if (isSquareNotRealOrCluePosition(c - 1, r) &&
						isSquareNotRealOrCluePosition(c + 1, r))
					{
						if (!hasTeleportPair(c - 1, r, TeleportOrientation.VERTICAL))
							if (!hasTeleportPair(c, r, TeleportOrientation.VERTICAL))
								return moveNumberClue(nc, nc.DownLength, 
									NumberClueSelection.DownLine);
					}
					if (isSquareNotRealOrCluePosition(c - 1, r) &&
						isSquareNotRealOrCluePosition(c, r + 1))
					{
						if (!hasTeleportPair(c - 1, r, TeleportOrientation.VERTICAL))
							if (!hasTeleportPair(c, r, TeleportOrientation.HORIZONTAL))
								return moveNumberClue(nc, nc.RightLength, 
									NumberClueSelection.RightLine);
					}
					if (isSquareNotRealOrCluePosition(c + 1, r) &&
						isSquareNotRealOrCluePosition(c, r + 1))
					{
						if (!hasTeleportPair(c, r, TeleportOrientation.VERTICAL))
							if (!hasTeleportPair(c, r, TeleportOrientation.HORIZONTAL))
								return moveNumberClue(nc, nc.LeftLength, 
									NumberClueSelection.LeftLine);
					}
				}
			}

			// bad bottom horizontal
			for  (int c = 0; c < cols; c++)
			{
				int r = rows - 1;
				nc = whichClueIfAnyHasThisPosition(c, r);
				if (nc != null && 
					nc.CreationMethod != NumberClueCreationMethod.cm2x2Clues)
				{
					// Bottom edge: left and right unusable slides up, left and above unusable
					// slides right, right and above unusable slides left.
					if (isSquareNotRealOrCluePosition(c - 1, r) &&
						isSquareNotRealOrCluePosition(c + 1, r))
					{
						if (!hasTeleportPair(c - 1, r, TeleportOrientation.VERTICAL))
							if (!hasTeleportPair(c, r, TeleportOrientation.VERTICAL))
								return moveNumberClue(nc, nc.UpLength, 
									NumberClueSelection.UpLine);
					}
					if (isSquareNotRealOrCluePosition(c - 1, r) &&
						isSquareNotRealOrCluePosition(c, r - 1))
					{
						if (!hasTeleportPair(c - 1, r, TeleportOrientation.VERTICAL))
							if (!hasTeleportPair(c, r - 1, TeleportOrientation.HORIZONTAL))
								return moveNumberClue(nc, nc.RightLength, 
									NumberClueSelection.RightLine);
					}
					if (isSquareNotRealOrCluePosition(c + 1, r) &&
						isSquareNotRealOrCluePosition(c, r - 1))
					{
						if (!hasTeleportPair(c, r, TeleportOrientation.VERTICAL))
							if (!hasTeleportPair(c, r - 1, TeleportOrientation.HORIZONTAL))
								return moveNumberClue(nc, nc.LeftLength, 
									NumberClueSelection.LeftLine);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Rebuilds a clue further along one of its own lines. It moves n squares, where n is drawn
		/// from 1 to maxLength - 1 when maxLength is above 1, is 1 when maxLength is 1, and is 0
		/// when maxLength is 0. Each step shortens the line in that direction and lengthens the
		/// opposite line, so the total length stays the same.
		/// </summary>
		private string moveNumberClue(NumberClue nc,
			int maxLength,
			NumberClueSelection lineDir)
		{
			int amountToMove = maxLength;
			if (amountToMove > 1)
				amountToMove--;

			// Example: maxLength 4 gives amountToMove 3 and n from 1 to 3. maxLength 0 gives
			// randomNumber(0, 0) = 0, which rebuilds the clue where it was.
			int n = randomNumber(Math.Min(1, amountToMove), amountToMove);

			int nc_col = nc.Col;
			int nc_row = nc.Row;

			int nc_up = nc.UpLength;
			int nc_down = nc.DownLength;
			int nc_left = nc.LeftLength;
			int nc_right = nc.RightLength;

			NumberClueCreationMethod ncMethod = nc.CreationMethod;
			// The clue's values are read before removeClue so the clue can be rebuilt from them.
			string debugInfo = nc.getDebugInfo();

			removeClue(nc);

			ColRow cr = new ColRow(nc_col, nc_row);

			int newCol = nc_col;
			int newRow = nc_row;


			string moveDir = "";

			if (lineDir == NumberClueSelection.UpLine)
			{
				moveDir = " AU=";
				for (int i = 0; i < n; i++)
				{
					cr = nextSquareUpFrom(cr);
					if (cr == null)
						break;
					newCol = cr.Col;
					newRow = cr.Row;

					nc_up--;
					nc_down++;
				}
			}
			else if (lineDir == NumberClueSelection.DownLine)
			{
				moveDir = " AD=";
				for (int i = 0; i < n; i++)
				{
					cr = nextSquareDownFrom(cr);
					if (cr == null)
						break;
					newCol = cr.Col;
					newRow = cr.Row;

					nc_down--;
					nc_up++;
				}
			}
			else if (lineDir == NumberClueSelection.LeftLine)
			{
				moveDir = " AL=";
				for (int i = 0; i < n; i++)
				{
					cr = nextSquareLeftFrom(cr);
					if (cr == null)
						break;
					newCol = cr.Col;
					newRow = cr.Row;

					nc_left--;
					nc_right++;
				}
			}
			else if (lineDir == NumberClueSelection.RightLine)
			{
				moveDir = " AR=";
				for (int i = 0; i < n; i++)
				{
					cr = nextSquareRightFrom(cr);
					if (cr == null)
						break;
					newCol = cr.Col;
					newRow = cr.Row;

					nc_right--;
					nc_left++;
				}
			}
			
            // The rebuilt clue is marked cmMoveClue, so a later adjustToPreventBlocking pass may
            // move it again. Its old creation method survives only in the debug text.
            NumberClue newNC = new NumberClue(
                                NumberClueCreationMethod.cmMoveClue,
                                newCol, 
                                newRow, this);
			newNC.addSolutionLengthAndExtend(
					NumberClueSelection.UpLine, 
					nc_up, this);
				newNC.addSolutionLengthAndExtend(
					NumberClueSelection.DownLine, 
					nc_down, this);
				newNC.addSolutionLengthAndExtend(
					NumberClueSelection.LeftLine, 
					nc_left, this);
				newNC.addSolutionLengthAndExtend(
					NumberClueSelection.RightLine, 
					nc_right, this);

			newNC.addDebugInfo("original debug=" + debugInfo);

			string res = moveDir + newNC.Col + "," + newNC.Row + 
				" (ccc = " + createClueCount + ")";
			
			newNC.addDebugInfo(res);

			return res;
		}

		/// <summary>
		/// True if any clue reports that it could reach right past the square on an otherwise empty
		/// grid. emptySpaceAlignedIfNoneAlready uses these four helpers to skip a teleport side
		/// that another clue could already reach.
		/// </summary>
		private bool couldClueReachRightPastPosOnBlankGrid(ColRow pos)
		{
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];

				if (nc.clueCouldReachRightPastPosOnBlankGrid(pos, this))
					return true;
			}

			return false;
		}

		private bool couldClueReachUpPastPosOnBlankGrid(ColRow pos)
		{
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];

				if (nc.clueCouldReachUpPastPosOnBlankGrid(pos, this))
					return true;
			}

			return false;
		}

		private bool couldClueReachDownPastPosOnBlankGrid(ColRow pos)
		{
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];

				if (nc.clueCouldReachDownPastPosOnBlankGrid(pos, this))
					return true;
			}

			return false;
		}

		private bool couldClueReachLeftPastPosOnBlankGrid(ColRow pos)
		{
			for (int i = 0; i < clues.Count; i++)
			{
				NumberClue nc = clues[i];

				if (nc.clueCouldReachLeftPastPosOnBlankGrid(pos, this))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the first failing check as a SquareCheckResult, or PASSED. A null square gives
		/// NULL_GIVEN. For the clue-or-player check the clue test runs first, so a square with both
		/// reports SquareTakenByClue. Any other SquareCheck value passes.
		/// </summary>
		private SquareCheckResult performPosCheck(ColRow pos,
			SquareCheck check, Player[] players)
		{
			//
			// Always Check if the square is null as this will  'probably'
			// mean that the next square in the direction given 
			// is off.  
			//
			if (pos == null)
				return SquareCheckResult.NULL_GIVEN;

			// 
			// Check if the square is taken by an existing clue
			//
			if (check == SquareCheck.IsSquareTakenByClue)
			{
				if (isSquareTakenByClue(pos.Col, pos.Row))
					return SquareCheckResult.SquareTakenByClue;
			}

			//
			// Check if the square is taken by a player
			//
			else if (check == SquareCheck.IsSquareTakenByPlayer)
			{
				if (isSquareTakenByPlayer(pos.Col, pos.Row, players))
					return SquareCheckResult.SquareTakenByPlayer;
			}

			//
			// Check if the square is taken by a clue or player
			//
			else if (check == SquareCheck.IsSquareTakenByClueOrPlayer)
			{
				SquareCheckResult res2 =
					performPosCheck(pos, SquareCheck.IsSquareTakenByClue, players);

				if (res2 != SquareCheckResult.PASSED)
					return res2;

				res2 = performPosCheck(pos, SquareCheck.IsSquareTakenByPlayer, players);

				if (res2 != SquareCheckResult.PASSED)
					return res2;
			}
			//
			// Check if the given square is a clue position
			//
			else if (check == SquareCheck.IsSquareACluePosition)
			{
				if (isSquareCluePosition(pos.Col, pos.Row))
					return SquareCheckResult.SquareACluePosition;
			}

			//
			// Passed All Checks
			//
			return SquareCheckResult.PASSED;
		}

		private bool isCornerSquare(ColRow cr)
		{
			return isCornerSquare(cr.Col, cr.Row);

		}

		private bool isCornerSquare(int c, int r)
		{
			if ((c == 0 && r == 0) || (c == 0 && r == rows - 1) ||
				(c == cols - 1 && r == 0) || (c == cols - 1 && r == rows - 1))
				return true;
			else
				return false;
		}

		// Returns null if no value found
		private ColRow emptySpaceAlignedIfNoneAlready(Teleport t, 
									   				  TeleportOrientation to)
		{
            // For a vertical pair it looks along the teleport's row: leftward from the teleport
            // square, then rightward from the square to its right. For a horizontal pair it looks
            // upward from the teleport square, then downward from the square below. A side is used
            // only if no clue could already reach past it on a blank grid. The empty run on that
            // side is collected and a square from its far half returned.
            NumberClue nc;
            ColRow cr;

			if (to == TeleportOrientation.VERTICAL)
			{
				List<ColRow> spaces = new List<ColRow>();

				// Check To The Left of...
				cr = t.Position;
                if (!couldClueReachRightPastPosOnBlankGrid(cr))
                {
                    do
                    {
                        // If a square on the run is covered and the covering clue's Number is less
                        // than the run length so far plus one, the search ends with a pick from
                        // the run, provided the run is not empty. Any other covering clue stops
                        // this side.
                        nc = whichClueIfAnyTakesSquare(cr);
                        if (nc != null)
                        {
                            if (nc.Number < spaces.Count + 1)
                            {
                                if (spaces.Count > 0)
                                {
                                    //found worthwhile space to the left
                                    //Choose a square half way (or more)
                                    return chooseRandomSquareHalfWayOrGreater(
                                        spaces);
                                }
                            }
                            break;
                        }

                        spaces.Add(cr);
                        // The walk ends where the next square is off the grid or covered, leaving
                        // cr null.
                        cr = nextSquareLeftFromIfFree(cr,
                            SquareCheck.IsSquareTakenByClue);
                    } while (cr != null);

                    //Or there are spaces to the left to alight on
                    if (cr == null)
                        return chooseRandomSquareHalfWayOrGreater(
                            spaces);
                }

				// Check To The Right of...
				spaces = new List<ColRow>();

				cr = new ColRow(t.Position.Col + 1, t.Position.Row);
				if (!couldClueReachLeftPastPosOnBlankGrid(cr))
				{
					do
					{
						nc = whichClueIfAnyTakesSquare(cr);
						if (nc != null)
						{
							if (nc.Number < spaces.Count + 1)
							{
								if (spaces.Count > 0)
								{
									//found worthwhile space to the right
									//Choose a square half way (or more)
									return chooseRandomSquareHalfWayOrGreater(
										spaces);
								}
							}
							// On the second side, a covering clue that does not qualify ends the
							// whole search with null instead of moving on.
							return null;
						}

						spaces.Add(cr);
						cr = nextSquareRightFromIfFree(cr,
							SquareCheck.IsSquareTakenByClue);
					} while (cr != null);

					//Or there are spaces to the Right to alight on
					return chooseRandomSquareHalfWayOrGreater(
						spaces);
				}
			}
			else
			{
				List<ColRow> spaces = new List<ColRow>();

				// Check Above...
				cr = t.Position;
                if (!couldClueReachDownPastPosOnBlankGrid(cr))
                {
                    do
                    {
                        nc = whichClueIfAnyTakesSquare(cr);
                        if (nc != null)
                        {
                            if (nc.Number < spaces.Count + 1)
                            {
                                if (spaces.Count > 0)
                                {
                                    //found worthwhile space to the up
                                    //Choose a square half way (or more)
                                    return chooseRandomSquareHalfWayOrGreater(
                                        spaces);
                                }
                            }
                            break;
                        }

                        spaces.Add(cr);
                        cr = nextSquareUpFromIfFree(cr,
                            SquareCheck.IsSquareTakenByClue);
                    } while (cr != null);

                    //Or there are spaces to the up to alight on
                    if (cr == null)
                        return chooseRandomSquareHalfWayOrGreater(
                            spaces);
                }

				// Check Below...
				spaces = new List<ColRow>();

				cr = new ColRow(t.Position.Col, t.Position.Row + 1);
				if (!couldClueReachUpPastPosOnBlankGrid(cr))
				{
					do
					{
						nc = whichClueIfAnyTakesSquare(cr);
						if (nc != null)
						{
							if (nc.Number < spaces.Count + 1)
							{
								if (spaces.Count > 0)
								{
									//found worthwhile space to the down
									//Choose a square half way (or more)
									return chooseRandomSquareHalfWayOrGreater(
										spaces);
								}
							}
							return null;
						}

						spaces.Add(cr); cr =
							nextSquareDownFromIfFree(cr,
							SquareCheck.IsSquareTakenByClue);
					} while (cr != null);

					//Or there are spaces below to alight on
					return chooseRandomSquareHalfWayOrGreater(
						spaces);
				}
			}

			return null;
		}

		/// <summary>
		/// Picks an index from the middle of the list to its end; lists of four or fewer squares
		/// fall back to the last square. Example: 7 squares give maxSq 6 and minSq 3, so an index
		/// from 3 to 6; 4 squares give minSq 1, raised to 3, so index 3. The list must not be
		/// empty.
		/// </summary>
		private ColRow chooseRandomSquareHalfWayOrGreater(List<ColRow> sqs)
		{
			int maxSq = sqs.Count - 1;
			int minSq = maxSq / 2;

			if (minSq < 2)
				minSq = maxSq; // use default of last square if less than 2

			return sqs[randomNumber(minSq, maxSq)];
		}

		/// <summary>
		/// Places one pair of the given orientation. The first end is drawn from columns 0 to
		/// cols-2 and rows 0 to rows-2, so teleports never sit on the last row or column, and it
		/// skips forward past squares that already hold a pair of this orientation. The second end
		/// is searched for from a random square: each candidate is added, tested for a loop and
		/// removed again if one forms. After a full cycle with no success, no pair is added.
		/// </summary>
		private void generateTeleportPair(TeleportOrientation to)
		{
			int rndStartC = randomNumber(cols - 2);
			int rndStartR = randomNumber(rows - 2);

			while (hasTeleportPair(rndStartC, rndStartR, to))
			{
				rndStartC++;
				if (rndStartC >= cols - 1)
				{
					rndStartC = 0;
					rndStartR++;
					if (rndStartR >= rows - 1)
						rndStartR = 0;
				}
			}

            Teleport t1 = new Teleport(rndStartC, rndStartR);
            ColRow cr1 = new ColRow( rndStartC, rndStartR);

            ColRow cr2 = new ColRow(rndStartC + 1, rndStartR);

            ColRow cr3 = new ColRow(rndStartC, rndStartR + 1);

            // A horizontal pair needs its ends in different columns, and a vertical pair needs
            // them in different rows; the other coordinate may match.
            int rndTC2 = rndStartC;
            do
            {
                rndTC2 = randomNumber(cols - 2);
            } while (to == TeleportOrientation.HORIZONTAL && 
                     rndTC2 == rndStartC);
            int rndTR2 = rndStartR;
            do
            {
                rndTR2 = randomNumber(rows - 2);
            } while (to == TeleportOrientation.VERTICAL && 
                     rndTR2 == rndStartR);

            int c = rndTC2;
            int r = rndTR2;
            do
            {
                // Skips squares that already hold a pair of this orientation, and the first end
                // itself.
                if (hasTeleportPair(c, r, to) ||
                    t1.hasPosition(c, r))
                {
                    c++;
                    if (c >= cols - 1)
                    {
                        c = 0;
                        r++;
                        if (r >= rows - 1)
                            r = 0;
                    }
                    continue;
                }

                Teleport t2 = new Teleport(c, r);
                TeleportPair tp = new TeleportPair(t1, t2,
                                                   to);
                addTeleportPair(tp);

                // For a vertical pair, walking left from the square right of the first end and
                // walking right from the first end must both reach an edge. For a horizontal pair
                // the same must hold walking up from the square below the first end and walking
                // down from the first end. A walk that comes back to its start means the teleports
                // form an endless lane.
                if (to == TeleportOrientation.VERTICAL)
                {
                    if (!isTeleportLoopGoingInDirection(cr2,
                             NumberClueSelection.LeftLine) &&
                        !isTeleportLoopGoingInDirection(cr1,
                             NumberClueSelection.RightLine))
                    {
                        // Colour slots are taken only for pairs that are kept.
                        tp.TeleportColourIndex =
                            nextTeleportColourIndex(to);
                        return;
                    }
                }
                else
                {
                    if (!isTeleportLoopGoingInDirection(cr3,
                             NumberClueSelection.UpLine) &&
                        !isTeleportLoopGoingInDirection(cr1,
                             NumberClueSelection.DownLine))
                    {
                        tp.TeleportColourIndex =
                            nextTeleportColourIndex(to);
                        return;
                    }
                }

                removeTeleportPair(tp);

                c++;
                if (c >= cols - 1)
                {
                    c = 0;
                    r++;
                    if (r >= rows - 1)
                        r = 0;
                }
            } while (c != rndTC2 || r != rndTR2);
		}

		/// <summary>
		/// Repeats single steps in dir, following teleports, until it leaves the grid (null, no
		/// loop) or comes back to pos (a loop).
		/// </summary>
		private bool isTeleportLoopGoingInDirection(ColRow pos, NumberClueSelection dir)
		{
			ColRow cr = pos;
			do
			{
				if (dir == NumberClueSelection.UpLine)
                {
                    cr = nextSquareUpFrom(cr);
                }
                else if (dir == NumberClueSelection.DownLine)
                {
                    cr = nextSquareDownFrom(cr);
                }
                else if (dir == NumberClueSelection.LeftLine)
                {
                    cr = nextSquareLeftFrom(cr);
                }
                else
                {
                    cr = nextSquareRightFrom(cr);
                }	
			} while (cr != null && !cr.Equals(pos));

			return cr != null;
		}
	}
}
