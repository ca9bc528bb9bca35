using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThisWayThatWay
{
    class CDirDown : CDirection
    {
        public CDirDown()
            : base()
        {
            //The direction is in use, the character is facing down
            dir = DOWN;
            // The row moves by -1 and the column stays the same, so down goes to a lower row index
            // in this board's coordinates.
            movement = new IntPair(-1, 0);
        }

        public override CDirection reverse()
        {
            // The reverse is a new object each call, not a shared instance.
            return new CDirUp();
        }

        public override char char_rep()
        {
            return 'D';
        }
    }
}
