using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using djinni;

namespace basex
{
	/**
	 * 封装native的path,基于跨C++标准库版本的不一致性而引入此类。
	 */
	[System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size=24)]
	[UnsafeValueType]
	[NativeCppClass]
	internal struct BasePath
	{
		/**
		 * Assign content from one value to another.
		 * @param lhs The destination of the assignment.
		 * @param rhs The source of the assignment.
		 */
		[SpecialName]
		public static unsafe void AssignFrom(BasePath* lhs, BasePath* rhs)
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
