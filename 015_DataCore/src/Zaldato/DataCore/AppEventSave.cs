/*
 * Declares AppEventSave as an internal class with no members or state.
 */
namespace Zaldato.DataCore
{
    class AppEventSave
    {
    }
}
