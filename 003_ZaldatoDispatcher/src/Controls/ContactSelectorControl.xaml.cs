/*
 * Provides a contact picker: a search box whose keys drive a result list, and a list of picked
 * contacts, both bound to the shared ContactSelectorViewModel instance set as DataContext. On load
 * it raises the bubbling ControlOpen event, then focuses the search box after a delay; on unload
 * it disposes the view model. Enter, Backspace, arrow keys and Escape become select, deselect,
 * move and clear steps. A nested group description splits results into a members group and an
 * all-contacts group.
 */
using Zaldato.CommonHelper;
using Zaldato.Dispatcher.CommonUserControls;
using Zaldato.Dispatcher.ControlViewModels;
using Zaldato.DataModel.Models;
using Zaldato.Language.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Zaldato.Dispatcher.Controls
{
    /// <summary>
    /// Interaction logic for ContactSelectorControl.xaml
    /// </summary>
    public partial class ContactSelectorControl : UserControl
    {
        /// <summary>
        /// Setting this to a different value moves keyboard focus to the search box, so a binding
        /// can request focus by toggling it.
        /// </summary>
        public static readonly DependencyProperty FocusInTextBoxProperty =
            DependencyProperty.Register(nameof(FocusInTextBox), typeof(bool), typeof(ContactSelectorControl), new PropertyMetadata(false, OnFocusInTextBoxPropertyChanged));

        public static readonly RoutedEvent ControlOpenEvent =
            EventManager.RegisterRoutedEvent("ControlOpen", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ContactSelectorControl));

        /// <summary>
        /// Cached by Reset once found, so the visual tree is searched at most until it succeeds.
        /// </summary>
        private ScrollViewer scrollview;

        public ContactSelectorControl()
        {
            InitializeComponent();

            this.DataContext = ContactSelectorViewModel.Instance;

            this.Loaded += (sender, args) =>
            {
                RaiseEvent(new RoutedEventArgs(ControlOpenEvent, this));

                // Focus is requested 300 ms after Loaded, after ControlOpen has been raised.
                Utils.DelayExecute(300, () => { FocusTextInput(); });
            };

            this.Unloaded += (sender, args) =>
            {
                // Disposes whatever view model is the DataContext at unload time, here the shared
                // Instance.
                ViewModel?.Dispose();
            };
        }

        public ContactSelectorViewModel ViewModel => this.DataContext as ContactSelectorViewModel;

        public void Reset()
        {
            // The ScrollViewer is looked up as the child of the list's first visual child, a
            // Decorator; before the template is applied that child is absent and the lookup is
            // retried on the next call.
            if (null == scrollview)
            {
                if (VisualTreeHelper.GetChildrenCount(searchResultList) > 0)
                {
                    Decorator border = VisualTreeHelper.GetChild(searchResultList, 0) as Decorator;
                    if (null != border)
                    {
                        scrollview = border.Child as ScrollViewer;
                    }
                }
            }

            if (null != scrollview)
            {
                scrollview.ScrollToTop();
            }
        }

        /// <summary>
        /// A preview handler sees Escape before child controls, so it clears even while the search
        /// box has focus.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // 清除
            if (e.Key == Key.Escape)
            {
                ViewModel.Clear();

                FocusTextInput();
            }
        }

        #region 控件事件处理接口
        private void SelectedContacts_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only content growth or shrinkage, such as a contact being added, triggers the jump;
            // plain user scrolling leaves the extent unchanged.
            if (0 != e.ExtentHeightChange)
            {
                scrollViewer.ScrollToBottom();
            }
        }

        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // 回车选择当前列表中的联系人
                HeadModel headModel = searchResultList.SelectedItem as HeadModel;
                if (null != headModel)
                {
                    ViewModel.SelectContact(headModel);
                }
                // Enter is marked handled even when no result is highlighted.
                e.Handled = true;
            }
            else if (e.Key == Key.Back)
            {
                // 删除选中的联系人
                if (string.IsNullOrEmpty(searchTextBox.Text))
                {
                    HeadModel lastContact = ViewModel.SelectedContacts.LastOrDefault();
                    if (null != lastContact)
                    {
                        ViewModel.DeselectContact(lastContact);
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                searchResultList.SelectedIndex++;
            }
            else if (e.Key == Key.Up)
            {
                // Stops at index 0, so Up never clears the selection to -1.
                if (searchResultList.SelectedIndex > 0)
                {
                    searchResultList.SelectedIndex--;
                }
            }
        }
        #endregion

        public bool FocusInTextBox
        {
            get => (bool)GetValue(FocusInTextBoxProperty);
            set => SetValue(FocusInTextBoxProperty, value);
        }

        private static void OnFocusInTextBoxPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ContactSelectorControl;
            if (e.OldValue != e.NewValue)
            {
                control.FocusTextInput();
            }
        }

        public void FocusTextInput()
        {
            searchTextBox.FocusTextInput();
        }

        public event RoutedEventHandler ControlOpen
        {
            add { AddHandler(ControlOpenEvent, value); }
            remove { RemoveHandler(ControlOpenEvent, value); }
        }

        /// <summary>
        /// Sorts HeadModel items into a members group when their KeyID is in the given set, and
        /// into all contacts otherwise; items of any other type get a null group name.
        /// </summary>
        private class MemberGroupDescription : GroupDescription
        {
            HashSet<string> buids;

            public MemberGroupDescription(HashSet<string> buids)
            {
                this.buids = buids;
            }

            public override object GroupNameFromItem(object item, int level, System.Globalization.CultureInfo culture)
            {
                HeadModel headModel = item as HeadModel;
                if (null != headModel)
                {
                    if (buids.Contains(headModel.KeyID))
                    {
                        return Zaldato.Language.Properties.Resources.AvCall_Serach_GroupMembers;
                    }
                    return Zaldato.Language.Properties.Resources.AvCall_Serach_AllContacts;
                }
                return null;
            }
        }
    }
}
