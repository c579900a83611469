/*
 * Holds read-only marker strings, each wrapping a tag in [{ and }], shared as constants by other
 * code.
 */
namespace Zaldato.Dispatcher.Helpers
{
	public class CopyFlagHelper
	{
		public static readonly string FlagCopy = "[{COPY}]";
		public static readonly string FlagEmoje = "[{EM}]";
		public static readonly string FlagImage = "[{IMG}]";
		public static readonly string FlagSmallVideo = "[{SMALLVIDEO}]";
		public static readonly string FlagFile = "[{FILE}]";
		public static readonly string FlagAt = "[{@}]";
		public static readonly string FlagEditorCopy = "[{EditorCOPY}]";
	}
}
