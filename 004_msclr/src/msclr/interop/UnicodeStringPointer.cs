/*
 * Copies a managed string into unmanaged UTF-16 memory with StringToHGlobalUni, writes that
 * memory's address through the caller's pointer, and frees it on Dispose or finalization, after
 * which the caller's pointer no longer refers to valid memory.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	internal class UnicodeStringPointer : context_node_base, IDisposable
	{
		private IntPtr _ip;

		public unsafe UnicodeStringPointer(char** _to_object, string _from_object)
		{
			// A null string gives a zero pointer here, which Dispose then skips.
			_ip = Marshal.StringToHGlobalUni(_from_object);
			*_to_object = (char*)_ip.ToPointer();
		}

		~UnicodeStringPointer()
		{
			Dispose(false);
		}

		private void Release()
		{
			DisposeOfUnmanaged();
		}

		private void DisposeOfUnmanaged()
		{
			// _ip is set to zero after freeing, so a second Dispose frees nothing.
			if (_ip != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_ip);
				_ip = IntPtr.Zero;
			}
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
