// Starts the phone: `dotnet run --project stubs/Device [-- data.json]`, then one command a line on
// standard input; after each command the phone prints the screen.
using System;

namespace Device
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using var phone = new Phone(args.Length > 0 ? args[0] : null);
            Console.WriteLine("> start");
            Console.Write(phone.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                Console.Write(phone.Do(line));
            }
        }
    }
}
