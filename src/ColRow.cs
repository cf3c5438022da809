/*
 * Mutable board coordinate with value equality: two instances are equal when column and row both
 * match, and Equals(int, int) tests raw coordinates without building a second ColRow.
 */
namespace LaserLogic
{
    public class ColRow
    {
        private int col, row;

        public ColRow(int c, int r)
        {
            col = c;
            row = r;
        }

        public int Col
        {
            get { return col; }
            set { col = value; }
        }
        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        public bool Equals(int c, int r)
        {
            return (c == col && r == row);                
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ColRow))
            {
                return false;
            }
            ColRow pos = (ColRow)obj;
            if (pos.col == this.col && pos.row == this.row)
            {
                return true;
            }
            return false;
        }

        // implemented to avoid compiler warning.
        public override int GetHashCode()
        {
            // The column goes into the upper bits and is XORed with the row, so (3, 5) gives
            // 196613; equal positions always hash alike, but changing Col or Row changes the hash.
            return (col << 16) ^ row;
        }
    }
}
