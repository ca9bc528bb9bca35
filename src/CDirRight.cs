/*
 * Right direction with movement offset (0, 1), the negation of left's; reversing yields a new left
 * direction; character 'R'.
 */
namespace ThisWayThatWay
{
    class CDirRight:CDirection
    {
        public CDirRight()
        {
            dir = RIGHT;
             movement = new IntPair(0, 1);
        }
        public override CDirection reverse()
        {
            return new CDirLeft();
        }

        public override char char_rep()
        {
            return 'R';
        }
    }
}
