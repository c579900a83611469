/*
 * Contract for client-action providers that DBMarket registers through ActionArr.
 */
using Zaldato.DB.Common;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;

namespace Zaldato.DB.Interfaces
{
    interface IDBProvide
    {
        TaskResult Execute(ActionTypes actionTyp, ActionParamer parms);
    }
}
