/*
 * Tells the local address apart from the remote one.
 */
namespace SyraLor.TCP_Module
{
    public enum IPAddress_Type
    {
        IP_Local,       //  本地IP
        IP_Remote,      //  远程IP
    }
}
