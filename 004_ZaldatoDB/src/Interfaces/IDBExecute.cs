/*
 * Contract for low-level executors that DBMarket registers through DBActionArr.
 */
using Zaldato.DB.Common;
using Zaldato.DataModel.Structs;

namespace Zaldato.DB.Interfaces
{
    interface IDBExecute
    {
        TaskResult Execute(DBActionTypes actionTp, ActionParamer parms);
    }
}
