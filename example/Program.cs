using System;

namespace Example
{
    /// <summary>
    /// dotnet run --project example -- SCENE [--data DIR] [--device MODEL] [--product NAME] [--app-id ID]
    /// [--user ID:NAME:IMAGEURL] [--room ROOMID:NAME[=IMAGEURL],NAME], then one input line per frame on stdin.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: SCENE [--data DIR] [--device MODEL] [--product NAME] [--app-id ID] [--user ID:NAME:IMAGEURL] [--room ROOMID:NAME[=IMAGEURL],NAME] < input lines");
                return 1;
            }
            Session session;
            try { session = Session.Start(args[0], args[1..]); }
            catch (InputError e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                try { session.Run(line); }
                catch (InputError e) { Console.Error.WriteLine("input: " + e.Message); }
            }
            Console.Write(session.Dump());
            return 0;
        }
    }
}
