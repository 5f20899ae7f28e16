using System.Net;

namespace service.dorlaria.britevan
{
    /// <summary>
    /// WebClient exposes no per-request timeout, so this subclass applies one to every request it
    /// creates.
    /// </summary>
    public class WebClientEx : WebClient
    {
        /// <summary>
        /// Milliseconds, copied onto each request; unless set, WebRequest's own default of
        /// 100000 (100 seconds).
        /// </summary>
        public int Timeout { get; set; } = 100000;

        /// <summary>
        /// Runs for each download or upload call, so a changed Timeout takes effect on the next
        /// request.
        /// </summary>
        protected override WebRequest GetWebRequest(System.Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = this.Timeout;
            return request;
        }
    }

}
