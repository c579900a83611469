/*
 * Keeps three in-memory logs of recent JSON messages, one each for incoming, received and sent
 * data, chosen by DevDataType. Every message is also forwarded to Market. Each log is trimmed
 * after an enqueue, so it stays near SAVED_MESSAGES_COUNT entries. The getters return copied lists
 * for display.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Zaldato.CommonHelper.Collections;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataCore.Message
{
    public sealed class DevMessageManager
    {
        private static readonly Lazy<DevMessageManager> lazy = new Lazy<DevMessageManager>(() => new DevMessageManager());

        internal static DevMessageManager Instance
        {
            get { return lazy.Value; }
        }

        /// <summary>
        /// After each enqueue, if the count exceeds this cap, one oldest item is removed. For
        /// example, the 51st message drops the first. The count check and the removal are separate
        /// calls, so concurrent callers can leave the count briefly above 50.
        /// </summary>
        private const int SAVED_MESSAGES_COUNT = 50;
        private readonly ConcurrentQueue<TimestampedObject<JObject>> processedMessages;
        private readonly ConcurrentQueue<TimestampedObject<JObject>> receivedMessages;
        private readonly ConcurrentQueue<TimestampedObject<JObject>> sentMessages;

        private DevMessageManager()
        {
            processedMessages = new ConcurrentQueue<TimestampedObject<JObject>>();
            receivedMessages = new ConcurrentQueue<TimestampedObject<JObject>>();
            sentMessages = new ConcurrentQueue<TimestampedObject<JObject>>();
        }

        /// <summary>
        /// ToList copies the queue, so callers enumerate a snapshot that later enqueues and trims
        /// do not change.
        /// </summary>
        public IEnumerable<TimestampedObject<JObject>> GetProcessedMessages()
        {
            return processedMessages.ToList();
        }

        public IEnumerable<TimestampedObject<JObject>> GetReceivedMessages()
        {
            return receivedMessages.ToList();
        }

        public IEnumerable<TimestampedObject<JObject>> GetSentMessages()
        {
            return sentMessages.ToList();
        }

        /// <summary>
        /// Incoming data is stored in processedMessages. A type value other than the three listed
        /// is stored nowhere but is still forwarded to Market below.
        /// </summary>
        internal void HandlerDevMessage(DevDataType type, TimestampedObject<JObject> data)
        {
            switch (type)
            {
                case DevDataType.Incoming:
                    processedMessages.Enqueue(data);
                    if (processedMessages.Count > SAVED_MESSAGES_COUNT)
                    {
                        processedMessages.TryDequeue(out _);
                    }
                    break;
                case DevDataType.Received:
                    receivedMessages.Enqueue(data);
                    if (receivedMessages.Count > SAVED_MESSAGES_COUNT)
                    {
                        receivedMessages.TryDequeue(out _);
                    }
                    break;
                case DevDataType.Sent:
                    sentMessages.Enqueue(data);
                    if (sentMessages.Count > SAVED_MESSAGES_COUNT)
                    {
                        sentMessages.TryDequeue(out _);
                    }
                    break;
            }
            Market.Instance.OnReceivedDevData(type, data);
        }
    }
}
