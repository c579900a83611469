/*
 * A monitor opens a per-URL request tracker, which then records the original Uri, the resolved Uri
 * and an outcome as status code or exception.
 */
using System;
using System.Net;

namespace Zaldato.ZalteLio
{
    internal interface IStatisticQualityMonitor
    {
        IStatisticQualityRequest StartRequest(string originalUrl);
    }

    internal interface IStatisticQualityRequest
    {
        void MarkOriginalUri(Uri originalUri);
        void MarkResolvedUri(Uri resolvedUri);
        void Record(HttpStatusCode? statusCode, Exception exception);
    }
}
