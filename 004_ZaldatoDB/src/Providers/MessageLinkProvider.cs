using Zaldato.CommonLog;
using Zaldato.DB.Common;
using Zaldato.DB.Interfaces;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.DataCommon;

namespace Zaldato.DB.Providers
{
    /// <summary>
    /// Registers this provider for the three message link actions below.
    /// </summary>
    [ActionArr(
      ActionTypes.AddLinkMessage,
      ActionTypes.AddLinkManyMessage,
      ActionTypes.GetCenterMessageLib)]
    class MessageLinkProvider : IDBProvide
    {
        /// <summary>
        /// Direction in which linked messages are merged.
        /// </summary>
        private enum MergeTypes
        {
            After = 0,
            Forward = 1
        }
    }
}
