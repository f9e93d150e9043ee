/*
 * Exposes two read-only values: a channel name and a parent process id.
 */
namespace FoX.IPC.Server.Interface
{
    public interface IConfiguration
    {
        string ChannelName { get; }

        int ParentProcessId { get; }
    }
}
