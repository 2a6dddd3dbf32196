/*
 * Writes timestamped, colour-coded lines to the console, with one static method per message kind.
 * Each method sets the foreground colour, prints the prefix and message, then calls reset. The two
 * public static fields are shared by every caller: unless doreset is true, the last colour set
 * stays active for all later console output.
 */
using System;

namespace MiteRix.Logging
{
    public class Log
    {
        /// <summary>
        /// The colour restored after each message when doreset is set; changing it affects every
        /// later message.
        /// </summary>
        public static ConsoleColor standardcolor = ConsoleColor.White;
        public static bool doreset = false;

        public static void Custom(string message, ConsoleColor color)
        {
            Console.ForegroundColor = color;
            Console.WriteLine(makePrefix() +  message);
            reset();
        }
        public static void Error(string message)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(makePrefix() + message);
            reset();
        }
        public static void Warning(string message)
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine(makePrefix() + message);
            reset();
        }

        public static void Info(string message)
        {
            Console.ForegroundColor = ConsoleColor.Blue;
            Console.WriteLine(makePrefix() + message);
            reset();
        }
        public static void Networking(string message)
        {
            Console.ForegroundColor = ConsoleColor.DarkBlue;
            Console.WriteLine(makePrefix() + message);
            reset();
        }
        public static void File(string message)
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(makePrefix() + message);
            reset();
        }
        public static void Debug(string message)
        {
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine(makePrefix() + message);
            reset();
        }

        public static string makePrefix()
        {
            // Produces "dd-MM-yyyy|HH:mm:ss|" from the local clock, so each line reads as date,
            // time and text separated by pipes.
            var s = DateTime.Now.ToString("dd-MM-yyyy") + "|" + DateTime.Now.ToString("HH:mm:ss") + "|";
            return s;
        }
        private static void reset()
        {
            if (doreset){
                Console.ForegroundColor = standardcolor;
            }
        }
    }
}
