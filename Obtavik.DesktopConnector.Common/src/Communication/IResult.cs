/*
 * Exposes a read-only view of one HTTP exchange's outcome, pairing request and response metadata
 * with a payload object, an exception and a success flag.
 */
using System;
using System.Net;
using System.Net.Http;

namespace Obtavik.DesktopConnector.Common.Communication
{
    public interface IResult
    {
        object DataObject { get; }

        HttpMethod HttpMethod { get; }
        Uri RequestUri { get; }
        HttpStatusCode StatusCode { get; }

        string ContentType { get; }
        long RequestContentLength { get; }
        long ResponseContentLength { get; }

        string Location { get; }

        Exception Exception { get; }
        bool Success { get; }
    }
}
