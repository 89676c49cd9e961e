using System;

namespace Host
{
    /// <summary>Reads the commands of the README from standard input, one a line, and prints what happens.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            GameHost.Boot();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!GameHost.Execute(line))
                {
                    break;
                }
            }
            GameHost.Shutdown();
            return 0;
        }
    }
}
