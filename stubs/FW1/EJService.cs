// Stand-in for the EJService web-service proxy (namespace Publics.FW1): it holds its header and answers no call.
namespace Publics.FW1
{
    public partial class EJService
    {
    }

    public partial class EHeader
    {
    }
}
