using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json.Linq;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.Base;
using Zaldato.Dispatcher.Helpers;

namespace Zaldato.Message.ViewModels.OtherViewModels
{
    /// <summary>
    /// The sticker picker of the conversation: the server's sticker packs, the stickers of the
    /// chosen one, and emojis found by keyword.
    /// </summary>
    public class StickersPickerViewModel : BaseViewModel
    {
        private static readonly Lazy<StickersPickerViewModel> lazy = new Lazy<StickersPickerViewModel>(() => new StickersPickerViewModel());
        private readonly ObservableCollection<StickerPack> packs = new ObservableCollection<StickerPack>();
        private readonly ObservableCollection<EmojiKeyWordModel> searchedEmojis = new ObservableCollection<EmojiKeyWordModel>();
        private StickerPack selectedPack;
        private string searchKeyword;

        public static StickersPickerViewModel Instance { get { return lazy.Value; } }

        private StickersPickerViewModel()
        {
        }

        public ObservableCollection<StickerPack> Packs
        {
            get { return packs; }
        }

        /// <summary>
        /// Choosing a pack brings its stickers the first time.
        /// </summary>
        public StickerPack SelectedPack
        {
            get { return selectedPack; }
            set
            {
                selectedPack = value;
                OnPropertyChanged(p => SelectedPack);
                if (value != null && value.Stickers.Count == 0)
                {
                    LoadStickers(value);
                }
            }
        }

        public ObservableCollection<EmojiKeyWordModel> SearchedEmojis
        {
            get { return searchedEmojis; }
        }

        /// <summary>
        /// Lists the packs, and fetches the emoji keyword tables that Search looks in.
        /// </summary>
        public void LoadPacks()
        {
            EmojiHelper.Instance.QueryEmojis();
            MessagePlugEntry.Instance.StartAction(ActionTypes.GetStickerPacks, new ActionParamer
            {
                SuccessCallback = reply =>
                {
                    var list = (reply?["result"] as JArray)?.Select(v => v.ToObject<StickerPack>()).ToList();
                    if (list != null)
                    {
                        Utils.InvokeOnUI(() =>
                        {
                            packs.Clear();
                            list.ForEach(packs.Add);
                        });
                    }
                }
            });
        }

        private void LoadStickers(StickerPack pack)
        {
            MessagePlugEntry.Instance.StartAction(ActionTypes.GetPackStickers, new ActionParamer
            {
                Str0 = pack.PackId,
                SuccessCallback = reply =>
                {
                    var list = (reply?["result"] as JArray)?.OfType<JObject>().Select(Sticker.GetSticker).ToList();
                    if (list != null)
                    {
                        Utils.InvokeOnUI(() => list.ForEach(pack.Stickers.Add));
                    }
                }
            });
        }

        /// <summary>
        /// Looks the keyword up in the emoji tables; the answer to the newest keyword is shown.
        /// </summary>
        public void Search(string keyword)
        {
            searchKeyword = keyword;
            MessagePlugEntry.Instance.StartAction(ActionTypes.SearchEmojis, new ActionParamer { Str0 = keyword });
        }

        public void HandlerSearchEmojis(TaskResult e)
        {
            var list = e.Data as List<EmojiKeyWordModel>;
            if (e.ResultType != TaskResultTypes.Success || list == null || e.AsyncKey != searchKeyword)
            {
                return;
            }
            Utils.InvokeOnUI(() =>
            {
                searchedEmojis.Clear();
                list.ForEach(searchedEmojis.Add);
            });
        }

        /// <summary>
        /// Sends the sticker in the open conversation.
        /// </summary>
        public void Send(Sticker sticker)
        {
            ChatsListViewModel.Instance.CurrentConversation?.SendSticker(sticker);
        }
    }
}
