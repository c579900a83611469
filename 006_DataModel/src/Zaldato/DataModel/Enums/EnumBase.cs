/*
 * Declares the shared enum types of the data model: presence-like states, network and local action
 * kinds, chat, message, file and call states, handle types, log kinds and task results. A member
 * with no initializer takes the number one above the previous member, starting at 0. Inserting or
 * reordering members therefore changes the number of every later member. Only ContentType,
 * ChatTypes, MessageSendState and ButtonTypeEnum spell out values, and ButtonTypeEnum is a flags
 * enum of powers of two. Members after the "Used by the other parts" comments simply continue the
 * numbering.
 */
using System;

namespace Zaldato.DataModel.Enums
{
    /// <summary>
    /// Nine members numbered 0 to 8 in order, so default(Primitive) is Available, not Unknown (7)
    /// or DoesNotApply (8).
    /// </summary>
    public enum Primitive
    {

        Available,
        Busy,
        Away,
        Invisible,
        Mobile,
        Offline,
        Pending,
        Unknown,
        DoesNotApply
    }

    /// <summary>
    /// Shares many member names with ActionTypes, but each enum numbers by its own positions:
    /// GetStarted is 1 here and 3 in ActionTypes. Converting between the two must go by name;
    /// casting the number picks a different member.
    /// </summary>
    public enum NetActionTypes
    {
        SyncChaters,
        GetStarted,
        RequestAppCode,
        CheckAppCode,
        PhoneLogin,
        CookieLogin,
        SetInterOpDeletionStatus,
        SyncUnknownAndSend,
        PixelUpload,
        SendNormalMessage,
        SharePhoto,
        ShareAudio,
        ShareVideo,
        RequestQRcode,
        InvalidateQRcode,
        GetMyProfile,
        GetChaters,
        DownloadChunk,
        DeletePhoto,
        UploadOwnProfile,
        UploadGroupProfile,
        GetObjects,
        SyncBuddyList,
        OpenChat,
        SyncGroupMembers,
        GetConversation,
        GetRecentMessags,
        ClearHistory,
        DeleteChatHistory,
        MarkMessagesAsRead,
        SendTypingState,
        GetStickerPacks,
        GetPackStickers,
        SyncStories,
        ViewStory,
        GetViewers,
        DeleteStory,
        LikeStory,
        Favorite,
        DeleteBuddy,
        AddBuddy,
        GetBlockedBuddies,
        BlockContact,
        Muted,
        LeaveGroup,
        CreateGroup,
        SendInviteBuddiesToGroup,
        KickGroupMember,
        GetAccountData,
        AcceptGDPR,
        ReportAppServiceTime,
        SendFeedback,
        NotifyUserIsActive,
        GroupAV_JoinGroup,
        GroupAV_AnybodyThere2,
        GroupAV_RingMembers,
        GroupAV_SendMuteStatus,
        GroupAV_SendCameraMuteStatus,
        GroupAV_LeaveGroupCall,
        GroupAV_InviteBatchToGroup2,
        AV_StartChat,
        AV_SendMessage,
        AV_MacawNotifyCallAnswered,
        SendDeleteNotify,
        SendNormalMessage_Pin,
        SyncAssistantIM,
        GetMediaMsgs,

        // Used by the other parts.
        AVNotifyCallAnswered,
        GroupAVInviteBatchToGroup3,
        ClearChatHistory,
        CommentStory,
        DelChat,
        ExportProfile,
        GetAllStickyChat,
        GetClientSettingConfigs,
        GetEmojis,
        GetStoryList,
        GetThirdSsoToken,
        GotoMessage,
        MESSAGE_SEND_NERV,
        Message,
        NetActionType_ClearModelHistory,
        NetActionType_ObjectsDeleted,
        ReadChat,
        RefreshBuddyList,
        RefreshChatList,
        SEND_MESSAGE_NERV_FILE_HELPER,
        SaveRemarkName,
        SaveStickyInfo,
        SendFileHelperMessage,
        SendFileMessage,
        SendImData,
        SendImData_FileHelper,
        SendMsg,
        SendPhotoMessage,
        SendVideoMessage,
        SendVideoMessageNerv,
        SyncChatBeforeMessages,
        SyncRecentChatMessages,
        _SingleMessage_VoiceData,
        _SingleMessage_VoiceNervUpload
    }

    /// <summary>
    /// Numbered by position from ErrorReporter at 0. Many members, such as DBAddByModel or
    /// GetChaterById, have no namesake in NetActionTypes, so not every value here maps to a network
    /// action.
    /// </summary>
    public enum ActionTypes
    {
        ErrorReporter,
        GetChaters,
        GetContacts,
        GetStarted,

