using Zaldato.DataModel.Attributes;

namespace Zaldato.DataModel.Models
{
    public class StoryModel : HeadModel
    {
        /// <summary>
        /// Const: other assemblies keep their compiled copy of this value until rebuilt.
        /// </summary>
        public const string StoryKeyId = "00000@Story_Chat";
    }
}
