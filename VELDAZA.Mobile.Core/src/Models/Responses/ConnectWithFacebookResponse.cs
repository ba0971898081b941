/*
 * Empty reply type for connecting with Facebook; it carries no data.
 */
namespace VELDAZA.Mobile.Core.Models.Responses
{
    public class ConnectWithFacebookResponse
    {
    }
}
