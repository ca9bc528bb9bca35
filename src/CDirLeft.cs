/*
 * Left direction with movement offset (0, -1); reversing yields a new right direction, and its map
 * character is 'L'.
 */
namespace ThisWayThatWay
{
    class CDirLeft : CDirection
    {
        public CDirLeft()
        {
            dir = LEFT;
            movement = new IntPair(0, -1);
        }
        public override CDirection reverse()
        {
            return new CDirRight();
        }

        public override char char_rep()
        {
            return 'L';
        }
    }
}
