using Zaldato.DataModel.Imps;
using System.Collections.Generic;

namespace Zaldato.DataModel.Models.Messages
{
    public class PhotoStream : BaseModel
    {
        private string buid;
        private string streamId;
        /// <summary>
        /// Null until assigned; check it before counting or looping over photos.
        /// </summary>
        private List<Photo> photos;
    }
}
