/*
 * A direction with zero movement, whose reverse is a fresh stay direction.
 */
using Microsoft.Xna.Framework;

namespace ThisWayThatWay
{
    class CDirStay : CDirection
    {
        public CDirStay() 
        {
            dir = STAY;
            movement = new IntPair(0, 0);
        }

        public override CDirection reverse()
        {
            return new CDirStay();
        }
    }
}
