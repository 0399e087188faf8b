/*
 * Names three kinds of client (none, browser and desktop) as a plain enum with no explicit values.
 */
using Obtavik.DesktopConnector.WebService.Controllers;
using Obtavik.DesktopConnector.WebService.Models;
using Obtavik.DesktopConnector.WebService.Configuration;
using Obtavik.DesktopConnector.WebService.Storage;

using Microsoft.AspNet.SignalR;

namespace Obtavik.DesktopConnector.WebService.Clients
{
    public enum ClientType
    {
        /// <summary>
        /// As the first member it has value 0, so default(ClientType) and any unassigned ClientType
        /// field equal None.
        /// </summary>
        None,
        Browser,
        Desktop
    }
}
