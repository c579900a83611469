/*
 * Holds the state of a directory search as one shared view model: the search text, a busy flag and
 * whether the search is open. Register opens it with an initial text, while UnRegister and Dispose
 * reset all three. Search stops the timer and sets the busy flag from whether the key is empty.
 * The timer from Start is built once, ticks every 200 ms and is reused by later Start and Stop
 * calls.
 */
using Zaldato.Dispatcher.Base;
using Zaldato.Dispatcher.Command;
using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace Zaldato.Dispatcher.SearchViewModel
{
    public class DirectorySearchViewModel : BaseViewModel
    {
        /// <summary>
        /// Set true by Register and false by UnRegister; nothing else in this class reads or writes
        /// it.
        /// </summary>
        private bool directorySearchOpen;
        private string searchText;
        private bool showBusyIndicator;

        /// <summary>
        /// Lazy builds the single instance on the first read of Instance; the private constructor
        /// leaves Instance as the only way to get one.
        /// </summary>
        private static readonly Lazy<DirectorySearchViewModel> lazy = new Lazy<DirectorySearchViewModel>(() => new DirectorySearchViewModel());
        private DispatcherTimer searchTimer;
        public static DirectorySearchViewModel Instance { get { return lazy.Value; } }
        private DirectorySearchViewModel() { }

        public string SearchText
        {
            get
            {
                return this.searchText;
            }

            set
            {
                // Raises PropertyChanged only on a real change, so assigning the same text twice
                // notifies bindings once.
                if (this.searchText != value)
                {
                    this.searchText = value;
                    this.OnPropertyChanged("SearchText");
                }
            }
        }
        public bool ShowBusyIndicator
        {
            get
            {
                return this.showBusyIndicator;
            }

            set
            {
                if (this.showBusyIndicator != value)
                {
                    this.showBusyIndicator = value;
                    this.OnPropertyChanged("ShowBusyIndicator");
                }
            }
        }

        public ICommand LoadedCommand
        {
            get
            {
                return new VMCommand(para =>
                {

                });
            }
        }

        void Start()
        {
            // The timer and its Tick handler are created only on the first Start, so repeated
            // Start calls never attach the handler twice.
            if (searchTimer == null)
            {
                searchTimer = new DispatcherTimer();
                searchTimer.Interval = TimeSpan.FromMilliseconds(200);
                searchTimer.Tick += new EventHandler(searchTimer_Tick);
            }
            searchTimer.IsEnabled = true;
            searchTimer.Start();
        }

        void Stop()
        {
            if (searchTimer != null)
            {
                searchTimer.IsEnabled = false;
                searchTimer.Stop();
            }
        }

        void searchTimer_Tick(object sender, EventArgs e)
        {
        }

        internal void Search(string key)
        {
            // Any running timer is stopped before the key is checked, whatever the key holds.
            Stop();
            // A null or empty key clears the busy flag and returns without setting it.
            if (string.IsNullOrEmpty(key))
            {
                this.ShowBusyIndicator = false;
                return;
            }
            this.ShowBusyIndicator = true;
        }

        public void HandleSearchReceive()
        {
            
        }

        public void Register(string param)
        {
            directorySearchOpen = true;
            this.SearchText = param;
        }

        public void UnRegister()
        {
            directorySearchOpen = false;
            this.ShowBusyIndicator = false;
            this.SearchText = string.Empty;
        }

        public override void Dispose()
        {
            // State is reset before the base class disposes.
            this.UnRegister();
            base.Dispose();
        }
    }
}
