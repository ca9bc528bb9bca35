/*
 * Mutable integer pair used for movement offsets and positions. + and - return new pairs and leave
 * their operands unchanged, Copy duplicates a pair, and Equals compares by value.
 */
namespace ThisWayThatWay
{
    class IntPair
    {
        public int X;
        public int Y;
        public IntPair() { }

        public IntPair Copy() { return new IntPair(X, Y); }

        public static IntPair Zero() { return new IntPair(0, 0);}
     

        public IntPair(int x, int y) { X = x; Y = y;
        }


        public static IntPair operator +(IntPair ip1, IntPair ip2)
        {
            IntPair tr = new IntPair();
            tr.X = ip1.X + ip2.X;
            tr.Y = ip1.Y + ip2.Y;
            return tr;
        }

        public static IntPair operator -(IntPair ip1, IntPair ip2)
        {
            IntPair tr = new IntPair();
            tr.X = ip1.X - ip2.X;
            tr.Y = ip1.Y - ip2.Y;
            return tr;
        }

        /// <summary>
        /// This overloads rather than overrides object.Equals, and no == operator is defined, so ==
        /// still compares references.
        /// </summary>
        public bool Equals(IntPair ip)
        {
            return X == ip.X && Y == ip.Y;
        }

    }
}
