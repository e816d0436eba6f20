using System;
using System.Linq;
using Calvarix.Visa;
using Calvarix.Visa.FormattedIO;

namespace VisaExample
{
    /// <summary>
    /// Lists the resources the installed VISA implementations find, opens the first GPIB instrument,
    /// sends it a query and prints what came back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            foreach (string name in GlobalResourceManager.Find())
            {
                Console.WriteLine("Found " + name);
            }

            string resource = GlobalResourceManager.Find("GPIB?*INSTR").First();
            using var session = (IMessageBasedSession)GlobalResourceManager.Open(resource);
            var io = new MessageBasedFormattedIO(session);
            io.PrintfAndFlush("MEAS:VOLT? (@%d)\n", 3);
            Console.WriteLine("{0} answered: {1}", resource, io.ReadLine());
        }
    }
}
