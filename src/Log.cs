/*
 * Writes a message to the Windows Application event log under one fixed source, with an optional
 * event id and entry type.
 */
using System.Diagnostics;

namespace service.dorlaria.britevan
{
    public class Log
    {
        public static void LogKaydet(string hata, int hataId = 0, EventLogEntryType err = EventLogEntryType.Error)
        {
            string source = "Service.Logo.Britevan";
            string logName = "Application";

            // Registers the source on first use, if it is absent.
            if (!EventLog.SourceExists(source))
                EventLog.CreateEventSource(source, logName);
            EventLog.WriteEntry(source, hata, err, hataId);


        }
    }
}
