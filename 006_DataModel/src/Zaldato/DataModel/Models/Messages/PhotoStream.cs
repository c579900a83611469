/*
 * Holds the ordered photos of one buid, which also serves as its KeyID.
 */
using Zaldato.DataModel.Imps;
using System.Collections.Generic;

namespace Zaldato.DataModel.Models.Messages
{
    public class PhotoStream : BaseModel
    {
        private string buid;
        private string streamId;
        private List<Photo> photos = new List<Photo>();

        public PhotoStream(string buid)
        {
            this.buid = buid;
            KeyID = buid;
        }

        public string Buid => buid;

        public List<Photo> Photos => photos;

        /// <summary>
        /// The stream now holds the given photos, in their order.
        /// </summary>
        public void UpdateData(List<Photo> items)
        {
            // A null argument becomes an empty list, so Photos is never null. The given list is
            // kept by reference, not copied, and only the Photos notice is raised.
            photos = items ?? new List<Photo>();
            OnPropertyChanged(nameof(Photos));
        }
    }
}
