/*
 * Defines the two command-line options, parsed into the IConfiguration instance: the named pipe's
 * name and the id of the parent process.
 */
using CommandLine;
using FoX.IPC.Server.Interface;

namespace Galtarix.FormXtra.Host
{
    public class Configuration : IConfiguration
    {
        [Option('n', "pipe_name", Default = "galtarix_formxtra", HelpText = "Name of the named pipe to get commands and image data.")]
        public string ChannelName { get; private set; }

        /// <summary>
        /// Required, so leaving out -p makes parsing fail and Program return the failure code.
        /// </summary>
        [Option('p', "parent_process_id", Required = true, HelpText = "Id of the parent process to watch for.")]
        public int ParentProcessId { get; private set; }
    }
}
