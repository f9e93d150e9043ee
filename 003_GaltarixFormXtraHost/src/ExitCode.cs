/*
 * Process exit codes that Main returns: zero for success, one for failure.
 */
using System;

namespace Galtarix.FormXtra.Host
{
    internal enum ExitCode : Int32
    {
        Success = 0,
        Failure = 1,
    }
}
