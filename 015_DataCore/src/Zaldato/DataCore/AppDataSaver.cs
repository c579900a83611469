/*
 * Declares AppDataSaver as a public class with no members or state.
 */
namespace Zaldato.DataCore
{
    public class AppDataSaver
    {

       
    }
}
