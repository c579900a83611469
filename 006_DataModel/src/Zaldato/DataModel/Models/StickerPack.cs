/*
 * A sticker pack whose id, name and count are filled from JSON through JsonProperty-tagged private
 * fields. The Stickers collection is created on first read, so it never returns null.
 */
using Zaldato.DataModel.Models.Messages;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace Zaldato.DataModel.Models
{
    public class StickerPack : BaseModel
    {
        [JsonProperty(PropertyName = "pack_id")]
        private string _packId;
        [JsonProperty(PropertyName = "name")]
        private string _name;
        [JsonProperty(PropertyName = "num_stickers")]
        private int _stickersCount;
        private bool _isInLibrary;
        private bool _isSyncing = false;
        private ObservableCollection<Sticker> _stickers;
        private bool _isDefaulted = false;
        private bool _isSelected;

        public string PackId => _packId;

        public string Name => _name;

        /// <summary>
        /// The pack's stickers, filled once they are fetched.
        /// </summary>
        public ObservableCollection<Sticker> Stickers => _stickers ?? (_stickers = new ObservableCollection<Sticker>());
    }
}
