/*
 * Singleton view model behind a contact search box. Each text change restarts a 200 ms
 * DispatcherTimer, so a search runs only once typing pauses. The tick calls SearchContacts, which
 * loads the buddy list into allBuddies once, filters it case-insensitively by remark name or
 * alias, sorts the hits and appends them to SearchResults, then selects the first entry. Item
 * commands forward the chosen contact's KeyID to Manager.Instance.Plug as handles or actions. The
 * ones that leave the search call Dispose, which stops the timer, removes non-Directory results,
 * clears the text, hides the results and empties the cache so the next search fetches it again.
 */
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.Base;
using Zaldato.Dispatcher.Command;
using Zaldato.Dispatcher.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Zaldato.Dispatcher.SearchViewModel
{
    public class SearchContactsViewModel: BaseViewModel
    {
        /// <summary>
        /// Lazy builds the single instance on the first read of Instance; the constructor is
        /// private, so no other instance can be made.
        /// </summary>
        private static readonly Lazy<SearchContactsViewModel> lazy =
            new Lazy<SearchContactsViewModel>(() => new SearchContactsViewModel());

        public static SearchContactsViewModel Instance => lazy.Value;

        /// <summary>
        /// Cache of contacts used for filtering. The first search fills it when it is empty;
        /// Dispose and an empty search empty it, so searches in between reuse one fetch.
        /// </summary>
        private List<HeadModel> allBuddies = new List<HeadModel>();

        /// <summary>
        /// Passed as Models to GetAllBuddies; its one entry is the file helper key.
        /// </summary>
        private List<string> ids = new List<string>() { FileHelperModel.FileHelperKeyId };

        private SearchContactsViewModel()
        {
            // The collection is created once here, and code in this class only adds and removes
            // items, so bindings keep the same instance.
            searchResults = new System.Collections.ObjectModel.ObservableCollection<SearchModel>();
        }
        
        private SearchModel searchSelectedItem;
        /// <summary>
        /// Raises PropertyChanged only when the reference actually changes.
        /// </summary>
        public SearchModel SearchSelectedItem
        {
            get
            {
                return searchSelectedItem;
            }
            set
            {
                if (searchSelectedItem != value)
                {
                    searchSelectedItem = value;
                    OnPropertyChanged("SearchSelectedItem");
                }
            }
        }

        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                if (searchText != value)
                {
                    searchText = value;
                    OnPropertyChanged("SearchText");
                }
            }
        }

        private bool showNoResultsMessage;
        public bool ShowNoResultsMessage
        {
            get
            {
                return showNoResultsMessage;
            }
            set
            {
                if (showNoResultsMessage != value)
                {
                    showNoResultsMessage = value;
                    OnPropertyChanged("ShowNoResultsMessage");
                }
            }
        }

        private Visibility showSearchResult = Visibility.Collapsed;
        public Visibility ShowSearchResult
        {
            get { return showSearchResult; }
            set
            {
                if (showSearchResult != value)
                {
                    showSearchResult = value;
                    OnPropertyChanged("ShowSearchResult");
                }
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<SearchModel> searchResults;
        public System.Collections.ObjectModel.ObservableCollection<SearchModel> SearchResults
        {
            get { return searchResults; }
            set
            {
                if (searchResults != value)
                {
                    searchResults = value;
                    OnPropertyChanged("SearchResults");
                }
            }
        }

        private bool getFocused;
        /// <summary>
        /// Unlike the other properties, this raises PropertyChanged on every assignment, even when
        /// the value is unchanged, so setting true again still notifies bindings.
        /// </summary>
        public bool GetFocused
        {
            get { return getFocused; }
            set { getFocused = value; OnPropertyChanged("GetFocused"); }
        }

        public ICommand SearchTextChangedCommand
        {
            // Stop runs before Start so every keystroke pushes the search back by a full interval.
            // Each read of a command property builds a new VMCommand.
            get { return new VMCommand(o => { Stop(); Start(); }); }
        }

        public ICommand ContactItemSelecteCommand
        {
            // Arguments that are not a SearchModel are ignored; a valid one is opened the same way
            // as pressing Enter on the selection.
            get { return new VMCommand(o => {
                SearchModel model = o as SearchModel;
                if (model != null)
                {
                    OpenCurrentItem(model);
                }
            }); }
        }

        public ICommand SendMessageCommand
        {
            get { return new VMCommand(o => {
                SearchModel model = o as SearchModel;
                if (model != null)
                {
                    // Switches to the contact's chat with the same handle pair as OpenCurrentItem,
                    // but without skipping Directory items.
                    Manager.Instance.Plug.StartHandle(HandleTypes.HANDLE_CURRENTCHATCHANGED);
                    Manager.Instance.Plug.StartHandle(HandleTypes.HANDLE_TABCHANGED, new HandleParamer() { Str0 = model.Contact.KeyID, BoolValue0=true});

                    // clear and colsed this control
                    Dispose();
                }
            }); }
        }

        public ICommand AudioCallCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    // Dispose runs before the argument check, so the search closes even when no
                    // SearchModel was passed.
                    Dispose();
                    SearchModel model = o as SearchModel;
                    if (model != null)
                    {
                        Manager.Instance.Plug.StartHandle(HandleTypes.StartAudioCall, new HandleParamer() { Str0 = model.Contact.KeyID, Int0 = 5 });
                    }
                });
            }
        }

       
        public ICommand VideoCallCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    // As with audio calls, the search closes before the argument is checked.
                    Dispose();
                    SearchModel model = o as SearchModel;
                    if (model != null)
                    {
                        Manager.Instance.Plug.StartHandle(HandleTypes.StartVideoCall, new HandleParamer() { Str0 = model.Contact.KeyID, Int0 = 5 });
                    }
                });
            }
        }

        public ICommand AddToFavoritesCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    SearchModel model = o as SearchModel;
                    if (model != null)
                    {
                        // The add and remove favorite commands differ only in BoolValue0, which is
                        // true here and false in RemoveFromFavoritesCommand; neither closes the
                        // search.
                        Manager.Instance.Plug.StartAction(ActionTypes.Favorite, new  ActionParamer() { Str0 = model.Contact.KeyID, BoolValue0 = true });
                    }
                });
            }
        }

        public ICommand RemoveFromFavoritesCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    SearchModel model = o as SearchModel;
                    if (model != null)
                    {
                        Manager.Instance.Plug.StartAction(ActionTypes.Favorite, new ActionParamer() { Str0 = model.Contact.KeyID, BoolValue0 = false });
                    }
                });
            }
        }

        public ICommand RemoveContactCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    SearchModel model = o as SearchModel;
                    if (model != null)
                    {
                        // The search closes only when DeleteContact returns true; otherwise the
                        // results stay as they are.
                        bool refreshResultData = CommonMethods.DeleteContact(model.Contact, true);
                        if (refreshResultData)
                        {
                            Dispose();
                        }
                    }
                });
            }
        }

        public ICommand MuteCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    SearchModel model = o as SearchModel;
                    if (model != null)
                    {
                        // Mute and unmute send the same Muted action and differ only in
                        // BoolValue0; neither closes the search.
                        Manager.Instance.Plug.StartAction(ActionTypes.Muted, new ActionParamer() { Str0 = model.Contact.KeyID, BoolValue0 = true });
                    }
                });
            }
        }

        public ICommand UnMuteCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    SearchModel model = o as SearchModel;
                    if (model != null)
                    {
                        Manager.Instance.Plug.StartAction(ActionTypes.Muted, new ActionParamer() { Str0 = model.Contact.KeyID, BoolValue0 = false });
                    }
                });
            }
        }

        public ICommand LeaveGroupCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    SearchModel model = o as SearchModel;
                    if (model != null)
                    {
                        // Only group contacts can be left; for any other contact type the command
                        // does nothing.
                        if (model.Contact is GroupModel group)
                        {
                            bool refreshResultData = CommonMethods.LeaveGroup(group, true);
                            if (refreshResultData)
                            {
                                Dispose();
                            }
                        }
                    }
                });
            }
        }

        private System.Windows.Threading.DispatcherTimer searchTimer;
        /// <summary>
        /// The timer is built on first use and then reused. Stop followed by Start restarts its
        /// interval; for example, keystrokes at 0, 150 and 300 ms give one tick at about 500 ms.
        /// </summary>
        private void Start()
        {
            if (searchTimer == null)
            {
                searchTimer = new System.Windows.Threading.DispatcherTimer();
                searchTimer.Interval = TimeSpan.FromMilliseconds(200);
                searchTimer.Tick += searchTimer_Tick;
            }
            searchTimer.IsEnabled = true;
            searchTimer.Start();
        }
        /// <summary>
        /// Does nothing before the first Start, or after Dispose has dropped the timer.
        /// </summary>
        private void Stop()
        {
            if (searchTimer != null)
            {
                searchTimer.IsEnabled = false;
                searchTimer.Stop();
            }
        }

        void searchTimer_Tick(object sender, EventArgs e)
        {
            // SearchText is read at tick time, so the search uses whatever the text holds after
            // the pause.
            SearchContacts(SearchText);
        }

        /// <summary>
        /// Opens the current selection; when nothing is selected, nothing happens.
        /// </summary>
        public void HandleEnterSearchItem()
        {
            OpenCurrentItem(SearchSelectedItem);
        }

        private void OpenCurrentItem(SearchModel item)
        {
            if (item != null)
            {
                // Directory entries skip the chat switch but still close the search below.
                if(item.ItemType != SearchType.Directory)
                {
                   
                    Manager.Instance.Plug.StartHandle(HandleTypes.HANDLE_CURRENTCHATCHANGED);
                    Manager.Instance.Plug.StartHandle(HandleTypes.HANDLE_TABCHANGED, new HandleParamer() {
                        Str0 = item.Contact.KeyID, BoolValue0 = true
                    });
                }
                Dispose();
            }
        }

        /// <summary>
        /// Nulling the timer makes the next Start build a fresh one, and clearing allBuddies forces
        /// the next search to fetch contacts again. Setting SearchText to empty also raises its
        /// change notification.
        /// </summary>
        public override void Dispose()
        {
            if (searchTimer != null)
            {
                searchTimer.IsEnabled = false;
                searchTimer.Stop();
                searchTimer = null;
            }
            ClearData();
            SearchText = string.Empty;
            ShowSearchResult = Visibility.Collapsed;
            allBuddies.Clear();
        }

        private void ClearData()
        {
            // ToList copies the matches first, because removing items from SearchResults while the
            // Where query is still enumerating it would throw. Directory items are kept.
            var resultList = SearchResults.Where(v => v.ItemType != SearchType.Directory).ToList();
            if (resultList != null && resultList.Count > 0)
            {
                resultList.ForEach(x => SearchResults.Remove(x));
            }
        }

        private void SearchContacts(string text)
        {
            // Stopping first makes the repeating DispatcherTimer fire once per pause; without
            // this, the same search would rerun every 200 ms.
            Stop();
            // Empty text resets the data and hides the panel without showing the no-results
            // message.
            if (string.IsNullOrEmpty(text))
            {
                ClearData();
                allBuddies?.Clear();
                ShowNoResultsMessage = false;
                ShowSearchResult  = Visibility.Collapsed;
                return;
            }
            ClearData();
            // Case-insensitive substring match on either name; for example, "an" matches an alias
            // of "Daniel" or a remark name of "ANNA".
            Func<HeadModel, bool> where = new Func<HeadModel, bool>(contact =>
            {
                return contact.AliasByRemark.ToLower().Contains(text.ToLower()) || contact.Alias.ToLower().Contains(text.ToLower());
            });

            //  取好友以及文件助手的数据
            if (0 == allBuddies.Count)
            {
                allBuddies = Manager.Instance.Plug.StartAction(ActionTypes.GetAllBuddies, new ActionParamer() { Models = ids }) as List<HeadModel>;
            }

            if (allBuddies.Count > 0)
            {
                // The hits are then sorted by AliasByRemark in the current culture, ignoring case,
                // so "bob" and "Alice" come out as Alice, then bob.
                var results = allBuddies.Where(where).ToList();
                if (results.Count > 0)
                {
                    // Sorted by the shown name.
                    results.Sort((x, y) => string.Compare(x.AliasByRemark, y.AliasByRemark, StringComparison.CurrentCultureIgnoreCase));

                    // Each hit becomes a SearchModel, typed FileHelper when its KeyID equals the
                    // file helper key and Contact otherwise. It is appended after any Directory
                    // items that ClearData left in place.
                    foreach (HeadModel r in results)
                    {
                        SearchModel sm = new SearchModel(r);
                        if(r.KeyID.Equals(FileHelperModel.FileHelperKeyId))
                        {
                            sm.ItemType = SearchType.FileHelper;
                        }
                        else
                        {
                            sm.ItemType = SearchType.Contact;
                        }
                        SearchResults.Add(sm);
                    }
                    ShowNoResultsMessage = false;
                    ShowSearchResult = Visibility.Visible;
                    // Selects the first item of the whole collection, which is a kept Directory
                    // item if one comes before the new hits.
                    SearchSelectedItem = SearchResults.FirstOrDefault();
                }
                else
                {
                    ClearData();
                    SearchSelectedItem = null;
                    // With no match the message is shown, but ShowSearchResult is left as it was.
                    ShowNoResultsMessage = true;
                }
            }
            else
            {
                ClearData();
                SearchSelectedItem = null;
                // Reached when the fetch returned no contacts at all.
                ShowNoResultsMessage = true;
            }
        }
    }
}
