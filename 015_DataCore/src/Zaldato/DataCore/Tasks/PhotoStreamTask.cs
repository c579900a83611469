/*
 * Routes two action types to the network layer through NetMarket and returns null for both.
 * RegisterTaskType lists the types this task accepts, and StartTask dispatches on them.
 * UploadOwnProfile forwards para unchanged. GetObjects first attaches a success callback to para
 * and then dispatches. When the response arrives, that callback turns the "objects" array into
 * Photo items and passes them to the photo stream named by para.Str0.
 */
using System.Collections.Generic;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.DataModel.Models.Messages;
using Newtonsoft.Json.Linq;
using Zaldato.ChannelNetwork;
using Zaldato.DataCommon;

namespace Zaldato.DataCore.Tasks
{
    internal sealed class PhotoStreamTask : BaseTask
    {
        public PhotoStreamTask()
        {
        }

        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes> { ActionTypes.GetObjects
            , ActionTypes.UploadOwnProfile};
        }

        protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
        {
            switch (actionType)
            {
                case ActionTypes.GetObjects:
                    return GetObjects(actionType, para);
                case ActionTypes.UploadOwnProfile:
                    return UploadOwnProfile(actionType, para);
                // Any type outside the registered pair returns UndoInfo and makes no network call.
                default:
                    return UndoInfo;
            }
        }

        private object UploadOwnProfile(ActionTypes actionType, ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.UploadOwnProfile, para);
            return null;
        }

        private object GetObjects(ActionTypes actionType, ActionParamer para)
        {
            // The callback is assigned before Work so that the network call receives it. It
            // overwrites any SuccessCallback the caller had already put on para.
            para.SuccessCallback = response =>
            {
                JArray jsonStream = response.Value<JArray>("objects");
                // If the array is missing or empty, no stream is fetched or created. For example,
                // {"objects": []} does nothing.
                if (jsonStream != null && jsonStream.Count > 0)
                {
                    PhotoStream stream = Pixel.GetOrCreatePhotoStream(para.Str0);
                    if (stream != null)
                    {
                        Populate(jsonStream, stream);
                    }
                }
            };

            NetMarket.Instance.Work(NetActionTypes.GetObjects, para);
            return null;
        }

        private void Populate(JArray jsonStream, PhotoStream stream)
        {
            List<Photo> items = new List<Photo>();
            // One Photo is built per array entry, in response order. The full list then goes to
            // UpdateData in a single call.
            foreach (JObject jsonObject in jsonStream)
            {
                items.Add(new Photo(jsonObject));
            }

            stream.UpdateData(items);
        }
    }
}
