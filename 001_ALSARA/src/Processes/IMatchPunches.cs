/*
 * Declares one operation that processes a list of time card records and returns a bool.
 */
namespace ALSARA.Processes
{
    using System.Collections.Generic;
    using ORM;

    public interface IMatchPunches
    {
        bool ProcessPunches(List<Data_TimeCards_T> timeCards);
    }
}
