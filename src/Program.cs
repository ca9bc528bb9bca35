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
            if (args.Length > 0 && args[0] == "editor")
            {
                using (LevelEditor editor = new LevelEditor())
                {
                    editor.Run();
                }
                return;
            }
            using (ThisWayThatWay game = new ThisWayThatWay())
            {
                game.Run();
            }
        }
    }
#endif
}
