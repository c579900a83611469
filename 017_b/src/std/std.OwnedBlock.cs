using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace std
{
	/**
	 * Native pair of a pointer and an owned handle.
	 */
	[System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size=8)]
	[NativeCppClass]
	internal struct OwnedBlock
	{
		/**
		 * Moves both words from the source into the destination and clears the source.
		 */
		[SpecialName]
		public static unsafe void MoveAssign(OwnedBlock* lhs, OwnedBlock* rhs)
		{
			// With a null destination the source keeps its contents and still owns the handle.
			if (lhs != null)
			{
				int* target = (int*)lhs;
				int* source = (int*)rhs;
				target[0] = source[0];
				target[1] = source[1];
				// Zeroing the source leaves the destination as the only owner, so a Release on the
				// source does nothing.
				source[0] = 0;
				source[1] = 0;
			}
		}

		/**
		 * Releases the owned handle when one is held.
		 */
		[SpecialName]
		public static unsafe void Release(OwnedBlock* block)
		{
			// The second 32-bit word is the handle, and 0 means none is held.
			uint handle = (uint)((int*)block)[1];
			if (handle != 0u)
			{
				Module1.dzc(handle);
			}
		}
	}
}
