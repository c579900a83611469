/*
 * Three search kinds, numbered zero to two in declared order.
 */
namespace Zaldato.Dispatcher.SearchViewModel
{
    public enum SearchType
    {
        Contact,
        Directory,
        FileHelper
    }
}
