using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LaserLogic
{
    /// <summary>
    /// ChangeFirstIntToSecondIntChained is a class that represents a collection of
    /// ChangeFirstIntToSecondInt instances.
    /// 
    /// Whenever this class is updated, it determines whether its current 
    /// ChangeFirstIntToSecondInt is complete or not. If it is, it starts the next one in the 
    /// chain. 
    /// 
    /// When the final ChangeFirstIntToSecondInt is complete, it stops.
    /// </summary>
    class ChangeFirstIntToSecondIntChained
    {
        // The current object
        private ChangeFirstIntToSecondInt changer;

        // The collection of objects to process
        private List<ChangeFirstIntToSecondInt> changersToProcess = new List<ChangeFirstIntToSecondInt>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="c">The first object in the chain</param>
        public ChangeFirstIntToSecondIntChained(ChangeFirstIntToSecondInt c)
        {
            // The given changer becomes the current link and is not queued; the list holds only
            // the links after it. It must be non-null, because every member dereferences it.
            changer = c;
        }

        /// <summary>
        /// Returns the value stored in the first int of the current instance, the starting point for the 
        /// int transition
        /// </summary>
        public int FirstInt
        {
            // These properties report only the current link, so their values jump to the next
            // link's values when the chain advances.
            get { return changer.FirstInt; }
        }

        /// <summary>
        /// Returns the value stored in the second int of the current instance, the ending point for the 
        /// int transition  
        /// </summary>
        public int SecondInt
        {
            get { return changer.SecondInt; }
        }

        /// <summary>
        /// Porvides access to the current value of the current instance.
        /// </summary>
        public int Current
        {
            get { return changer.Current; }
        }


        /// <summary>
        /// Whether the current instance has not been started yet.
        /// </summary>
        public bool NotStarted
        {
            get { return changer.NotStarted; }
        }

        /// <summary>
        /// Allows access to the current instance's moving state. If it is true, the object is moving. If
        /// it is false, the object has either never been started (see Update) or it has already been stopped. 
        /// </summary>
        public bool Moving
        {
            get { return changer.Moving; }
        }

        /// <summary>
        /// Whether the current instance is complete.
        /// 
        /// Once the chain is exhausted, this stays true for the last ChangeFirstIntToSecondInt.
        /// </summary>
        public bool Complete
        {
            get { return changer.Complete; }
        }

        /// <summary>
        /// Adds a changer to the chain
        /// </summary>
        /// <param name="c">Another object to cycle through</param>
        public void addChanger(ChangeFirstIntToSecondInt c)
        {
            // Links run in the order added. A link added after the chain is exhausted still runs:
            // the last link stays complete, so the next update moves on to it.
            changersToProcess.Add(c);
        }


        /// <summary>
        /// Updates the changer - the integer goes through its cycle between the start and end values steadily
        /// as we call update
        /// </summary>
        /// <param name="gameTime"></param>
        public void update(GameTime gameTime )
        {
            // Update current, but only if still moving
            if (!changer.Complete)
            {
                changer.update(gameTime);
            }

            // This is checked again because the update above may have just completed the link,
            // which lets the chain advance in the same frame.
            if (!changer.Complete) return;
            if (changersToProcess.Count == 0)
            {
                // With nothing queued, the last link stays current and complete, so later updates
                // do nothing.
                return;
            }

            // Remove the front entry
            changer = changersToProcess[0];
            // The chain advances at most one link per call, even if the new link completes on its
            // first update.
            changersToProcess.RemoveAt(0);

            // Supply an update for the first cycle
            changer.update(gameTime);
        }



    }
}
