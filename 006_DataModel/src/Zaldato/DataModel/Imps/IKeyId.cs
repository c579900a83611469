/*
 * Two single-property contracts: a nullable integer stream id and a string key.
 */
using System;

namespace Zaldato.DataModel.Imps
{
    public interface IStreamId
    {
        int? StreamId { get; set; }
    }

    public interface IKeyId
    {
        String KeyID { get; set; }
    }
}
