/*
 * Lists the three ways a client can be authorized.
 */
namespace Util
{
    public enum ClientAuthorizationType
    {
        UsernamePassword = 0,
        ClientCertificate = 1,
        Anonymous = 2
    }

}
