using System;

namespace Galtarix.CheckUsability
{
	// Wraps the HPIMAGE type from the Check Usability and Galtarix Image Framework SDK.
	// Used to hold image file data encoded in one of the SDK-supported formats.
	public class PimImage : IDisposable
	{
		private unsafe void* _hpim;

		/// <summary>
		/// Runs before the first use of PimImage; a failed init throws, and the type then stays
		/// unusable for the rest of the process.
		/// </summary>
		static PimImage()
		{
			// Initializes the image handling framework.
			int status = Module1.PimInit();
			if (status == 0)
			{
				throw new ApplicationException("Error: PimInit() failed.");
			}
		}

		public PimImage()
		{
		}

		// Loads image file data encoded in one of the SDK-supported formats.
		public unsafe PimImage(byte[] imageData)
		{
			fixed (byte* data = imageData)
			{
				_hpim = Module1.PimLoadFromMemory(data, imageData.Length);
			}
			if (_hpim == null)
			{
				throw new ApplicationException("Error: PimLoadFromMemory() failed.");
			}
		}

		/// <summary>
		/// Exits the framework for the whole process, so every image must be destroyed before this
		/// call.
		/// </summary>
		public static void Shutdown()
		{
			Module1.PimExit();
		}

		// Exposes the HPIMAGE pointer.
		public unsafe void* PimHandle
		{
			get
			{
				return _hpim;
			}
		}

		// Finalizer logic.
		~PimImage()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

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

		// Destroys the image handle.
		private void Release()
		{
			DisposeOfUnmanaged();
		}

		// Clean up the image handle.
		private unsafe void DisposeOfUnmanaged()
		{
			// Destroy the image if a valid handle exists.
			if (_hpim != null)
			{
				Module1.PimDestroy(_hpim);
				// Clearing the handle keeps a second Dispose or the finalizer from destroying it
				// twice.
				_hpim = null;
			}
		}
	}
}
