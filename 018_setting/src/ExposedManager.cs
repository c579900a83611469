/*
 * Keeps one shared JObject of vid info for the whole process, reached through getInstance. After a
 * successful settings response that carries vid info, SettingsManager.notifySettingsUpdate hands
 * that object to updateVidInfo. The stored object is replaced wholesale, not merged key by key.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace setting
{
    public class ExposedManager
    {
        private static String KET_VID_INFO = "key_vid_info";
        private static volatile ExposedManager sInstance;
        private JObject mVidInfo;

        /// <summary>
        /// Creates the instance on the first call, and later calls return the stored one.
        /// </summary>
        public static ExposedManager getInstance()
        {
            if (sInstance == null)
            {
                sInstance = new ExposedManager();
            }
            return sInstance;
        }

        private ExposedManager()
        {
            String vidInfo = "todo";
            String vidKey = "key";
            if (vidInfo.Length > 0)
            {
                try
                {
                    var jsonObject = new JObject();
                    jsonObject.Add(vidKey, vidInfo);
                    mVidInfo = jsonObject;
                }
                catch (Exception e)
                {
                    LogHelper.Error(e.ToString());
                }
            }
        }

        /// <summary>
        /// Stores the caller's object by reference, so later changes the caller makes to it are
        /// seen through this manager too.
        /// </summary>
        public void updateVidInfo(JObject vidInfo)
        {
            mVidInfo = vidInfo;
        }

        public List<String> getAllVids()
        {
            return new List<String>();
        }
    }
}
