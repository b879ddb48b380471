/*
 * Receives time cards from clients, singly or in bulk, stores them, and exposes list queries. The
 * single add path stamps and normalizes a card, shifts its times for time zones, splits LO and LI
 * punches into two records and commits. It then judges success by whether the row count grew or
 * the card was already stored. The bulk path authenticates once, feeds each card to that single
 * add path, and collects one AcceptanceValue per card.
 */
using ALSARA.Data.Contracts;
using ALSARA.Data.Helpers;
using ALSARA.Data.Models;
using ALSARA.ORM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace ALSARA.Web.Controllers
{
    public class TimeCardsController : ApiControllerBase
    {
        public TimeCardsController(IDMDBUow uow)
        {
            Uow = uow;
            Init();
        }

        public IEnumerable<Data_TimeCards_T> Get(string key, string token)
        {
            return Uow.TimeCards.GetAll(key, token);
        }

        public Data_TimeCards_T Get(int id, string key, string token)
        {
            return Uow.TimeCards.GetById(id, key, token);
        }

        [ActionName("add")]
        public bool Put(Data_TimeCards_T tc, string key, string token)
        {
            if (tc == null)
            {
                return false;
            }
            tc.ModDate = DateTime.Now;
            // The Real and Actual fields take the submitted times before the time-zone shift runs.
            if (tc.TimeIn.HasValue)
            {
                tc.RealTimeIn = tc.TimeIn;
                tc.ActualTimeIn = tc.TimeIn;
            }
            if (tc.TimeOut.HasValue)
            {
                tc.RealTimeOut = tc.TimeOut;
                tc.ActualTimeOut = tc.TimeOut;
            }
            Uow.TimeCards.FindLevelMatches(tc);
            Uow.TimeCards.NullifyBlankEntries(tc);
            // Row count taken before any add; it is compared after Commit to decide the return
            // value.
            var oldCount = Uow.TimeCards.GetCount();
            TimeCardHelpers.ShiftTimeBasedOnTimeZones(tc, Uow.AppOptions.GetFilteredList(key, token), Uow.GlobalOptions.List(key, token));
            switch (tc.PunchType)
            {
                case "LO":
                    // LO also adds a separate O punch cloned from the card, with a fresh MobileID
                    // so the two records stay distinct; whether the original or the clone gets its
                    // in and out swapped depends on the original's DateOut.
                    var tcOut = (Data_TimeCards_T)tc.Clone();
                    tcOut.PunchType = "O";
                    tcOut.MobileID = Guid.NewGuid().ToString();
                    if (tc.DateOut.HasValue)
                    {
                        tc.ReverseDateTimeInAndOut();
                    }
                    else
                    {
                        tcOut.ReverseDateTimeInAndOut();
                    }
                    Uow.TimeCards.Add(tcOut, key, token);
                    break;
                case "LI":
                    var tcIn = (Data_TimeCards_T)tc.Clone();
                    tcIn.MobileID = Guid.NewGuid().ToString();
                    if (tcIn.DateOut.HasValue)
                    {
                        tc.ReverseDateTimeInAndOut();
                    }
                    else
                    {
                        tcIn.ReverseDateTimeInAndOut();
                    }
                    Uow.TimeCards.Add(tcIn, key, token);
                    tc.PunchType = "I";
                    break;
                default:
                    break;
            }
            Uow.TimeCards.Add(tc, key, token);
            Uow.Commit();
            // Example: oldCount 100 and a count of 101 after commit gives true; a count still at
            // 100 gives true only if IsAlreadySubmitted finds the card, otherwise false.
            if (Uow.TimeCards.GetCount() <= oldCount && !Uow.TimeCards.IsAlreadySubmitted(tc))
            {
                return false;
            }
            return true;
        }

        [ActionName("bulkadd")]
        public List<AcceptanceValue> Put(List<Data_TimeCards_T> timeCards, string key, string token)
        {
            var results = new List<AcceptanceValue>();
            // Null or empty input returns a single rejection tagged MobileID "None" rather than an
            // empty list.
            if (timeCards == null || timeCards.Count == 0)
            {
                results.Add(new AcceptanceValue
                {
                    IsAccepted = false,
                    MobileID = "None",
                    Status = "Missing or invalid timecard data."
                });
                return results;
            }
            // Authentication runs once for the whole batch, and a failure rejects the batch with
            // one entry.
            if (!Uow.SecurityTokens.Authenticate(key, token))
            {
                results.Add(new AcceptanceValue
                {
                    IsAccepted = false,
                    MobileID = "None",
                    Status = "Authentication Error"
                });
                return results;
            }
            foreach (var timeCard in timeCards)
            {
                var av = new AcceptanceValue { MobileID = timeCard.MobileID, IsAccepted = false };
                // Each card goes through the single add overload, which commits on its own, so
                // cards saved before a failing one stay saved; an exception becomes that card's
                // Status and the loop continues.
                try
                {
                    if (Put(timeCard, key, token))
                    {
                        av.IsAccepted = true;
                    }
                    else
                    {
                        av.Status = "Problem saving data";
                    }
                }
                catch (Exception ex)
                {
                    av.IsAccepted = false;
                    av.Status = ex.Message;
                }
                results.Add(av);
            }
            return results;
        }

        [ActionName("workordertimecards")]
        public IEnumerable<Data_TimeCards_T> GetWorkOrderTimeCards(string key, string token)
        {
            return Uow.TimeCards.GetWorkOrderTimeCards(key, token);
        }

        [ActionName("synctimecards")]
        public IEnumerable<Data_TimeCards_T> GetSyncTimeCards(string key, string token)
        {
            // FilterTimeCards runs with the same key and token before the sync query, and the
            // result is materialized with ToList before it is returned.
            Uow.FilterTimeCards(key, token);
            return Uow.TimeCards.GetSyncTimeCards(key, token).ToList();
        }
    }
}
