/*
 * Backs a single, lazily created profile view: UpdateUser stores a UserModel together with the
 * caller's from and scene codes, and every command then acts on that stored user. Each command
 * passes the real work to Manager.Instance.Plug through StartHandle or StartAction and then files
 * a ProfileModule click report with ZalteLioManager. That report carries the stored from code and,
 * when the scene code is not negative, the scene. UpdateRemark works out whether a remark was
 * added, changed, deleted or left alone and reports that as a RemarkModule, waiting for the
 * dispatcher acknowledgement only when a change is actually sent. IsMe and ShowRemarkEditor are
 * derived when the user is assigned, so UpdateUser has to run before the commands for their
 * reports to carry a user.
 */
using Zaldato.CommonHelper;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.Base;
using Zaldato.Dispatcher.Command;
using Zaldato.Dispatcher.Windows;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Zaldato.DataModel.Models;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;

namespace Zaldato.Dispatcher.Profile
{
    public class ProfileViewModel : BaseViewModel
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance once, on the first read of
        /// Instance, even when several threads read it at the same time; the private constructor
        /// keeps every caller on that one instance.
        /// </summary>
        private static readonly Lazy<ProfileViewModel> lazy = new Lazy<ProfileViewModel>(() => new ProfileViewModel());
        public static ProfileViewModel Instance { get { return lazy.Value; } }
        private ProfileViewModel() { }

        private UserModel user;
        public UserModel User
        {
            get { return user; }
            private set
            {
                user = value;
                // IsMe compares the user's KeyID with the signed-in user's Uid. When the new value
                // is null, IsMe keeps its previous value, but ShowRemarkEditor still returns false
                // through its own null check.
                if (user != null)
                {
                    IsMe = (user.KeyID.Equals(ZALDATO.Instance.User.Uid));
                }
                OnPropertyChanged(v => User);
                // ShowRemarkEditor has no backing field, so the setter raises its change notice
                // here, after IsMe has been updated, so that bindings reread it against the new
                // user.
                OnPropertyChanged(v => ShowRemarkEditor);
            }
        }

        /// <summary>
        /// True only for a buddy who is not the signed-in user. For example, a user with IsBuddy
        /// true whose KeyID equals the own Uid gives false, because IsMe is checked first.
        /// </summary>
        public bool ShowRemarkEditor
        {
            get
            {
                if (IsMe) { return false; }
                if (User == null) { return false; }
                return User.IsBuddy;
            }
        }

        /// <summary>
        /// Set to true by ShowMoreMenuCommand and to false by RemoveContactCommand; no other code
        /// here changes it.
        /// </summary>
        private bool showMoreMenu;
        public bool ShowMoreMenu
        {
            get { return showMoreMenu; }
            set
            {
                showMoreMenu = value;
                OnPropertyChanged(v => ShowMoreMenu);
            }
        }

        private bool isMe;
        public bool IsMe
        {
            get { return isMe; }
            set { isMe = value; OnPropertyChanged(v => IsMe); }
        }

        /// <summary>
        /// Report codes stored by UpdateUser, both defaulting to -1. fromType is cast to
        /// ProfileModule.FromType as it stands, even when it is -1, while sceneType is copied into
        /// a report only when it is 0 or more.
        /// </summary>
        private int fromType;
        private int sceneType;

