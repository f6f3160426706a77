/*
 * Runs the registry fix once, prints any exception instead of letting it escape, then waits for a
 * key before exiting.
 */
using System;

namespace HotfileFixer
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                HotFileFixer.FixIt();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            Console.WriteLine("Press a key...");
            Console.Read();
        }
    }
}
