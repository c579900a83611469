/*
 * Code-behind for a profile panel with a text box for editing the user's remark. The panel's
 * DataContext is the shared ProfileViewModel instance. A remark is committed when Enter is pressed
 * in the box, or when the user left-clicks elsewhere on the control: the preview mouse-down takes
 * focus off the box, and the following preview mouse-up validates and saves. Both paths use
 * CheckValid. Valid text goes to UpdateRemark; invalid text is replaced with the stored remark,
 * and an OK dialog titled RemarkTip is shown.
 */
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonHelper;
using Zaldato.Language.Properties;
using Zaldato.Dispatcher.Windows;
using static Zaldato.Dispatcher.Windows.CommonConfirmDialog;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zaldato.DataModel.Enums;
using Zaldato.Dispatcher.Profile;

namespace Zaldato.Dispatcher.Profile
{
    /// <summary>
    /// Interaction logic for ProfileView.xaml
    /// </summary>
    public partial class ProfileView : UserControl
    {
        public ProfileView()
        {
            InitializeComponent();
            // Every ProfileView binds to the same singleton view model, so all instances show and
            // edit one shared state.
            this.DataContext = ProfileViewModel.Instance;

            tb_edit.PreviewKeyDown += (s,e) =>
            {
                if (e.Key == Key.Return)
                {
                    // Focus leaves the box before the check, so Enter ends editing whether the
                    // text is accepted or rejected.
                    tb_edit.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                    if (CheckValid(tb_edit.Text))
                    {
                        ProfileViewModel.Instance.UpdateRemark(tb_edit.Text);
                    }
                    else
                    {
                        // Rejected text is thrown away by restoring the remark stored on the user.
                        tb_edit.Text = ProfileViewModel.Instance.User.Remark;
                        CommonConfirmDialog.CreateShowDialog(Application.Current.MainWindow, new CommonConfirmDialogViewModel()
                        {
                            Title = Zaldato.Language.Properties.Resources.RemarkTip,
                            ButtonType = ButtonTypeEnum.Ok
                        });
                    }
                }
            };

            tb_edit.GotFocus += (sender,e) =>
            {
                // Puts the caret after the last character and scrolls there, so typing continues
                // at the end of the existing remark.
                tb_edit.SelectionStart = tb_edit.Text.Length;
                tb_edit.ScrollToEnd();

                if(ProfileViewModel.Instance.User != null)
                {
                   
                    // Each time the box gains focus, a RemarkModule record for the profile page is
                    // handed to ZalteLioManager.ReadyReport with false as its second argument.
                    // HasRemark is Yes only when the current remark is non-empty; for example, a
                    // null or "" remark gives No.
                    Zaldato.ZalteLio.BaseManager<ZalteLioManager>.Instance.ReadyReport(new RemarkModule() {
                        Buid = ProfileViewModel.Instance.User.KeyID,
                        Action = RemarkModule.ActionEnum.EditorClick,
                        Page = RemarkModule.PageEnum.Profile,
                        HasRemark = string.IsNullOrEmpty(ProfileViewModel.Instance.User.Remark) ? 
                        RemarkModule.HasRemarkEnum.No : RemarkModule.HasRemarkEnum.Yes
                    }, false);
                }
            };
        }

        /// <summary>
        /// Rejects a remark that contains the ASCII at sign, its full-width form, or anything
        /// ContainsEmoji flags; for example, "Ann@work" and "Ann＠work" fail, while "Ann work"
        /// passes.
        /// </summary>
        private bool CheckValid(string remark)
        {
            if (remark.Contains("@") || remark.Contains("＠") || remark.ContainsEmoji())
            {
                return false;
            }

            return true;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            // Runs on every left-button release while the editor is shown and the box has no
            // focus. This includes the release that follows the focus move made in
            // OnPreviewMouseLeftButtonDown.
            if(ProfileViewModel.Instance.ShowRemarkEditor && !tb_edit.IsFocused)
            {
                if (CheckValid(tb_edit.Text))
                {
                    ProfileViewModel.Instance.UpdateRemark(tb_edit.Text);
                }
                else
                {
                    tb_edit.Text = ProfileViewModel.Instance.User.Remark;
                    CommonConfirmDialog.CreateShowDialog(Application.Current.MainWindow, new CommonConfirmDialogViewModel()
                    {
                        Title = Zaldato.Language.Properties.Resources.RemarkTip,
                        ButtonType = ButtonTypeEnum.Ok
                    });
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (ProfileViewModel.Instance.ShowRemarkEditor && tb_edit.IsFocused)
            {
                // Taking focus away here sets up the commit: by the matching preview mouse-up the
                // box is no longer focused, so OnPreviewMouseLeftButtonUp validates and saves the
                // text.
                tb_edit.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Marks left-button presses that reach this control as handled, so they stop bubbling
            // to parent elements.
            e.Handled = true;
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // Right-button presses are stopped here in the same way.
            e.Handled = true;
        }
    }
}