        /// <summary>
        /// Each read of this property builds a fresh VMCommand. Unlike the other commands, this one
        /// reads User.KeyID and User.IsBuddy with no null check, so a user must have been set
        /// through UpdateUser before it runs, or a NullReferenceException follows.
        /// </summary>
        public ICommand ShowMoreMenuCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    ShowMoreMenu = true;
                    var model = new ProfileModule
                    {
                        Opt = ProfileModule.OptType.Click,
                        Buid = User.KeyID,
                        Item = ProfileModule.ItemType.More,
                        CanChat = User.IsBuddy ? ProfileModule.CanChatType.Yes : ProfileModule.CanChatType.No,
                        From = (ProfileModule.FromType)fromType,
                    };
                    // A value of -1 marks "no scene", and Scene is then left at its default in the
                    // report; every command and UpdateUser repeat this same check.
                    if (sceneType > -1)
                    {
                        model.Scene = (ProfileModule.SceneType)sceneType;
                    }
                    ZalteLioManager.Instance.ReadyReport(model);
                }
                );
            }
        }

        public ICommand OpenContactIconCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    if (User != null && !String.IsNullOrEmpty(User.Icon))
                    {
                        // Opens the icon at the 2560 size in the photo viewer with the fixed
                        // arguments shown. Nothing happens when there is no user or when the icon
                        // id is null or empty, and no report is filed either way.
                        PhotoViewerWindow.View(FileHelper.GetPhotoUrlFromId(User.Icon, PictureSize.SIZE_2560), 0, 2560, 1440);
                    }
                });
            }
        }

        public ICommand OpenChatCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    if (User != null)
                    {
                        // Asks Plug to open the chat for this KeyID; the click report is filed
                        // after that call returns.
                        Manager.Instance.Plug.StartHandle(HandleTypes.OpenChatById, new HandleParamer { Str0 = User.KeyID, BoolValue0 = true });
                        var model = new ProfileModule
                        {
                            Opt = ProfileModule.OptType.Click,
                            Buid = User.KeyID,
                            Item = ProfileModule.ItemType.Chat,
                            CanChat = User.IsBuddy ? ProfileModule.CanChatType.Yes : ProfileModule.CanChatType.No,
                            From = (ProfileModule.FromType)fromType,
                        };
                        if (sceneType > -1)
                        {
                            model.Scene = (ProfileModule.SceneType)sceneType;
                        }
                        ZalteLioManager.Instance.ReadyReport(model);
                    }
                });
            }
        }

        public ICommand AVPhoneCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    if (User != null)
                    {
                        // AVPHONE is started before the call handle. The audio and video commands
                        // send the same pair of handles in the same order, with Int0 set to 0, and
                        // differ only in StartAudioCall versus StartVideoCall and in the reported
                        // item.
                        Manager.Instance.Plug.StartHandle(HandleTypes.AVPHONE, new HandleParamer { BoolValue0 = true });
                        Manager.Instance.Plug.StartHandle(HandleTypes.StartAudioCall, new HandleParamer { Str0 = User.KeyID, Int0 = 0 });
                        var model = new ProfileModule
                        {
                            Opt = ProfileModule.OptType.Click,
                            Buid = User.KeyID,
                            Item = ProfileModule.ItemType.Audio_call,
                            CanChat = User.IsBuddy ? ProfileModule.CanChatType.Yes : ProfileModule.CanChatType.No,
                            From = (ProfileModule.FromType)fromType,
                        };
                        if (sceneType > -1)
                        {
                            model.Scene = (ProfileModule.SceneType)sceneType;
                        }
                        ZalteLioManager.Instance.ReadyReport(model);
                    }
                });
            }
        }

        public ICommand AVVideoCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    if (User != null)
                    {
                        Manager.Instance.Plug.StartHandle(HandleTypes.AVPHONE, new HandleParamer { BoolValue0 = true });
                        Manager.Instance.Plug.StartHandle(HandleTypes.StartVideoCall, new HandleParamer { Str0 = User.KeyID, Int0 = 0 });
                        var model = new ProfileModule
                        {
                            Opt = ProfileModule.OptType.Click,
                            Buid = User.KeyID,
                            Item = ProfileModule.ItemType.Video_call,
                            CanChat = User.IsBuddy ? ProfileModule.CanChatType.Yes : ProfileModule.CanChatType.No,
                            From = (ProfileModule.FromType)fromType,
                        };
                        if (sceneType > -1)
                        {
                            model.Scene = (ProfileModule.SceneType)sceneType;
                        }
                        ZalteLioManager.Instance.ReadyReport(model);
                    }
                });
            }
        }

        public ICommand AddContactCommand
        {
            get
            {
                return new VMCommand(o =>
                {
                    if (User != null)
                    {
                        // Sends the add-buddy action with the KeyID wrapped in a one-item list.
                        // CanChat is always reported as No here, rather than read from IsBuddy as
                        // in the other commands.
                        Manager.Instance.Plug.StartAction(ActionTypes.AddBuddy, new ActionParamer { Models = new List<string> { User.KeyID } });
                        var model = new ProfileModule
                        {
                            Opt = ProfileModule.OptType.Click,
                            Buid = User.KeyID,
                            Item = ProfileModule.ItemType.Request_sent,
                            CanChat = ProfileModule.CanChatType.No,
                            From = (ProfileModule.FromType)fromType,
                        };
                        if (sceneType > -1)
                        {
                            model.Scene = (ProfileModule.SceneType)sceneType;
                        }
                        ZalteLioManager.Instance.ReadyReport(model);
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
                    if (User != null)
                    {
                        // Both favorite commands use the same Favorite action with the KeyID in
                        // Str0; BoolValue0 true adds the favorite and false removes it.
                        Manager.Instance.Plug.StartAction(ActionTypes.Favorite, new ActionParamer { Str0 = User.KeyID, BoolValue0 = true });
                        var model = new ProfileModule
                        {
                            Opt = ProfileModule.OptType.Click,
                            Buid = User.KeyID,
                            Item = ProfileModule.ItemType.Add_favorite,
                            CanChat = User.IsBuddy ? ProfileModule.CanChatType.Yes : ProfileModule.CanChatType.No,
                            From = (ProfileModule.FromType)fromType,
                        };
                        if (sceneType > -1)
                        {
                            model.Scene = (ProfileModule.SceneType)sceneType;
                        }
                        ZalteLioManager.Instance.ReadyReport(model);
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
                    if (User != null)
                    {
                        Manager.Instance.Plug.StartAction(ActionTypes.Favorite, new ActionParamer { Str0 = User.KeyID, BoolValue0 = false });
                        var model = new ProfileModule
                        {
                            Opt = ProfileModule.OptType.Click,
                            Buid = User.KeyID,
                            Item = ProfileModule.ItemType.Remove_favorite,
                            CanChat = User.IsBuddy ? ProfileModule.CanChatType.Yes : ProfileModule.CanChatType.No,
                            From = (ProfileModule.FromType)fromType,
                        };
                        if (sceneType > -1)
                        {
                            model.Scene = (ProfileModule.SceneType)sceneType;
                        }
                        ZalteLioManager.Instance.ReadyReport(model);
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
                    if (User != null)
                    {
                        // Closes the more menu before the delete is sent. This is the only report
                        // here that also sets Status to Yes, and its CanChat reflects IsBuddy as
                        // it stands when the report is built, right after the delete action is
                        // started.
                        ShowMoreMenu = false;
                        Manager.Instance.Plug.StartHandle(HandleTypes.AVPHONE, new HandleParamer { BoolValue0 = true});
                        Manager.Instance.Plug.StartAction(ActionTypes.DeleteBuddy, new ActionParamer { Str0 = User.KeyID });
                        var model = new ProfileModule
                        {
                            Opt = ProfileModule.OptType.Click,
                            Buid = User.KeyID,
                            Item = ProfileModule.ItemType.delete,
                            CanChat = User.IsBuddy ? ProfileModule.CanChatType.Yes : ProfileModule.CanChatType.No,
                            From = (ProfileModule.FromType)fromType,
                            Status = ProfileModule.StatuType.Yes,
                        };
                        if (sceneType > -1)
                        {
                            model.Scene = (ProfileModule.SceneType)sceneType;
                        }
                        ZalteLioManager.Instance.ReadyReport(model);
                    }
                });
            }
        }

        /// <summary>
        /// Compares the trimmed new remark with User.Remark and reports the outcome as a
        /// RemarkModule with Source set to Profile. newValue must not be null, because Trim runs
        /// before any check. Only a real change calls SetRemarkName, and the report for that change
        /// is sent from the acknowledgement callback; the no-change cases report at once.
        /// </summary>
        public void UpdateRemark(string newValue)
        {
            newValue = newValue.Trim();
            if (User != null)
            {
                RemarkModule.ModifyEnum modify = RemarkModule.ModifyEnum.Add;
                // Both values are empty, for example a null remark and an input of three spaces
                // that trims to an empty string: there is nothing to send, so Nothing is reported
                // and the method stops.
                if (string.IsNullOrEmpty(newValue) && string.IsNullOrEmpty(User.Remark))
                {
                    modify = RemarkModule.ModifyEnum.Nothing;
                    var model = new RemarkModule()
                    {
                        Buid = User.KeyID,
                        Action = RemarkModule.ActionEnum.Result,
                        Source = RemarkModule.SourceEnum.Profile,
                        Modify = modify,
                    };
                    ZalteLioManager.Instance.ReadyReport(model);
                    return;
                }
                if (newValue != User.Remark)
                {
                    //改备注
                    if (String.IsNullOrEmpty(User.Remark) && !String.IsNullOrEmpty(newValue))
                    {
                        modify = RemarkModule.ModifyEnum.Add;
                    }
                    else if (!string.IsNullOrEmpty(User.Remark) && !String.IsNullOrEmpty(newValue))
                    {
                        modify = RemarkModule.ModifyEnum.Change;
                    }
                    else if (!string.IsNullOrEmpty(User.Remark) && String.IsNullOrEmpty(newValue))
                    {
                        // Clearing a remark is reported as Nothing when the old remark equals
                        // Alias and as Delete otherwise; for example, Remark "Ann" with Alias
                        // "Bob" gives Delete. SetRemarkName is still called with the empty string
                        // in both cases.
                        modify = (User.Remark == User.Alias) ? RemarkModule.ModifyEnum.Nothing : RemarkModule.ModifyEnum.Delete;
                    }
                    // The callback reads User when it runs, not when it is built, so its Buid is
                    // whichever user is set at acknowledgement time. modify is already fixed by
                    // then, because the method returns right after the action is started.
                    Action callback = () =>
                    {
                        var model = new RemarkModule()
                        {
                            Buid = User.KeyID,
                            Action = RemarkModule.ActionEnum.Result,
                            Source = RemarkModule.SourceEnum.Profile,
                            Modify = modify,
                        };
                        ZalteLioManager.Instance.ReadyReport(model);
                    };
                    Manager.Instance.Plug.StartAction(ActionTypes.SetRemarkName, new ActionParamer { Str0 = User.KeyID, Str1 = newValue, onDispatcherAckCallback = callback });
                    return;
                }
                // Reached when the trimmed value equals the stored remark, for example " Ann "
                // against "Ann". No action is sent, only an immediate Nothing report.
                modify = RemarkModule.ModifyEnum.Nothing;
                {
                    var model = new RemarkModule()
                    {
                        Buid = User.KeyID,
                        Action = RemarkModule.ActionEnum.Result,
                        Source = RemarkModule.SourceEnum.Profile,
                        Modify = modify,
                    };
                    ZalteLioManager.Instance.ReadyReport(model);
                }
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="target">资料模型</param>
        /// <param name="from">来源</param>
        /// <param name="scene">场景</param>
        public void UpdateUser(UserModel target, int from = -1, int scene = -1)
        {
            // User is assigned first so its setter updates IsMe and ShowRemarkEditor before the
            // reports below read them. target must not be null, since the show report reads
            // target.KeyID directly.
            User = target;
            fromType = from;
            sceneType = scene;
            //首屏
            {
                // The show report sets Opt to Show and has no Item, unlike the click reports that
                // the commands file.
                var model = new ProfileModule
                {
                    Opt = ProfileModule.OptType.Show,
                    Buid = target.KeyID,
                    CanChat = target.IsBuddy ? ProfileModule.CanChatType.Yes : ProfileModule.CanChatType.No,
                    From = (ProfileModule.FromType)fromType,
                };
                if (sceneType > -1)
                {
                    model.Scene = (ProfileModule.SceneType)sceneType;
                }
                ZalteLioManager.Instance.ReadyReport(model);
            }

            //备注图标
            if (ShowRemarkEditor)
            {
                // Filed only when the editor is visible, that is, for a buddy other than the
                // signed-in user. HasRemark is Yes for any non-empty remark and No for a null or
                // empty one.
                var model = new RemarkModule()
                {
                    Buid = User.KeyID,
                    Action = RemarkModule.ActionEnum.ShowEditor,
                    Page = RemarkModule.PageEnum.Profile,
                    HasRemark = string.IsNullOrEmpty(User.Remark) ? RemarkModule.HasRemarkEnum.No : RemarkModule.HasRemarkEnum.Yes
                };
                ZalteLioManager.Instance.ReadyReport(model);
            }
        }
    }
}
