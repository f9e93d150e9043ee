using System;
using System.Collections.Generic;
using Galtarix.CheckRecognition.Engine.Interface;

namespace Galtarix.CheckUsability
{
	// Responsible for all major functions of the Check Usability Engine.
	// Coordinates the Engine's result generation using the Check Usability SDK.
	public partial class Engine : IEngine, IDisposable
	{
		/// <summary>
		/// Creates no native handle; _hcu keeps its default of 0 until it is set elsewhere.
		/// </summary>
		public Engine()
		{
		}

		// Finalizer logic.
		~Engine()
		{
			Dispose(false);
		}

		// IDisposable implementation.
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Both paths release only native state, so a call from the finalizer does the same cleanup
		/// as Dispose.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Release();
			}
			else
			{
				DisposeOfUnmanaged();
			}
		}

		private void Release()
		{
			DisposeOfUnmanaged();
		}

		// Configuration of the defects, fields and metrics to check
		private static Dictionary<KeyValuePair<int, string>, List<KeyValuePair<int, string>>> _imageMetricsByDefects;
		private static List<Tuple<int, string, PageSide>> _usabilityFields;
		private static List<KeyValuePair<int, int>> _usabilityFieldMetrics;

		/// <summary>
		/// Handle to the native usability session, passed to every Cu call.
		/// </summary>
		private uint _hcu;
	}
}
