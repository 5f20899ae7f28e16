using System.Diagnostics;

namespace service.dorlaria.britevan
{
    public class Log
    {
        public static void LogKaydet(string hata, int hataId = 0, EventLogEntryType err = EventLogEntryType.Error)
        {
            // The source must exist before WriteEntry. Creating it needs administrative rights and
            // takes effect only after a restart.
            string logName = "Service.Logo.Britevan";
            string Source = "Application";
            string log = hata;

            if (!EventLog.SourceExists(logName))
                EventLog.CreateEventSource(logName, Source);
            EventLog.WriteEntry(logName, log, err, hataId);


        }
    }
}
