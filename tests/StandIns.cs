/*
 * Shared base for the integration tests. It locates the run/test folder and, before every test,
 * clears the database tables, hub.json, the image folder and the event log; afterwards it restores
 * Service1's public static settings. Tests reach the database through Sql and Rows, the hub
 * through Hub and PutHub, and the service through Start, RunOnce and SetField, which use
 * reflection on Service1's non-public members. Start records each service it makes so that Dispose
 * can silence their timers before the settings go back. Parallel runs are switched off for the
 * whole assembly because every test shares these statics, files and tables.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace service.dorlaria.britevan.Tests
{
    /// <summary>
    /// Reaches the two stand-ins that ./run.sh test starts (database and hub, in run/test), starts
    /// the service as mono-service does, and puts back Service1's settings after each test.
    /// </summary>
    public abstract class StandIns : IDisposable
    {
        public static readonly string Folder;
        /// <summary>
        /// Names of Service1's job switches. Start sets every one of them, so a job left out of the
        /// call is switched off.
        /// </summary>
        static readonly string[] Jobs = { "siparisOnayAktarim", "stokKartiAktarim", "stokBakiyeAktarim", "silinenStoklarAktarilsin", "raporKodAktarim" };
        /// <summary>
        /// Snapshot of every public static Service1 field, taken before a test changes any of them.
        /// </summary>
        readonly Dictionary<FieldInfo, object> settings = new Dictionary<FieldInfo, object>();
        readonly List<Service1> started = new List<Service1>();

        static StandIns()
        {
            // Climbs upward from the build output until it finds the folder that holds run.sh.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "run.sh"))) dir = dir.Parent;
            Folder = Path.Combine(dir.FullName, "run", "test");
            // Points event logging at files under the test folder, which EventLog later reads.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Folder, "eventlog"));
        }

        protected StandIns()
        {
            // The snapshot is taken before resimYolu is redirected below, so Dispose also puts the
            // image path back.
            foreach (var field in typeof(Service1).GetFields(BindingFlags.Public | BindingFlags.Static))
                settings[field] = field.GetValue(null);
            Service1.resimYolu = Path.Combine(Folder, "resimler");
            Directory.CreateDirectory(Service1.resimYolu);
            foreach (var file in Directory.GetFiles(Service1.resimYolu)) File.Delete(file);
            // Every table is found by name in sqlite_master and emptied, so a new table needs no
            // change here.
            var tables = Rows("SELECT name FROM sqlite_master WHERE type = 'table'").AsEnumerable().Select(r => r.Field<string>("name"));
            foreach (var table in tables.ToList()) Sql("DELETE FROM " + table);
            // An empty JSON object resets every hub key, such as orders, statusUpdates and
            // products.
            File.WriteAllText(Path.Combine(Folder, "hub.json"), "{}");
            if (Directory.Exists(Path.Combine(Folder, "eventlog"))) Directory.Delete(Path.Combine(Folder, "eventlog"), true);
        }

        public void Dispose()
        {
            // Timers are stopped first so that no job from this test keeps running after its
            // settings are restored.
            started.ForEach(StopTimers);
            foreach (var setting in settings) setting.Key.SetValue(null, setting.Value);
        }

        static T Query<T>(string sql, object[] values, Func<SqlCommand, T> run)
        {
            using (var cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["SqlConn"].ConnectionString))
            {
                cnn.Open();
                var command = new SqlCommand(sql, cnn);
                // Values bind in order as @p0, @p1 and so on. A null becomes DBNull.Value so that
                // the parameter still counts as supplied.
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                return run(command);
            }
        }

        public static int Sql(string sql, params object[] values)
        {
            return Query(sql, values, c => c.ExecuteNonQuery());
        }

        public static DataTable Rows(string sql, params object[] values)
        {
            // Loads the whole result into a DataTable before the connection is closed.
            return Query(sql, values, c => { var dt = new DataTable(); dt.Load(c.ExecuteReader()); return dt; });
        }

        public static JObject Hub()
        {
            // Reads the file on every call, so each call sees whatever the job has written up to
            // that point.
            return JObject.Parse(File.ReadAllText(Path.Combine(Folder, "hub.json")));
        }

        public static void PutHub(string key, JToken value)
        {
            // Reads the file, replaces one key and writes it back, so the other keys survive.
            var hub = Hub();
            hub[key] = value;
            File.WriteAllText(Path.Combine(Folder, "hub.json"), hub.ToString());
        }

        public static string EventLog()
        {
            var folder = Path.Combine(Folder, "eventlog");
            // Returns an empty string when nothing has been logged yet.
            return Directory.Exists(folder) ? string.Join("\n", Directory.GetFiles(folder, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText)) : "";
        }

        /// <summary>Starts the service with only the given jobs switched on, as mono-service calls OnStart.</summary>
        protected Service1 Start(params string[] jobs)
        {
            var service = new Service1();
            foreach (var job in Jobs)
                typeof(Service1).GetField(job, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, jobs.Contains(job));
            typeof(Service1).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { new string[0] });
            started.Add(service);
            return service;
        }

        /// <summary>Starts the service with one job, stops its timers and runs that job's method once.</summary>
        protected Service1 RunOnce(string job, string method, Service1 service = null)
        {
            service = service ?? Start(job);
            // Timers are silenced so that only the explicit call below runs the job. Passing in a
            // service reuses its state between runs.
            StopTimers(service);
            typeof(Service1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
            return service;
        }

        protected static void SetField(Service1 service, string name, object value)
        {
            typeof(Service1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, value);
        }

        static void StopTimers(Service1 service)
        {
            foreach (var field in typeof(Service1).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.FieldType == typeof(System.Timers.Timer)))
            {
                var timer = (System.Timers.Timer)field.GetValue(service);
                // A job that is switched off may have no timer.
                if (timer == null) continue;
                // A job that is still running turns its timer back on; this interval keeps it quiet.
                timer.Interval = int.MaxValue;
                timer.Stop();
            }
        }

        public static void WaitFor(Func<bool> condition, int seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            // The condition is checked before the deadline, so a condition met right at the end
            // still passes. The check repeats every half second.
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(500);
            }
        }
    }
}
