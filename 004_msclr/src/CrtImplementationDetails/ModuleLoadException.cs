/*
 * Exception type for reporting a module that failed to load, with a message-only constructor, an
 * inner-exception constructor and the serialization constructor that a [Serializable] exception
 * needs to be rebuilt.
 */
using System;
using System.Runtime.Serialization;

namespace CrtImplementationDetails
{
	[Serializable]
	internal class ModuleLoadException : Exception
	{
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public ModuleLoadException(string message) : base(message)
		{
		}

		protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
