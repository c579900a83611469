using System;
using System.Linq;
using System.Net.Http;
using Xunit;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;

namespace Zaldato.Tests.DataCore
{
    /// <summary>
    /// Photo streams through PhotoStreamTask, against the server stand-in.
    /// </summary>
    public class PhotoStreamTests
    {
        public PhotoStreamTests()
        {
            Core.Ensure();
        }

        private static bool Lists(string buid, string objectId) =>
            Pixel.GetOrCreatePhotoStream(buid).Photos.Any(p => p.KeyID == objectId);

        [Fact]
        public void MyUploadedProfilePictureIsStoredAndListedInMyStream()
        {
            var picture = new byte[3000];
            new Random(7).NextBytes(picture);
            string me = ZALDATO.Instance.User.Uid;

            string id = Core.Run(ActionTypes.UploadOwnProfile, new ActionParamer { obj0 = picture, Str0 = "me.jpg" }).Value<string>("object_id");
            Market.Instance.RunTask(ActionTypes.GetObjects, new ActionParamer { Str0 = me });

            Assert.True(Core.WaitUntil(() => Lists(me, id)));
            Assert.Equal(id, Pixel.GetOrCreatePhotoStream(me).Photos[0].KeyID);
            Assert.Equal(picture, new HttpClient().GetByteArrayAsync(Core.Server.BaseUrl + "nerv/file?id=" + id).Result);
        }
    }
}
