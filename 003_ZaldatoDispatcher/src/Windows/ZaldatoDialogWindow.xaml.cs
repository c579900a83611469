/*
 * Hosts a ZaldatoDialog control in a modal window and offers static helpers for its Normal, Icon,
 * Illustration and Media layouts. Every public helper builds or passes on a list of
 * ZaldatoDialogAction entries and ends in CreateShowDialogCore. That method fills the hosted
 * dialog's properties, places the window relative to the owner and blocks in ShowDialog. Clicks
 * from any button inside the window bubble up to one handler, which closes the window with a
 * result taken from the clicked action unless that action has its own Command.
 */
using Zaldato.CommonControls;
using Zaldato.Dispatcher.Base;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Zaldato.Dispatcher.Windows
{
    /// <summary>
    /// ZaldatoDialogWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ZaldatoDialogWindow : Window
    {
        protected ZaldatoDialogWindow()
        {
            InitializeComponent();

            // The window sizes to its content by default; CreateShowDialogCore turns this off only
            // when it stretches the window over a non-maximized owner.
            this.SizeToContent = SizeToContent.WidthAndHeight;
            // Registering on the window catches Button.Click as it bubbles up from every button
            // inside, including those generated from the action list, with no wiring per button.
            this.AddHandler(Button.ClickEvent, new RoutedEventHandler(this.ActionButton_Click));
        }

        /// <summary>
        /// Exposes the hosted dialog control so CreateShowDialogCore can set its properties in an
        /// object initializer.
        /// </summary>
        public ZaldatoDialog Dialog => this.dialog;

        private void ActionButton_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource is read because, for a handler added on the window, sender is the
            // window itself.
            Button button = e.OriginalSource as Button;
            if (button == null)
            {
                return;
            }

            var buttonData = button.DataContext as ZaldatoDialogAction;
            if (buttonData == null)
            {
                return;
            }

            // Only an action without a Command closes the window: a cancel action yields false and
            // any other action yields true. An action with a Command leaves the window open.
            if (buttonData.Command == null)
            {
                this.DialogResult = !buttonData.IsCancel;
            }
        }

        /// <summary>
        /// 显示信息Dialog
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="title"></param>
        /// <param name="body"></param>
        /// <param name="okContent"></param>
        /// <param name="buttonStyle"></param>
        /// <param name="needMask"></param>
        /// <returns></returns>
        public static bool? CreateShowDialog(Window owner, string title, string body, string okContent, ZaldatoDialogButtonStyle buttonStyle, bool needMask = true)
        {
            // One action and no cancel entry, so the window closes with true when that button is
            // clicked.
            var actions = new List<ZaldatoDialogAction>
            {
                new ZaldatoDialogAction() { Content = okContent, ButtonStyle = buttonStyle }
            };

            return CreateShowDialog(owner, title, body, null, false, actions, ZaldatoDialogActionDirection.Horizontal, needMask);
        }

        public static bool? CreateShowDialog(Window owner, string title, string body, string okContent, bool needMask = true)
        {
            // A confirm action plus a localized Cancel action marked IsCancel, so the result is
            // true for the first button and false for Cancel.
            var actions = new List<ZaldatoDialogAction>
            {
                new ZaldatoDialogAction() { Content = okContent, ButtonStyle = ZaldatoDialogButtonStyle.Filled },
                new ZaldatoDialogAction() { Content = Zaldato.Language.Properties.Resources.Cancel, IsCancel = true, ButtonStyle = ZaldatoDialogButtonStyle.Tonal },
            };

            return CreateShowDialog(owner, title, body, null, false, actions, ZaldatoDialogActionDirection.Horizontal, needMask);
        }

        public static bool? CreateShowDialog(Window owner, string title, string body, IEnumerable<ZaldatoDialogAction> actions, ZaldatoDialogActionDirection actionDirection = ZaldatoDialogActionDirection.Horizontal, bool needMask = true)
        {
            // Forwards with no custom content and the custom area hidden.
            return CreateShowDialog(owner, title, body, null, false, actions, actionDirection, needMask);
        }

        /// <summary>
        /// 显示对话框，带 <see cref="ZaldatoDialogType.Normal"/> 样式
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="title"></param>
        /// <param name="body"></param>
        /// <param name="customContent"></param>
        /// <param name="showCustomArea"></param>
        /// <param name="actions"></param>
        /// <param name="actionDirection"></param>
        /// <param name="needMask"></param>
        /// <returns></returns>
        public static bool? CreateShowDialog(Window owner, string title, string body, object customContent = null, bool showCustomArea = false, IEnumerable<ZaldatoDialogAction> actions = null, ZaldatoDialogActionDirection actionDirection = ZaldatoDialogActionDirection.Horizontal, bool needMask = true)
        {
            return CreateShowDialogCore(owner, ZaldatoDialogType.Normal, title, body, null, null, null, customContent, showCustomArea, actions, actionDirection, needMask);
        }

        /// <summary>
        /// 显示图标样式的对话框
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="title"></param>
        /// <param name="body"></param>
        /// <param name="icon"></param>
        /// <param name="okContent"></param>
        /// <param name="needMask"></param>
        /// <returns></returns>
        public static bool? CreateIconShowDialog(Window owner, string title, string body, string icon, string okContent, bool needMask = true)
        {
            var actions = new List<ZaldatoDialogAction>
            {
                new ZaldatoDialogAction() { Content = okContent, ButtonStyle = ZaldatoDialogButtonStyle.Filled },
                new ZaldatoDialogAction() { Content = Zaldato.Language.Properties.Resources.Cancel, IsCancel = true, ButtonStyle = ZaldatoDialogButtonStyle.Tonal },
            };

            // Uses the same confirm-and-cancel pair as the two-button CreateShowDialog, shown in
            // the Icon layout.
            return CreateIconShowDialog(owner, title, body, icon, null, false, actions, ZaldatoDialogActionDirection.Horizontal, needMask);
        }

        public static bool? CreateIconShowDialog(Window owner, string title, string body, string icon, object customContent = null, bool showCustomArea = false, IEnumerable<ZaldatoDialogAction> actions = null, ZaldatoDialogActionDirection actionDirection = ZaldatoDialogActionDirection.Horizontal, bool needMask = true)
        {
            return CreateShowDialogCore(owner, ZaldatoDialogType.Icon, title, body, icon, null, null, customContent, showCustomArea, actions, actionDirection, needMask);
        }

        /// <summary>
        /// 显示插画样式的对话框
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="title"></param>
        /// <param name="body"></param>
        /// <param name="icon"></param>
        /// <param name="okContent"></param>
        /// <param name="needMask"></param>
        /// <returns></returns>
        public static bool? CreateIllustrationShowDialog(Window owner, string title, string body, string icon, string okContent, bool needMask = true)
        {
            var actions = new List<ZaldatoDialogAction>
            {
                new ZaldatoDialogAction() { Content = okContent, ButtonStyle = ZaldatoDialogButtonStyle.Filled },
                new ZaldatoDialogAction() { Content = Zaldato.Language.Properties.Resources.Cancel, IsCancel = true, ButtonStyle = ZaldatoDialogButtonStyle.Tonal },
            };

            // The icon argument of this overload is passed on as the illustration.
            return CreateIllustrationShowDialog(owner, title, body, icon, null, false, actions, ZaldatoDialogActionDirection.Horizontal, needMask);
        }

        public static bool? CreateIllustrationShowDialog(Window owner, string title, string body, string illustration, object customContent = null, bool showCustomArea = false, IEnumerable<ZaldatoDialogAction> actions = null, ZaldatoDialogActionDirection actionDirection = ZaldatoDialogActionDirection.Horizontal, bool needMask = true)
        {
            return CreateShowDialogCore(owner, ZaldatoDialogType.Illustration, title, body, null, illustration, null, customContent, showCustomArea, actions, actionDirection, needMask);
        }

        /// <summary>
        /// 显示媒体类型对话框
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="title"></param>
        /// <param name="body"></param>
        /// <param name="media"></param>
        /// <param name="customContent"></param>
        /// <param name="showCustomArea"></param>
        /// <param name="actions"></param>
        /// <param name="actionDirection"></param>
        /// <param name="needMask"></param>
        /// <returns></returns>
        public static bool? CreateMediaShowDialog(Window owner, string title, string body, string media, object customContent = null, bool showCustomArea = false, IEnumerable<ZaldatoDialogAction> actions = null, ZaldatoDialogActionDirection actionDirection = ZaldatoDialogActionDirection.Horizontal, bool needMask = true)
        {
            return CreateShowDialogCore(owner, ZaldatoDialogType.Media, title, body, null, null, media, customContent, showCustomArea, actions, actionDirection, needMask);
        }

        /// <summary>
        /// Each helper fills only the image field that matches its dialog type and passes null for
        /// the other two.
        /// </summary>
        private static bool? CreateShowDialogCore(Window owner, ZaldatoDialogType dialogType, string title, string body, string icon, string illustration, string media, object customContent, bool showCustomArea, IEnumerable<ZaldatoDialogAction> actions, ZaldatoDialogActionDirection actionDirection, bool needMask)
        {
            // The nested Dialog initializer sets properties on the existing control returned by
            // the Dialog getter rather than assigning a new one. OnlyBody is true when title is
            // null or empty.
            var dialogWindow = new ZaldatoDialogWindow()
            {
                Owner = owner,
                Dialog =
                {
                    DialogType = dialogType,
                    Title = title,
                    Body = body,
                    Icon = icon,
                    Illustration = illustration,
                    Media = media,
                    CustomContent = customContent,
                    ShowCustomArea = showCustomArea,
                    Actions = actions,
                    ActionDirection = actionDirection,
                    OnlyBody = string.IsNullOrEmpty(title)
                }
            };
            // Without an owner the window is transparent and centered on screen. With an owner and
            // needMask it covers the owner. Otherwise it is transparent and centered on the owner.
            if (owner == null)
            {
                dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                dialogWindow.Background = System.Windows.Media.Brushes.Transparent;
            }
            else if (needMask)
            {
                if (owner.WindowState == WindowState.Maximized)
                {
                    // A maximized owner is matched by maximizing this window, limited by the
                    // owner's MaxWidth and MaxHeight.
                    dialogWindow.WindowState = WindowState.Maximized;
                    dialogWindow.MaxWidth = owner.MaxWidth;
                    dialogWindow.MaxHeight = owner.MaxHeight;
                }
                else
                {
                    // Manual placement puts the window at the owner's Left and Top. SizeToContent
                    // is switched off so the window keeps the owner's actual size rather than the
                    // size of its content.
                    dialogWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                    dialogWindow.Left = owner.Left;
                    dialogWindow.Top = owner.Top;
                    dialogWindow.Width = owner.ActualWidth;
                    dialogWindow.Height = owner.ActualHeight;
                    dialogWindow.SizeToContent = SizeToContent.Manual;
                }
            }
            else
            {
                dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dialogWindow.Background = System.Windows.Media.Brushes.Transparent;
            }

            // Returns the DialogResult that ActionButton_Click sets when an action without a
            // Command closes the window.
            return dialogWindow.ShowDialog();
        }
    }
}
