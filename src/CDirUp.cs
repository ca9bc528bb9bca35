/*
 * Up direction with movement offset (1, 0); reversing yields a new down direction, and its map
 * character is 'U'.
 */
namespace ThisWayThatWay
{
    class CDirUp : CDirection
    {
        public CDirUp()
        {
            dir = UP;
            movement = new IntPair(1,0);
        }
        public override CDirection reverse()
        {
            return new CDirDown();
        }

        public override char char_rep()
        {
            return 'U';
        }
    }
}
