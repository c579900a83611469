/*
 * Holds a version and a version name, marked with the DB attribute.
 */
using Zaldato.DataModel.Attributes;

namespace Zaldato.DataModel.Models
{
    [DB]
    public class VersionModel : BaseModel
    {
        public string VersionName { get; set; }

        public string Version { get; set; }
    }
}
