using System;
using System.Collections.Generic;

namespace msclr.interop
{
	// marshal_context owns and controls the lifetime of all the objects that
	// are needed during the conversion.
	internal class marshal_context : IDisposable
	{
		/// <summary>
		/// Holds every node created during conversions; each one is disposed when the context is
		/// disposed.
		/// </summary>
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		public marshal_context()
		{
		}

		// Delete all the objects allocated by the context
		private void Release()
		{
			// Only items that implement IDisposable are disposed; others are skipped. The list is
			// not cleared, so disposing twice calls them again.
			foreach (object item in _clean_up_list)
			{
				IDisposable disposer = item as IDisposable;
				if (disposer != null)
					disposer.Dispose();
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Release();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
