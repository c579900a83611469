using System.Windows.Controls;
using Zaldato.DataModel.Models;
using Zaldato.Dispatcher.Windows;
using Zaldato.ZalteLio.Modules;

namespace Zaldato.Message.Views
{
    /// <summary>
    /// The stories; choosing one plays it. Its DataContext is ChatsListViewModel.
    /// </summary>
    public partial class StoriesView : UserControl
    {
        public StoriesView()
        {
            InitializeComponent();
        }

        private void Stories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((ListBox)sender).SelectedItem is Story story)
            {
                StoriesPlayerWindow.Play(story, StoriesModule.SourceEnum.SourceFeeds);
                ((ListBox)sender).SelectedItem = null;
            }
        }
    }
}
