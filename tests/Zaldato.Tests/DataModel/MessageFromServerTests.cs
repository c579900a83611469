using System;
using Newtonsoft.Json.Linq;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.Language;
using Xunit;

namespace Zaldato.Tests.DataModel
{
    /// <summary>
    /// Server "edata" turned into message objects the way MessageConvert does it:
    /// new XMessage(origin).PopulateFromEdata(edata, currentUser).
    /// </summary>
    public class MessageFromServerTests
    {
        private static readonly User Me = new User { Uid = "me" };

        private static T Read<T>(T message, string edata, bool isNew = false) where T : MessageModel
        {
            message.PopulateFromEdata(JObject.Parse(edata.Replace('\'', '"')), Me, isNew);
            return message;
        }

        [Fact]
        public void TextMessage()
        {
            var msg = Read(new TextMessage(MessageOrigin.RECV),
                "{'buid':'u2','msg':'hello','timestamp_nano':200,'sender_timestamp_nano':150,'author':'u2;zaldato'," +
                "'author_alias':'Bob','message_type':'usual','imdata':{'type':'im','trace_id':'t1'}}");

            Assert.Equal(MessageContentType.Text, msg.MessageContentType);
            Assert.Equal("hello", msg.Msg);
            Assert.Equal("u2", msg.ConvBuid);
            Assert.Equal("u2", msg.Sender_buid);
            Assert.False(msg.IsMyMessage);
            Assert.Equal(MessageType.Usual, msg.MessageType);
            Assert.Equal(200, msg.TimestampNano);
            Assert.Equal("u2_150", msg.KeyID);
            Assert.Equal("t1", msg.TraceId);
            Assert.Equal("Bob", msg.AuthorAlias);
        }

        [Fact]
        public void PhotoMessage()
        {
            var msg = Read(new PhotoMessage(MessageOrigin.RECV),
                "{'buid':'u2','timestamp_nano':300,'imdata':{'type':'photo_uploaded','objects':[{'object_id':'obj1'," +
                "'type':'image','type_specific_params':{'original_width':640,'original_height':480}}]}}");

            Assert.Equal(MessageContentType.Photo, msg.MessageContentType);
            Assert.Equal("obj1", msg.ObjectId);
            Assert.Equal(640, msg.Width);
            Assert.Equal(480, msg.Height);
            Assert.Equal(FileHelper.GetPhotoUrlFromId("obj1", PictureSize.Original), msg.PhotoUrl);
        }

        [Fact]
        public void PhotoUrlFallsBackFromIdToUrlsToTheLocalFileAndIsEmptyWithoutAny()
        {
            var byUrl = Read(new PhotoMessage(MessageOrigin.RECV), "{'buid':'u2','imdata':{'objects':[{'http_url':'https://pics/a.gif'}]}}");
            Assert.Equal("https://pics/a.gif", byUrl.PhotoUrl);

            // No id and no url: MessageConvert shows such a photo as a deleted-photo notice.
            var none = Read(new PhotoMessage(MessageOrigin.RECV), "{'buid':'u2','imdata':{'type':'photo_uploaded','objects':[{}]}}");
            Assert.True(string.IsNullOrEmpty(none.PhotoUrl));

            // A photo being sent shows its local file until the server's id arrives, which also
            // goes into the payload that is stored.
            var sending = Read(new PhotoMessage(MessageOrigin.SendTextMessage),
                "{'buid':'u2','imdata':{'type':'photo_uploaded','local_path':'/tmp/p.png','width':320,'height':240,'objects':[{'type':'image'}]}}");
            Assert.Equal("/tmp/p.png", sending.PhotoUrl);
            Assert.Equal(320, sending.Width);
            sending.SetPhotoId("obj7", JObject.Parse("{\"original_width\":800,\"original_height\":600}"));
            Assert.Equal(FileHelper.GetPhotoUrlFromId("obj7", PictureSize.Original), sending.PhotoUrl);
            Assert.Equal(800, sending.Width);
            Assert.Equal("obj7", sending.Edata["imdata"]["objects"][0].Value<string>("object_id"));
        }

