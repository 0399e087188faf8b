using Obtavik.DesktopConnector.WebUtils.Server;

namespace Microsoft.AspNet.SignalR.Hosting
{
    public static class HostContextExtensions
    {
        /// <summary>
        /// Replaces the request's path base by its public form, so that the URL that SignalR hands out on
        /// negotiate works behind a reverse proxy; the original path base is kept under RequestPathBaseOrig.
        /// </summary>
        public static void MakeRequestPathBasePublic(this HostContext context)
        {
            var environment = context.Environment;
            object pathBase;
            if (environment.TryGetValue(OwinConstants.RequestPathBase, out pathBase) && !environment.ContainsKey(OwinConstants.RequestPathBaseOrig))
            {
                environment[OwinConstants.RequestPathBaseOrig] = pathBase;
                environment[OwinConstants.RequestPathBase] = PublicUrlHelper.GetPublicPath((string)pathBase);
            }
        }
    }
}
