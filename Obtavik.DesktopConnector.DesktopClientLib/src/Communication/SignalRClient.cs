using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Obtavik.DesktopConnector.Common.Communication;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using Obtavik.DesktopConnector.DesktopClientLib.Util;

namespace Obtavik.DesktopConnector.DesktopClientLib.Communication
{
    /// <summary>
    /// The notification connection to one service (its SignalR persistent connection at NotificationsUri).
    /// Before it connects, the desktop logs in at the service's SessionUri through RestClient, whose session
    /// token cookie the connection then carries.
    /// </summary>
    public class SignalRClient : INotifyPropertyChanged, IDisposable
    {
        private readonly ServiceInfo _serviceInfo;
        private Connection _connection;

        public SignalRClient(ServiceInfo serviceInfo)
        {
            _serviceInfo = serviceInfo;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event SignalREventHandler SignalREvent;

        public ConnectionState ConnectionState
        {
            get { return _connection == null ? ConnectionState.Disconnected : _connection.State; }
        }

        /// <summary>
        /// Logs in and connects
        /// </summary>
        /// <returns>null when connected, else what failed</returns>
        public async Task<Exception> StartAsync()
        {
            try
            {
                var serviceConfig = await _serviceInfo.GetServiceConfigAsync().ConfigureAwait(false);
                if (!serviceConfig.ServiceFound)
                {
                    throw new InvalidOperationException("No service found at " + _serviceInfo.BaseUri);
                }

                var session = await RestClient.GetAsync(_serviceInfo.ServiceId, serviceConfig.SessionUri).ConfigureAwait(false);
                if (!session.Success)
                {
                    throw session.Exception ?? new UnauthorizedAccessException("The service refused the login: " + (int)session.StatusCode + " " + session.StatusCode);
                }

                if (_connection == null)
                {
                    _connection = CreateConnection(serviceConfig.NotificationsUri);
                }
                await _connection.Start().ConfigureAwait(false);
                return null;
            }
            catch (Exception ex)
            {
                OnSignalREvent(new SignalREventArgs(_serviceInfo.ServiceId, SignalREventArgs.EventType.ConnectionError, ex.Message));
                return ex;
            }
        }

        public void Stop()
        {
            if (_connection != null)
            {
                _connection.Stop();
            }
        }

        /// <summary>
        /// Sends a notification to the service, for one browser or (Guid.Empty) for all of this desktop's browsers
        /// </summary>
        public async Task SendAsync(NotificationType type, string data, Guid forBrowserId, bool? autoStart)
        {
            if (ConnectionState != ConnectionState.Connected && autoStart != false)
            {
                await StartAsync().ConfigureAwait(false);
            }
            if (ConnectionState != ConnectionState.Connected)
            {
                throw new InvalidOperationException("Not connected to " + _serviceInfo.BaseUri);
            }

            var message = new NotificationMessage(type, data, Settings.DesktopId, forBrowserId);
            await _connection.Send(message).ConfigureAwait(false);
            OnSignalREvent(new SignalREventArgs(_serviceInfo.ServiceId, SignalREventArgs.EventType.NotificationSent, message));
        }

        private Connection CreateConnection(Uri notificationsUri)
        {
            var query = new Dictionary<string, string>
            {
                { "useragent", RestClient.UserAgent },
                { "desktopid", RestClient.DesktopId.ToString() },
                { "sessionid", RestClient.SessionId.ToString() }
            };
            var connection = new Connection(notificationsUri.AbsoluteUri, query)
            {
                CookieContainer = RestClient.GetCookies(_serviceInfo.ServiceId),
                TraceWriter = new SignalRConnectionTraceWriter(),
                TraceLevel = SignalRConnectionTraceWriter.GetTraceLevel()
            };
            connection.StateChanged += Connection_StateChanged;
            connection.Received += Connection_Received;
            connection.Error += ex => OnSignalREvent(new SignalREventArgs(_serviceInfo.ServiceId, SignalREventArgs.EventType.ConnectionError, ex.Message));
            return connection;
        }

        private void Connection_StateChanged(StateChange stateChange)
        {
            OnSignalREvent(new SignalREventArgs(_serviceInfo.ServiceId, SignalREventArgs.EventType.ConnectionState, stateChange.NewState.ToString()));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ConnectionState)));
        }

        private void Connection_Received(string data)
        {
            NotificationMessage message;
            if (!NotificationMessage.TryDeserializeJson(data, out message) || message == null)
            {
                OnSignalREvent(new SignalREventArgs(_serviceInfo.ServiceId, SignalREventArgs.EventType.NotificationError, data));
                return;
            }

            OnSignalREvent(new SignalREventArgs(_serviceInfo.ServiceId, SignalREventArgs.EventType.NotificationReceived, message));
            if (message.Type.Equals(NotificationType.EXIT))
            {
                // the service dropped this connection: stop, so that the connection is made anew
                Trace.WriteLine("SignalRClient: the service ended the connection: " + message.Data, "WARNING");
                Task.Run(() => Stop());
            }
        }

        private void OnSignalREvent(SignalREventArgs e)
        {
            SignalREvent?.Invoke(this, e);
        }

        public void Dispose()
        {
            if (_connection != null)
            {
                _connection.StateChanged -= Connection_StateChanged;
                _connection.Received -= Connection_Received;
                _connection.Stop();
                _connection.Dispose();
                _connection = null;
            }
        }
    }
}
