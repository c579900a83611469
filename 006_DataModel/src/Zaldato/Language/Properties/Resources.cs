namespace Zaldato.Language.Properties
{
    /// <summary>
    /// The UI strings (English) the parts name, one property per key.
    /// </summary>
    public static class Resources
    {
        public static string zaldato => "Zaldato";
        public static string Ok => "OK";
        public static string Cancel => "Cancel";
        public static string Yes => "Yes";
        public static string No => "No";
        public static string Delete => "Delete";
        public static string Download => "Download";
        public static string End => "End";
        public static string TryAgain => "Try again";
        public static string UpdateNow => "Update now";
        public static string FILE => "File";
        public static string SignIn_PhoneNumber => "Your phone number with its country code, e.g. +1 5550100";
        public static string SignIn_AppCode => "The code sent to your phone";

        public static string AudioCall => "Audio call";
        public static string VideoCall => "Video call";
        public static string MissedAudioCall => "Missed audio call";
        public static string MissedVideoCall => "Missed video call";
        public static string CallLogBlockedAudioCall => "Blocked audio call";
        public static string CallLogBlockedVideoCall => "Blocked video call";
        public static string CallLogBusy => "Busy";
        public static string CallLogRejected => "Declined";
        public static string CallLogUnanswered => "No answer";
        public static string CallLogCanceled => "Canceled";
        public static string CallLogCallAgain => "Call again";
        public static string CallLogCallBack => "Call back";
        public static string CallLogTimeMin => "{0} min";
        public static string CallLogTimeMinSec => "{0} min {1} s";
        public static string CallLogTimeSec => "{0} s";
        public static string CallAnyway => "Call anyway";
        public static string AVCall_Status_Ringing => "Ringing...";
        public static string AvCall_Serach_AllContacts => "Search all contacts";
        public static string AvCall_Serach_GroupMembers => "Search group members";
        public static string StartGroupCall => "{0} started a group call";
        public static string GroupCallCalling => "Calling...";
        public static string GroupCallWaiting => "Waiting for others to join";
        public static string GroupCallInCallTapToReturn => "In call, tap to return";
        public static string GroupCallJoinedCount => "{0} joined";
        public static string GroupCallMembersLimit => "The group call is full.";
        public static string GroupCall_InvitationFailed => "Invitation failed";
        public static string JoinGroupCall => "Join group call";

        public static string AudioPermission_Title => "Microphone access needed";
        public static string AudioPermission_Content_Call => "Allow Zaldato to use the microphone in the Windows privacy settings to make calls.";
        public static string AudioPermission_GoToSettings => "Go to settings";
        public static string CameraPermission_Title => "Camera access needed";
        public static string CameraPermission_Content => "Allow Zaldato to use the camera in the Windows privacy settings.";
        public static string AudioCameraPermission_Title => "Microphone and camera access needed";
        public static string AudioCameraPermission_Content => "Allow Zaldato to use the microphone and the camera in the Windows privacy settings.";
        public static string NoMicrophoneFound_Title => "No microphone found";
        public static string NoMicrophoneFound_Content => "Connect a microphone and try again.";
        public static string NoCameraFound_Title => "No camera found";
        public static string NoCameraFound_Content => "Connect a camera and try again.";
        public static string NoMicrophoneOrCameraFound_Title => "No microphone or camera found";
        public static string NoMicrophoneOrCameraFound_Content => "Connect a microphone and a camera and try again.";

        public static string Chat_MsgDescription_SentPhoto => "[Photo]";
        public static string Chat_MsgDescription_SentVideo => "[Video]";
        public static string VideoExpired => "This video is no longer available.";
        public static string VideoLoadFailed => "The video could not be loaded. Try again.";
        public static string Chat_MsgDescription_SentVoice => "[Voice]";
        public static string Chat_MsgDescription_SentFile => "[File]";
        public static string Forward => "Forward";
        public static string DeleteForEveryone => "Delete for everyone";
        public static string MessageWasDeleted => "This message was deleted";
        public static string ClearHistory => "Clear history";
        public static string Chat_RefStory_YourStory => "Your story";
        public static string Chat_RefStory_OtherStory => "{0}'s story";
        public static string Chat_RefStory_UnknowStory => "Story";
        public static string NoSupportTip => "This message is not supported by your version.";
        public static string FileHelperWelcome => "Send files here to keep them and open them on your other devices.";
        public static string CannotSendEmptyMessage => "Cannot send an empty message.";
        public static string PrivacyModeShareTip => "This contact is in privacy mode and cannot be shared.";
        public static string SelectedCount => "{0} selected";
        public static string RemarkTip => "Set a remark name";

        public static string RemoveContact => "Remove contact";
        public static string RemoveFromContacts => "Remove {0} from your contacts?";
        public static string RemoveMember => "Remove member";
        public static string RemoveFromGroup => "Remove {0} from the group?";
        public static string LeaveGroup => "Leave group";
        public static string LeaveGroupMessage => "Leave {0}?";
        public static string Send => "Send";
        public static string Unblock => "Unblock";
        public static string CreateGroup => "Create group";
        public static string Chat => "Chat";
        public static string Message => "Message";
        public static string More => "More";
        public static string AddContact => "Add contact";
        public static string AddToFavorites => "Add to favorites";
        public static string RemoveFromFavorites => "Remove from favorites";
        public static string BlockedContacts => "Blocked contacts";
        public static string NoResults => "No results";
        public static string Name => "Name";
        public static string Email => "Email";

        public static string Contacts => "Contacts";
        public static string FileHelper => "File helper";

        public static string SendFeedbackWindow_WindowTitle => "Send feedback";
        public static string SendFeedbackWindow_Thanks => "Thanks for your feedback!";
        public static string SendFeedbackWindow_Done => "Done";

        public static string FrequentlyUsed => "Frequently used";
        public static string EmojiAndPeople => "Smileys & people";
        public static string Nature => "Animals & nature";
        public static string FoodAndDrink => "Food & drink";
        public static string Activity => "Activity";
        public static string TrafficAndPlaces => "Travel & places";
        public static string Objects => "Objects";
        public static string Symbols => "Symbols";
        public static string Flags => "Flags";
    }
}
