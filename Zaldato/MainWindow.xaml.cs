using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher;
using Zaldato.Dispatcher.Base;
using Zaldato.Dispatcher.Helpers;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Workers;

namespace Zaldato
{
    /// <summary>
    /// The one main window: the loaded plugs as tabs (in Index order, as LoadPlugModule gives
    /// them); the window's activation and closing go to the plugs through the main plug.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly MainPlug main;

        internal MainWindow(MainPlug main, List<BasePlug> plugs)
        {
            this.main = main;
            main.Window = this;
            InitializeComponent();
            tabs.ItemsSource = plugs;
            ShowFirstTab();
        }

        internal void ShowFirstTab()
        {
            tabs.SelectedIndex = 0;
        }

        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (BasePlug plug in e.RemovedItems)
                plug.IsActived = false;
            foreach (BasePlug plug in e.AddedItems)
            {
                plug.IsActived = true;
                // A plug with no content of its own (contacts) leaves the last shown: the chat or
                // profile it opens through the chats plug shows there.
                if (plug.ContentView != null)
                    content.Content = plug.ContentView;
            }
        }

        /// <summary>
        /// The chats plug shows the page (the button's Tag) in its content.
        /// </summary>
        private void Page_Click(object sender, RoutedEventArgs e)
        {
            main.StartHandle(HandleTypes.NavigateTo, new HandleParamer { Int0 = (int)((FrameworkElement)sender).Tag });
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            main.StartHandle(HandleTypes.Activated, new HandleParamer());
            ZalteLioManager.Instance.GetWorker<AppServiveTimeWorker>().SetAppActivated(true);
        }

        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);
            main.StartHandle(HandleTypes.Deactivated, new HandleParamer());
            ZalteLioManager.Instance.GetWorker<AppServiveTimeWorker>().SetAppActivated(false);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            main.StartHandle(HandleTypes.ExitAllForClose, new HandleParamer());
            Manager.Instance.Dispose();
            RunTimeHelper.NoteForExit();
        }
    }
}
