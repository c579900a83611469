using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Collections.Concurrent;


namespace cppcli_titancpp
{
	/**
	 * This class implements the native methods which are implemented in C++
	 * NOTE: THIS FILE IS AUTO-GENERATED. DO NOT MODIFY!!
	 */
	internal class TitancppCppProxy : Titancpp, IDisposable
	{
		private readonly NativeHandle2 _cppRefHandle;
		#region Destructor

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The handle is released here only on an explicit Dispose. On finalization,
			// NativeHandle2 runs its own finalizer.
			if(disposing)
			{
				_cppRefHandle.Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		#endregion
		#region Methods
		public void Noop()
		{
		}

		#endregion
	}
}
