using System;

namespace msclr.interop
{
	internal class NativeByteBuffer : context_node_base, IDisposable
	{
		private unsafe sbyte* _ptr;

		~NativeByteBuffer()
		{
			Dispose(false);
		}

		private void Release()
		{
			DisposeOfUnmanaged();
		}

		private unsafe void DisposeOfUnmanaged()
		{
			// Called from Dispose and from the finalizer; _ptr is reset so that a second call frees
			// nothing.
			Module1.delete(_ptr);
			_ptr = null;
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

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
