/*
 * Static helpers for contact and group actions, each handing a request to
 * Manager.Instance.Plug.StartAction with an ActionParamer. Delete and leave can ask the user first
 * through a confirmation dialog owned by the main window. Kick always asks first. In every case
 * only an explicit false from the dialog cancels and returns false. A null result goes ahead like
 * true. AddContact never prompts and passes its optional callback straight through to the action.
 */
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.Windows;
using static Zaldato.Dispatcher.Windows.CommonConfirmDialog;
using Zaldato.Language.Properties;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Windows;

namespace Zaldato.Dispatcher.Helpers
{
    public class CommonMethods
    {
        public static bool DeleteContact(HeadModel target, bool promptForConfirmation = false)
        {
            if (promptForConfirmation)
            {
                var confirmDialogViewModel = new CommonConfirmDialogViewModel();
                confirmDialogViewModel.ButtonType = ButtonTypeEnum.CancelSubmit;
                confirmDialogViewModel.Title = Resources.RemoveContact;
                confirmDialogViewModel.Content = string.Format(Resources.RemoveFromContacts, target.AliasByRemark);
                var result = CommonConfirmDialog.CreateShowDialog(Application.Current.MainWindow, confirmDialogViewModel);
                // Only an explicit false cancels. A null result falls through and the contact is
                // still removed.
                if (result.HasValue && !result.Value) return false;
            }

            //删除CH_135_REMOVE_CONTACT
            Manager.Instance.Plug.StartAction(ActionTypes.DeleteBuddy,
                new ActionParamer { Str0 = target.KeyID });
            // True only means the delete action was started; its outcome is not awaited here.
            return true;
        }

        public static void AddContact(List<string> buids, System.Action<JToken> callback = null)
        {
            // The id list goes in Models rather than Str0, so several contacts can be added in one
            // action. The callback may be null.
            Manager.Instance.Plug.StartAction(ActionTypes.AddBuddy, new ActionParamer { Models = buids, SuccessCallback = callback });
        }

        public static bool LeaveGroup(GroupModel group, bool askForConfirmation = false)
        {
            if (askForConfirmation)
            {
                var confirmDialogViewModel = new CommonConfirmDialogViewModel();
                confirmDialogViewModel.ButtonType = ButtonTypeEnum.CancelSubmit;
                confirmDialogViewModel.Title = Resources.LeaveGroup;
                confirmDialogViewModel.Content = string.Format(Resources.LeaveGroupMessage, @group.AliasByRemark);
                var result = CommonConfirmDialog.CreateShowDialog(Application.Current.MainWindow, confirmDialogViewModel);
                if (result.HasValue && !result.Value) return false;
            }

            //离开群 ActionTypes.CH_128_LEAVE_GROUP
            Manager.Instance.Plug.StartAction(ActionTypes.LeaveGroup,
                new ActionParamer { Str0 = @group.KeyID });
            return true;
        }

        /// <summary>
        /// Unlike the other helpers, there is no flag to skip the dialog; it is always shown.
        /// </summary>
        public static bool KickGroupMember(GroupModel group, UserModel target)
        {
            var confirmDialogViewModel = new CommonConfirmDialogViewModel();
            confirmDialogViewModel.ButtonType = ButtonTypeEnum.CancelSubmit;
            confirmDialogViewModel.Title = Resources.RemoveMember;
            confirmDialogViewModel.Content = string.Format(Resources.RemoveFromGroup, target.AliasByRemark);
            var result = CommonConfirmDialog.CreateShowDialog(Application.Current.MainWindow, confirmDialogViewModel);
            if (result.HasValue && !result.Value) return false;

            //踢出群成员 ActionTypes.CH_134_KICKING_OUT_GROUP_MEMBERS
            Manager.Instance.Plug.StartAction(ActionTypes.KickGroupMember,
                new ActionParamer { Str0 = group.Gid, Str1 = target.KeyID });
            return true;
        }
    }
}
