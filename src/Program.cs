namespace ThisWayThatWay
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (ThisWayThatWay game = new ThisWayThatWay())
            {
                game.Run();
            }
        }
    }
#endif
}
