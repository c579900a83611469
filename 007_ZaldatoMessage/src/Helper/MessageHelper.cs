using System.Collections.Generic;

namespace Zaldato.Message.Helper
{
    public static class MessageHelper
    {
        private static readonly HashSet<string> loggedCallCards = new HashSet<string>();

        /// <summary>
        /// A call's card is reported shown once: true the first time its conversation id is asked.
        /// </summary>
        public static bool NeedLogCallCardShow(string convId)
        {
            lock (loggedCallCards)
            {
                return !string.IsNullOrEmpty(convId) && loggedCallCards.Add(convId);
            }
        }
    }
}
