/*
 * Builds a puzzle on a background thread that the constructor starts. Each attempt generates a
 * board with teleport pairs and adds clues until it is complete. It then retracts the clues and
 * checks that the hint engine can finish it using only line-extension and only-one-reachable
 * deductions. Each rejected board raises DiscardCount. The first accepted board is stored in
 * NewPuzzle before PuzzleIsReady becomes true.
 */
using System.Threading;

namespace LaserLogic
{
	class PuzzleGenerator
	{
		private LaserLogicGame game;
		private int puzzleSizeIndex;
		private int puzzleSize;
		private int nTeleportsToCreate;
		/// <summary>
		/// These volatile fields are written by the generator thread and read from the caller's
		/// thread.
		/// </summary>
		private volatile bool newPuzzleReady;
		private volatile int discardCount;
		private volatile bool aborted;
		private Puzzle puzzle;

		private Thread generateThread;

		public PuzzleGenerator(int psi, int ps, int nTPs, LaserLogicGame g)
		{
			puzzleSizeIndex = psi;
			puzzleSize = ps;
			nTeleportsToCreate = nTPs;
			game = g;
			generateThread = new Thread(new ThreadStart(createNewPuzzleRun));
			generateThread.Start();
		}

		public bool PuzzleIsReady
		{
			get { return newPuzzleReady; }
		}

		public int DiscardCount
		{
			get { return discardCount; }
		}

		public Puzzle NewPuzzle
		{
			get { return puzzle; }
		}

		public void abort()
		{
			aborted = true;
		}

		private void createNewPuzzleRun()
		{
			Thread thr = Thread.CurrentThread;
            thr.SetProcessorAffinity(4);
			// Abort is checked only here, between attempts, so an attempt that has started runs to
			// its end first.
			while (!aborted) // loop starts here
			{
				Puzzle p1 =
					new Puzzle(puzzleSizeIndex, puzzleSize, puzzleSize, game);
				p1.generateTeleportPairs(nTeleportsToCreate);
				while (!p1.isComplete())
				{
					p1.createClue(); // adds the next clue
				}
				// A board with any zero clue is rejected before the solving check.
				if (p1.numberOfZeroClues() > 0)
				{
					discardCount++;
				}
				else
				{
					// After retracting, every hint found is either applied with useHint or ends
					// the attempt as a discard.
					p1.retractAllClues();
					bool ok = true;
					while (ok)
					{
						Hint h = p1.findHint(true);

						if (h is HintSingleNoHintAvailable)
						{
							ok = false;
							discardCount++;
						}
						else if ((h is HintMultipleCluesIncorrect) ||
							 (h is HintSingleClueIncorrect) ||
							 (h is HintMultipleSquaresNotReachable) ||
							 (h is HintSingleSquareNotReachable))
						{
							// A hint reporting a wrong clue or an unreachable square means the
							// retracted board cannot be solved consistently.
							ok = false; // start again with a new puzzle
							discardCount++;
						}
						// single hint puzzle-helping function uses
						else if (h is HintMultipleLineMustExtend)
						{
							HintSingleLineMustExtend h1 = (HintSingleLineMustExtend)
								((HintMultipleLineMustExtend)h).selectRandomHint();
							h1.useHint(p1);
						}
						else if (h is HintSingleLineMustExtend)
						{
							((HintSingleLineMustExtend)h).useHint(p1);
						}
						else if (h is HintMultipleSquaresOnlyOneReachable)
						{
							HintSingleSquareOnlyOneReachable h1 = (HintSingleSquareOnlyOneReachable)
								((HintMultipleSquaresOnlyOneReachable)h).selectRandomHint();
							h1.useHint(p1);
						}
						else if (h is HintSingleSquareOnlyOneReachable)
						{
							((HintSingleSquareOnlyOneReachable)h).useHint(p1);
						}
						else
						{
							ok = false; // start again
							discardCount++;
						}

						// Clues are retracted again so the stored puzzle starts from the same
						// state the check began with.
						if (p1.isComplete())
						{
							p1.retractAllClues();
							// stop after good puzzle created
							puzzle = p1;
							newPuzzleReady = true;
							return;
						}
					}
				}
			} // loop ends here
		}
	}
}
