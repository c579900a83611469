/*
 * Declares a HeadModel subclass and the fixed key id it uses.
 */
using Zaldato.DataModel.Attributes;

namespace Zaldato.DataModel.Models
{
    public class FileHelperModel : HeadModel
    {
        public const string FileHelperKeyId = "1000000000";
    }
}
