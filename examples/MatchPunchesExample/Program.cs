using System;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.ORM;
using ALSARA.Processes;

namespace MatchPunchesExample
{
    /// <summary>
    /// Runs punch matching over every time card in FOLDER/ALSARA.db (FOLDER is the first argument,
    /// default the program's folder) and prints the cards before and after.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length > 0)
                AppDomain.CurrentDomain.SetData("DataDirectory", args[0]);

            using (var context = new ALSARAContext())
            {
                Print("Before", context);
                var matchPunches = new MatchPunches(new MatchPunchesRequirements { Context = context, Logger = new Logger(), CustomCode = "" });
                var success = matchPunches.ProcessPunches(context.Data_TimeCards_T.ToList());
                Print("After (success: " + success + ")", context);
                return success ? 0 : 1;
            }
        }

        static void Print(string title, ALSARAContext context)
        {
            Console.WriteLine(title);
            foreach (var card in context.Data_TimeCards_T.OrderBy(x => x.EmployeeID).ThenBy(x => x.Counter))
                Console.WriteLine("  {0,-4} {1,-6} {2,-2} in {3:yyyy-MM-dd HH:mm} out {4:yyyy-MM-dd HH:mm} total {5} lunch {6}",
                    card.Counter, card.EmployeeID, card.PunchType, card.RealTimeIn, card.RealTimeOut, card.TotalTime, card.Lunch);
        }
    }
}