        [Fact]
        public void VideoMessage()
        {
            var msg = Read(new VideoMessage(MessageOrigin.RECV),
                "{'buid':'g1;','author':'u3;zaldato','imdata':{'type':'video_uploaded_2','objects':[{'zensalio_url':'https://files/v1'," +
                "'type':'video','type_specific_params':{'width':320,'height':240,'duration':2.5,'thumbnailUrl':'https://files/t1'}}]}}");

            Assert.Equal(MessageContentType.Video, msg.MessageContentType);
            Assert.True(msg.IsGroup);
            Assert.Equal("u3", msg.Sender_buid);
            Assert.Equal("https://files/v1", msg.ZensalioUrl);
            Assert.Equal(320, msg.Width);
            Assert.Equal(240, msg.Height);
            Assert.Equal(2.5, msg.Duration);
            Assert.Equal("https://files/t1", msg.ThumbnailUrl);

            // Without type params: imdata size, the thumbnail url and quality.duration (ms).
            var older = Read(new VideoMessage(MessageOrigin.RECV),
                "{'buid':'u2','imdata':{'width':160,'height':220,'zensalio_thumbnail_url':'https://files/t2','quality':{'duration':2500},'objects':[{}]}}");
            Assert.Equal(160, older.Width);
            Assert.Equal(2.5, older.Duration);
            Assert.Equal("https://files/t2", older.ThumbnailUrl);
        }

        [Fact]
        public void AudioMessageIsUnlistenedOnlyWhenNewAndFromSomeoneElse()
        {
            const string edata = "{'buid':'u2','author':'{0}','imdata':{'type':'audio_uploaded_2','amps':[1,5,3],'duration':4.0," +
                "'objects':[{'zensalio_url':'https://files/a1'}]}}";
            var received = Read(new AudioMessage(MessageOrigin.RECV), edata.Replace("{0}", "u2"), isNew: true);

            Assert.Equal(MessageContentType.Audio, received.MessageContentType);
            Assert.Equal(new[] { 1, 5, 3 }, received.Amps);
            Assert.Equal(4.0, received.Duration);
            Assert.Equal("https://files/a1", received.ZensalioUrl);
            Assert.True(received.IsUnListened);

            Assert.False(Read(new AudioMessage(MessageOrigin.RECV), edata.Replace("{0}", "u2")).IsUnListened);
            Assert.False(Read(new AudioMessage(MessageOrigin.RECV), edata.Replace("{0}", "me"), isNew: true).IsUnListened);
        }

        [Fact]
        public void FileMessage()
        {
            var msg = Read(new FileMessage(MessageOrigin.RECV),
                "{'buid':'u2','msg':'I sent you a file through zaldato','imdata':{'type':'zensalio_uploaded','url':'https://files/f1'," +
                "'file_name':'report.pdf','ext':'pdf','file_size':2048}}");

            Assert.Equal(MessageContentType.File, msg.MessageContentType);
            Assert.Equal("https://files/f1", msg.FileUrl);
            Assert.Equal("report.pdf", msg.FileName);
            Assert.Equal("pdf", msg.FileExt);
            Assert.Equal(2048, msg.FileSize);
            Assert.Equal("[File]", msg.GetContentTextOfNotification().Text);
            Assert.Equal("report.pdf", msg.GetContentTextOfCopy().Text);
            Assert.Equal("NO_SUCH_KEY", AppTools.GetLanguageInfoByKey("NO_SUCH_KEY"));
        }

        [Fact]
        public void StickerMessageAndItsImdataForSharing()
        {
            var msg = Read(new StickerMessage(MessageOrigin.RECV),
                "{'buid':'u2','imdata':{'type':'sticker','sticker':{'sticker_id':'s9','width':128,'height':96,'animated':true,'intervals':[40,60]}}}");

            Assert.Equal(MessageContentType.Sticker, msg.MessageContentType);
            Assert.Equal("s9", msg.Sticker.StickerId);
            Assert.Equal(128, msg.Sticker.Width);

            // Sharing sends GetIMData() as the new message's imdata.
            var shared = Read(new StickerMessage(MessageOrigin.SendTextMessage),
                new JObject { { "buid", "u4" }, { "imdata", msg.Sticker.GetIMData() } }.ToString().Replace('"', '\''));
            Assert.Equal("s9", shared.Sticker.StickerId);
            Assert.Equal(96, shared.Sticker.Height);

            Assert.Null(Read(new StickerMessage(MessageOrigin.RECV), "{'buid':'u2','imdata':{'type':'sticker'}}").Sticker);
        }

        [Fact]
        public void ReplyMessageKeysTheQuotedMessageByAuthorAndTime()
        {
            var msg = Read(new MessageReplyMessage(MessageOrigin.RECV),
                "{'buid':'u2','msg':'sure','imdata':{'type':'reply','replyTo':{'timestamp':'77','author':'u5','message':'hi'," +
                "'type':'photo_uploaded','photo':'p1'}}}");

            Assert.Equal(MessageContentType.MessageReply, msg.MessageContentType);
            Assert.Equal("hi", msg.QuoteMessage.Content);
            Assert.Equal(MessageContentType.Photo, msg.QuoteMessage.MergeQuoteType);
            Assert.Equal("u5_77", msg.ReplySourceKeyID);

            Assert.Equal("u5_88", Read(new MessageReplyMessage(MessageOrigin.RECV),
                "{'buid':'u2','imdata':{'replyTo':{'author':'u5','sender_timestamp_nano':'88','type':'text'}}}").ReplySourceKeyID);
            var noTime = Read(new MessageReplyMessage(MessageOrigin.RECV), "{'buid':'u2','imdata':{'replyTo':{'author':'u5'}}}");
            Assert.Null(noTime.ReplySourceKeyID);
            Assert.Null(Read(new MessageReplyMessage(MessageOrigin.RECV), "{'buid':'u2','imdata':{'type':'reply'}}").QuoteMessage);
        }

