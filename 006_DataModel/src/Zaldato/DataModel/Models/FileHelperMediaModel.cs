/*
 * Extends BaseModel with private size, photo type, file, thumbnail and message fields.
 */
using Zaldato.DataModel.Models.Messages;

namespace Zaldato.DataModel.Models
{
    public class FileHelperMediaModel : BaseModel
    {
        private long fileSize;
        private PhotoType photoType;
        private string file;
        private string thumbnail;
        private MessageModel messageModel;
    }
}
