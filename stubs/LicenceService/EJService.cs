// Stand-in for the licence web service proxy (EJService, EHeader): no server is asked and every request is refused.
using System.Net;

namespace BasePlate.serv
{
    /// <summary>SOAP header with the account sent to the licence service.</summary>
    public class EHeader
    {
        public string UserName { get; set; }
        public string PassWord { get; set; }
    }

    /// <summary>The licence service proxy: every call is refused.</summary>
    public class EJService
    {
        public EHeader EHeaderValue { get; set; }

        public string[] gxjms_85(string sh)
        {
            throw new WebException("licence service refused the request");
        }
    }
}
