using Newtonsoft.Json.Linq;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Xunit;

namespace Zaldato.Tests.DataModel
{
    public class ModelRulesTests
    {
        private static MessageModel Message(MessageModel msg, string edata)
        {
            msg.PopulateFromEdata(JObject.Parse(edata.Replace('\'', '"')), new User { Uid = "me" });
            return msg;
        }

        [Fact]
        public void ChatTakesItsTypeFromTheTargetAndItsPreviewFromTheLastMessage()
        {
            var chat = new ChaterModel();
            chat.UpdateChatTarget(new GroupModel { KeyID = "g1;" });
            Assert.Equal(ChatTypes.Group_Chat, chat.ChatType);
            chat.UpdateChatTarget(new UserModel { KeyID = "u2" });
            Assert.Equal(ChatTypes.Person_Chat, chat.ChatType);
            chat.UpdateChatTarget(StoryModel.GetDefalutStoryModel());
            Assert.Equal(ChatTypes.Story_Chat, chat.ChatType);
            Assert.Equal(StoryModel.StoryKeyId, chat.ChatTarget.KeyID);

            var latest = Message(new TextMessage(MessageOrigin.RECV), "{'buid':'u2','msg':'new','sender_timestamp_nano':900}");
            chat.LastMsg = latest;
            Assert.Equal(latest.KeyID, chat.Key_LastMsg);
            Assert.Equal("new", chat.LastMessageContent);
            Assert.Equal(900, chat.LastMessageTime);

            // An older message never moves the chat back in the list.
            chat.LastMsg = Message(new TextMessage(MessageOrigin.RECV), "{'buid':'u2','msg':'old','sender_timestamp_nano':100}");
            Assert.Equal(900, chat.LastMessageTime);

            chat.LastMsg = Message(new CallLogMessage(MessageOrigin.RECV),
                "{'buid':'u2','sender_timestamp_nano':950,'imdata':{'is_sender':true,'chat_type':'audio_chat','call_end_reason':'success'}}");
            Assert.Equal("callLog_audio_out", chat.LastMessageShowIconType);

            chat.LastMsg = null;
            Assert.Null(chat.Key_LastMsg);
        }

        [Fact]
        public void GroupMembersAreKeyedByUserAndMarkTheCurrentUser()
        {
            var group = new GroupModel { KeyID = "g1;" };
            Assert.True(group.IsGroup);
            Assert.Equal("g1", group.Gid);

            group.InternalAddGroupMember(new UserModel { KeyID = "me" }, "me");
            var bob = new UserModel { KeyID = "u2", Alias = "Bob" };
            group.InternalAddGroupMember(new UserModel { KeyID = "u2" }, "me");
            group.InternalAddGroupMember(bob, "me");

            Assert.Equal(2, group.GroupMembers.Count);
            Assert.True(group.GroupMembers[0].MemberIsMe);
            Assert.False(group.GroupMembers[1].MemberIsMe);
            Assert.Same(bob, group.GroupMembers[1].User);

            group.InternalRemoveGroupMember(group.GroupMembers[0]);
            Assert.Equal("u2", Assert.Single(group.GroupMembers).KeyID);
        }

        [Fact]
        public void RemarkNameWinsOverAliasAndStoriesAreKeyedAndOrdered()
        {
            var user = new UserModel { Alias = "Robert" };
            Assert.Equal("Robert", user.AliasByRemark);
            user.Remark = "Bob";
            Assert.Equal("Bob", user.AliasByRemark);

            var older = new Story(false) { ObjectId = "s1", Timestamp = 10, Type = "photo" };
            var newer = new Story(true) { ObjectId = "s2", Timestamp = 20, Type = "video" };
            Assert.Equal("s1", older.KeyID);
            Assert.True(older.CompareTo(newer) < 0);
            Assert.True(older.IsPhoto && newer.IsVideo && newer.IsPublic);
        }
    }
}
