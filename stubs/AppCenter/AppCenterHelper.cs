// Stand-in for the Zaldato.AppCenter library, the client's wrapper of the outside AppCenter
// crash and analytics service, which can't be had: the members its callers use. An error is
// written to the log instead of being sent.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldato.CommonLog;

namespace Zaldato.AppCenter
{
    public class BasicServiceBase<T> where T : class, new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance => instance.Value;
    }

    public class AppCenterHelper
    {
        public void TrackError(Exception ex, IDictionary<string, string> properties = null)
        {
            var props = properties == null ? "" : " " + string.Join(",", properties.Select(p => p.Key + "=" + p.Value));
            LogHelper.Error("[AppCenter]" + props, ex);
        }
    }
}