        RequestAppCode,
        CheckAppCode,
        PhoneLogin,
        CookieLogin,
        SignedOn,
        SignOff,
        RemoveChater,

        MessageReceive,
        MarkMessagesAsRead,
        UnreadMessageReceive,
        MarkAllUnreadChatersAsRead,
        TypingState,
        MessageDelivered,
        MessageSeen,
        GroupMessageSeen,
        ChatOpenedOrClosed,
        GroupChatOpenedOrClosed,
        ObjectsDeleted,

        BuddyAdded,
        BuddyRemove,
        MessageSend,

        RequestQRcode,
        InvalidateQRcode,
        Connected,
        Disconnected,
        Reconnect,
        DevToolsMessage,
        GetMyProfile,
        Resetted,
        SystemResume,
        AddStoryEnter,
        SyncBuddyList,
        OpenChat,
        SyncGroupMembers,
        GetRecentMessages,
        GetConversation,
        CheckMsgTimeStamp,
        UpdateTableMsgLink,
        GetChaterById,
        GetHeadModelById,
        ResendUnackedMessages,
        DeleteOldMessage,
        ReduceMessages,
        MarkDeliveredMessages,
        SendTypingState,
        GetStickerPacks,
        GetPackStickers,
        SyncStories,
        ViewStory,
        GetViewers,
        DeleteStory,
        LikeStory,
        ReceiveStoryMessage,
        Favorite,
        DeleteBuddy,
        AddBuddy,
        BlockContact,
        DeleteChatHistory,
        Muted,
        LeaveGroup,
        GetAllBuddies,
        CreateGroup,
        SendInviteBuddiesToGroup,
        ShareMessage,
        GetBlockedBuddies,
        KickGroupMember,
        GetObjects,
        ClearHistory,
        GetAccountData,
        UploadOwnProfile,
        LogToBackend,
        AcceptGDPR,
        ReportAppServiceTime,
        GetUsersByIDs,
        GetGroupsByIDs,
        DBAddByModel,
        DBDeleteByModel,
        DBUpdateByModel,
        SendFeedback,
        NotifyUserIsActive,
        DBAddOrReplaceModel,
        GetFailedMessage,
        CancelNervUpload,
        CancelNervDownload,
        ReSendFile,
        AV_Message,
        GroupAV_JoinGroup,
        GroupAV_AnybodyThere2,
        GroupAV_RingMembers,
        GroupAV_SendMuteStatus,
        GroupAV_SendCameraMuteStatus,
        GroupAV_LeaveGroupCall,
        GroupAV_InviteBatchToGroup2,
        AV_StartChat,
        AV_SendMessage,
        AV_MacawNotifyCallAnswered,
        GetAllGroups,
        AnybodyThere,
        GroupAVStart,
        NotifyMessageDelete,
        GetMessageByObjectIds,
        DeleteChat,
        GetLocalFileMessages,
        GetFileHelperPhotos,
        SyncAssistantIM,
        GetMediaMsgs,
        UpdateTableMsgLinkByMsg,

        // Used by the other parts.
        AVNotifyCallAnswered,
        ActionType_ClearChatHistory,
        ActionType_LogFileBegin,
        ActionType_MessagesGetListWithQuery,
        ActionType_SendMessage,
        AddLinkManyMessage,
        AddLinkMessage,
        BgmsourceNotify,
        Buddy,
        BuddyDeleted,
        Callkit,
        ChannelCallkit,
        ChatClosed,
        ChatDeleteFromHistory,
        ChatMessageDeleteBatch,
        CommentStory,
        DataTyping,
        DeletePendingMessages,
        ExitAllForClose,
        FeaturedGifs,
        GetCenterMessageLib,
        GetClientSettingConfigs,
        GetContactsIds,
        GetEmojiList,
        GetEmojis,
        GetGroupMessages,
        GetGroupModels,
        GetInChainMsgChain,
        GetLastMessageByNet,
        GetPersonModels,
        GetShareProfile,
        GetToppedChats,
        GetUserMessages,
        GotoMessage,
        GroupChatInteracting,
        GroupMessage,
        GroupPullOn,
        HandleIDS,
        HandlerNetState,
        HideChat,
        ImData,
        InteractingChat,
        MESSAGE_INSERT_SENT,
        MakeMySendedMessage,
        MessageDeleted,
        MessageReceived,
        MessageReplace,
        MessageSending,
        MessageSent,
        NetworkNotAvailable,
        NewChatOpened,
        NotifyBuddyRemove,
        NotifyMessage,
        ReceiveMessageChain,
        RecentContact,
        RefreshUI,
        RemoteReadedMessages,
        ResetConnected,
        SearchEmojiListByKeyword,
        SearchEmojis,
        SearchGif,
        SendMessageSuccess,
        SendMessageToBusiness,
        SetOutChainMsgChain,
        SetRemarkName,
        StickyChat,
        TryReloadChatListFromDb,
        UnreadReceive,
        notifyAcceptsTypingState,
        notifyBlock
    }

