namespace service.dorlaria.britevan
{
    /// <summary>
    /// Outcome of one database call: State and Code tell success, Description the message, and
    /// Data the JSON payload (or the serialized exception on failure).
    /// </summary>
    public class DorlariaResult
    {
        public bool State { get; set; }
        public StateCode Code { get; set; }
        public string Description { get; set; }
        public object Data { get; set; }
    }
}
