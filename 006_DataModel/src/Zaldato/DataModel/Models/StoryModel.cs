using Zaldato.DataModel.Attributes;

namespace Zaldato.DataModel.Models
{
    public class StoryModel : HeadModel
    {
        /// <summary>
        /// Const: other assemblies keep their compiled copy of this value until rebuilt.
        /// </summary>
        public const string StoryKeyId = "00000@Story_Chat";

        private static StoryModel _defaultStoryModel;

        /// <summary>
        /// The one head model of the stories chat.
        /// </summary>
        public static StoryModel GetDefalutStoryModel()
        {
            return _defaultStoryModel ?? (_defaultStoryModel = new StoryModel { KeyID = StoryKeyId });
        }
    }
}
