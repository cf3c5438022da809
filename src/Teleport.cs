using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
    /// <summary>
    /// One teleport on the board. Holds its position.
    /// </summary>
    public class Teleport
    {
        private ColRow myPosition;

        /// <summary>
        /// Constructor, sets position
        /// </summary>
        /// <param name="c">position x</param>
        /// <param name="r">position y</param>
        public Teleport(int c, int r)
        {
            myPosition = new ColRow(c, r);
        }

        /// <summary>
        /// get the position of this teleport
        /// </summary>
        public ColRow Position
        {
            get { return myPosition; }
        }

        /// <summary>
        /// is this teleport at position (c,r)?
        /// </summary>
        /// <param name="c">position x</param>
        /// <param name="r">position y</param>
        /// <returns>true if (c,r) is my position, false otherwise</returns>
        public bool hasPosition(int c, int r)
        {
            return (myPosition.Equals(c, r));
        }
    }
}