    /// <summary>
    /// Each member states its number, 0 to 9 in order, so default(ContentType) is Profile; the next
    /// free number is 10.
    /// </summary>
    public enum ContentType
    {
        Profile = 0,
        ProfileSettings = 1,
        Home = 2,
        BlockedContacts = 3,
        SendFeedback = 4,
        DevTools = 5,
        InviteFriends = 6,
        CreateGroup = 7,
        DirectorySearch = 8,
        Gallery = 9
    }

    /// <summary>
    /// Sent is 0, Received 1 and System 2, and the later members continue from My at 3 to One2One
    /// at 7.
    /// </summary>
    public enum MessageType
    {
        Sent,
        Received,
        System,

        // Used by the other parts.
        My,
        Others,
        Usual,
        Text,
        One2One
    }

    /// <summary>
    /// default(AVStateEnum) is NONE (0). TALKING (4) and Connected (6) are separate members despite
    /// the mixed casing, and the later block runs from Ringing at 5 to Linking at 7.
    /// </summary>
    public enum AVStateEnum
    {
        NONE,
        WAITING,
        CALLING,
        RECEIVING,
        TALKING,

        // Used by the other parts.
        Ringing,
        Connected,
        Linking
    }

    /// <summary>
    /// NONE is 0 and the default, and the rest follow in order up to MergeFooter at 4.
    /// </summary>
    public enum MessageMergeState
    {
        NONE,
        NOHEAD,
        MERGE,
        //如果一个Merge的Header的HeadView
        MergeHeader,
        //如果一个Merge的Footer的HeadView
        MergeFooter,
    }

    /// <summary>
    /// FileType and FileTypeEnum are separate types with overlapping names, such as Video (2 here,
    /// 7 there), so a cast between them does not keep the meaning.
    /// </summary>
    public enum FileType
    {
        Image,
        Audio,
        Video,
        File,

        // Used by the other parts.
        BUZZ,
        Vcard,
        NERV_TRANSFER_TYPE_MSG
    }

    /// <summary>
    /// No member has the value 1, so (ChatTypes)1 is an unnamed value whose ToString gives "1".
    /// default(ChatTypes) is Person_Chat, not Unknow, and that is what a new ChaterModel holds
    /// until its type is set.
    /// </summary>
    public enum ChatTypes { Unknow = -1, Person_Chat = 0, Group_Chat = 2, Story_Chat = 3, FileHelper_Chat = 4, Myself = 5 };

    /// <summary>
    /// Numbered 0 to 4 in order, so an unset MessageState reads as SENDING.
    /// </summary>
    public enum MessageState
    {
        SENDING,
        ACKED,
        DELIVERED,
        SEEN,
        SENDFAILED
    };

    /// <summary>
    /// account starts at 0 and imodns is 10. SignupSuccess continues at 11, through SignupStructure
    /// at 21.
    /// </summary>
    public enum DataType
    {
        account,
        session,
        mobile,
        av,
        avconv,
        groupav,
        blist,
        conv,
        zaldato_directory,
        broadcast,
        imodns,

        // Used by the other parts.
        SignupSuccess,
        SignupFail,
        ResetSuccess,
        CreateGroup,
        GroupUpdate,
        GroupMember,
        Contacts,
        ContactUpdate,
        ChatMessage,
        Story,
        SignupStructure
    }

    /// <summary>
    /// RECENT through SEND take 0 to 5, and SendTextMessage to Local continue at 6 to 13.
    /// </summary>
    public enum MessageOrigin
    {
        RECENT,
        RECV,
        HISTORY,
        REFLECT,
        UNREAD,
        SEND,

        // Used by the other parts.
        SendTextMessage,
        Non,
        NetworkIn,
        Database,
        FriendMessage,
        FromNearby,
        GroupMesage,
        Local
    }

    /// <summary>
    /// 消息发送或接收的状态
    /// </summary>
    public enum MessageSendState
    {
        /// <summary>
        /// 0是发送成功
        /// </summary>
        Success,

        /// <summary>
        /// 发送中
        /// </summary>
        Sending = 2,

        /// <summary>
        /// -1是发送失败
        /// </summary>
        Fail = -1,
      

        //3：隐藏 (别人发送消息)   4: 撤回消息(已经发送消息)
      