        [Fact]
        public void CallLogMessage()
        {
            var answered = Read(new CallLogMessage(MessageOrigin.RECV),
                "{'buid':'u2','imdata':{'type':'call_log','is_sender':true,'chat_type':'audio_chat','call_end_reason':'success','call_duration':125}}");
            Assert.Equal(MessageContentType.CallLog, answered.MessageContentType);
            Assert.Equal("Audio call", answered.TitleText);
            Assert.Equal("2 min 5 s", answered.ContentText);
            Assert.Equal("answered", answered.GetLogCardType());

            var missed = Read(new CallLogMessage(MessageOrigin.RECV),
                "{'buid':'u2','imdata':{'is_sender':false,'chat_type':'video_chat','call_end_reason':'buddy_no_answered'}}");
            Assert.Equal("Missed video call", missed.TitleText);
            Assert.Equal("Call back", missed.ContentText);
            Assert.Equal("missed_call", missed.GetLogCardType());
            Assert.Equal("callLog_video_in_miss", missed.GetLastMessageShowIconType());

            Assert.ThrowsAny<Exception>(() => Read(new CallLogMessage(MessageOrigin.RECV), "{'buid':'u2','imdata':{'chat_type':'text_chat'}}"));
        }

        [Fact]
        public void GifDiceAndObjectReplyMessages()
        {
            var gif = Read(new GifMessage(MessageOrigin.RECV),
                "{'buid':'u2','imdata':{'type':'photo_uploaded_2','objects':[{'http_url':'https://gifs/g.gif','gif_id':'g7','filesize':900," +
                "'type_specific_params':{'original_width':100,'original_height':80}}]}}");
            Assert.Equal(MessageContentType.Gif, gif.MessageContentType);
            Assert.Equal("g7", gif.GifId);
            Assert.Equal(100, gif.Width);
            Assert.Equal("https://gifs/g.gif", gif.Thumb_url);

            var dice = Read(new DiceMessage(MessageOrigin.RECV), "{'buid':'u2','imdata':{'type':'dice','dice_id':'d1','result_index':5}}");
            Assert.Equal(MessageContentType.Dice, dice.MessageContentType);
            Assert.Equal(5, dice.DiceValue);

            var reply = Read(new ObjectReplyMessage(MessageOrigin.RECV),
                "{'buid':'u2','imdata':{'type':'object_reply','object_id':'st1','object_type':'story','sender_uid':'me'}}");
            Assert.Equal(MessageContentType.ObjectReply, reply.MessageContentType);
            Assert.Equal("st1", reply.ObjectId);
            Assert.Equal("me", reply.SourceSenderBuid);
            Assert.True(reply.IsStory);
        }

        [Fact]
        public void OwnMessageKeepsOneKeyFromSendingToTheServersCopy()
        {
            // MakeNormalMessage: no author and no times yet; the sent time comes afterwards.
            var sending = Read(new TextMessage(MessageOrigin.SendTextMessage), "{'buid':'u2','msg':'hi','imdata':{'type':'im'}}");
            Assert.True(sending.IsMyMessage);
            Assert.Equal("me", sending.Sender_buid);
            sending.SentTimestamp = 500;
            Assert.Equal("me_500", sending.KeyID);

            // Loaded from the store and read again from its payload, it keeps its key and state.
            sending.TimestampNano = -2;
            sending.PopulateFromEdata(sending.Edata, Me);
            Assert.Equal("me_500", sending.KeyID);
            Assert.Equal(-2, sending.TimestampNano);

            var fromServer = Read(new TextMessage(MessageOrigin.HISTORY),
                "{'buid':'u2','msg':'hi','timestamp_nano':900,'sender_timestamp_nano':500,'is_sent':true,'imdata':{'type':'im'}}");
            Assert.True(fromServer.IsMyMessage);
            Assert.Equal(sending.KeyID, fromServer.KeyID);

            var groupNotice = Read(new SystemMessage(MessageOrigin.RECV), "{'buid':'g1;','msg':'x joined','message_type':'others','timestamp_nano':5}");
            Assert.Equal(MessageContentType.System, groupNotice.MessageContentType);
            Assert.Equal("g1;", groupNotice.Sender_buid);
            Assert.False(groupNotice.IsMyMessage);
        }
    }
}
