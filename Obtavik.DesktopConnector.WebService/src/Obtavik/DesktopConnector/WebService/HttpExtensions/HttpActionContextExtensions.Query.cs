using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http.Controllers;

namespace Obtavik.DesktopConnector.WebService.HttpExtensions
{
    public static partial class HttpActionContextExtensions
    {
        public static string GetQueryParamValue(this HttpActionContext actionContext, string key)
        {
            return actionContext.Request.GetQueryNameValuePairs()
                .Where(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(x.Value))
                .Select(x => x.Value)
                .FirstOrDefault();
        }
    }
}
