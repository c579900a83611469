using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using djinni;

namespace std.experimental.filesystem.v1
{
	/**
	 * Native definition for modeling a path.
	 */
	[System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size=24)]
	[NativeCppClass]
	[UnsafeValueType]
	internal struct path
	{
		/**
		 * Assign content from one value to another.
		 * @param lhs The destination of the assignment.
		 * @param rhs The source of the assignment.
		 */
		[SpecialName]
		public static unsafe void AssignFrom(path* lhs, path* rhs)
		{
			// A null destination makes the assignment do nothing. The 24-byte value is assigned
			// through its string form.
			if (lhs != null)
			{
				Module1.nab((std.NativeString2*)lhs, (std.NativeString2*)rhs);
			}
		}
	}
}