        Hide=3,
        /// <summary>
        /// By number the order is Fail -1, Success 0, Sending 2, Hide 3 and Retract 4, with 1
        /// unused. Comparisons such as state &gt; Success therefore follow these numbers, not the
        /// order of declaration, and default(MessageSendState) is Success.
        /// </summary>
        Retract=4
    }

    public enum DevDataType
    {
        Incoming,
        Received,
        Sent
    }

    public enum ImageTypes
    {
        Normal,
        Gif,
        WebP
    }

    public enum FileTypeEnum
    {
        Unknown,
        Document,
        Excel,
        Music,
        Pdf,
        Photo,
        Ppt,
        Video,
        Word,
        Zip
    }

    /// <summary>
    /// Each button is its own bit, so sets combine with |. For example, Cancel | Delete is 9, and
    /// CancelSubmit (3).HasFlag(Ok) is true. Only_Ok (32) is a separate bit from Ok (2).
    /// </summary>
    [Flags]
    public enum ButtonTypeEnum
    {
        Cancel = 1,
        Ok = 2,
        Download = 4,
        Delete = 8,
        End = 16,
        Only_Ok = 32,
        TryAgain = 64,
        Update = 128,
        // Cancel and confirm buttons together.
        CancelSubmit = Cancel | Ok
    }

    /// <summary>
    /// Normal through Restart take 0 to 4, so an unset EnumStartupMode reads as Normal.
    /// </summary>
    public enum EnumStartupMode
    {
        /// <summary>
        /// 正常启动
        /// </summary>
        Normal,

        /// <summary>
        /// 修改用户登录
        /// </summary>
        ChangeUser,

        /// <summary>
        /// 强制离线
        /// </summary>
        ForcePCOff,

        /// <summary>
        /// 程序正常退出
        /// </summary>
        Exit,

        /// <summary>
        /// 程序重启
        /// </summary>
        Restart
    }

    /// <summary>
    /// Numbered 0 to 25 by position. Members that follow comment lines are still counted:
    /// NavigateTo is 7, MessageNotice 9 and DeleteStory 18.
    /// </summary>
    public enum HandleTypes
    {
        Activated,
        Deactivated,
        OpenChatById,
        UpdateUnreadCount,

        MarkStoryAsViewed,
        SendStoryReply,
        OpenStory,

        //会话详情的时候导航到其他页面的事件
        NavigateTo,
        SetContactListItem,
        //会话可能显示ImoAppTips
        MessageNotice,
        UpdateNewDayActivity,
        NavigateToNextConversation,

        //激活 WinformApp
        ActivateConversation,
        StartAudioCall,
        StartVideoCall,
        JoinGroupCall,
        Shutdown,
        NavigateToMessageTab,
        //通知页面删除story
        DeleteStory,

        // Used by the other parts.
        AVPHONE,
        HANDLE_CURRENTCHATCHANGED,
        HANDLE_TABCHANGED,
        OpenChat,
        ExitAllForClose,
        BreakOuAllForClose,
        StoryFileNotFound
    }

    /// <summary>
    /// Text through Video take 0 to 7, and the later block runs from Gif at 8 to ApolloGame at 21.
    /// </summary>
    public enum MessageContentType
    {
        Text,

        Photo,

        File,

        Audio,

        ObjectReply,

        Sticker,

        System,

        Video,

        // Used by the other parts.
        Gif,
        NewSticker,
        CallLog,
        Dice,
        GroupCall,
        UniversalCard,
        UserProfile,
        BigGroupInvite,
        MessageReply,
        GifSticker,
        Forward,
        Object,
        Stamp,
        ApolloGame
    }

    /// <summary>
    /// Log through LogFail take 0 to 4, and Bi starts the later block at 5.
    /// </summary>
    public enum LogTypes
    {
        Log,
        LogSignOff,
        LogWithSource,
        LogQuit,
        LogFail,

        // Used by the other parts.
        Bi,
        Error,
        Operation,
        ProductAnalysisThrough,
        SEND_MEDIA_MSG_FAILED,
        SendMessage,
        ZensalioEventLog
    }

    public enum PlugEnum
    {
        message,
        contact
    }

    /// <summary>
    /// Values of User.State.
    /// </summary>
    public enum UserState
    {
        /// <summary>
        /// Offline is 0, so a UserState that is never set reads as Offline.
        /// </summary>
        Offline,
        Online
    }

    /// <summary>
    /// None is 6, not 0, so an unset TaskResultTypes reads as Success; telling "no result" apart
    /// needs an explicit None.
    /// </summary>
    public enum TaskResultTypes
    {
        Success,
        Fail,
        Overtime,
        AsyncNotice,

        // Used by the other parts.
        Data,
        PullValid,
        None
    }
}
