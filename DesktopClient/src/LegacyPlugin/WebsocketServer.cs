/*
 * Runs a TLS WebSocket server bound to the loopback address and turns each text message from a
 * local connection into an action on that connection's state. Fleck's open, close, message and
 * error callbacks are routed to the handlers below. Per-connection state lives in
 * _connectedClients and is looked up by the Fleck connection Id. A caller must fetch the challenge
 * and return a valid signature before EXECUTE takes effect. Every reply, including replies a
 * plug-in sends later, goes through Send2Client as a JSON ResponseMessage whose content is Base64.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using Fleck;
using Newtonsoft.Json;
using MelvaRo;
using MelvaRo.Message;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using DesktopClient.Properties;

namespace DesktopClient.LegacyPlugin
{
	public class WebsocketServer : IDisposable
	{
		private WebSocketServer server;

		private bool disposed;

		/// <summary>
		/// Connections are added only after their origin check passes and are removed on close, so
		/// getClient returns null for any socket that was rejected.
		/// </summary>
		private List<WebSocketClientConnection> _connectedClients = new List<WebSocketClientConnection>();

		/// <summary>
		/// The end index is exclusive. With a configured port of 8000, Start passes 8000 and 8011,
		/// so ports 8000 through 8010 are tried. Only active TCP listeners count as taken.
		/// </summary>
		private static int GetAvailablePort(int startPortIndex, int endPortIndex)
		{
			IPGlobalProperties iPGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
			IPEndPoint[] activeTcpListeners = iPGlobalProperties.GetActiveTcpListeners();
			List<int> tcpConnPorts = (from p in activeTcpListeners
			select p.Port).ToList();
			for (int i = startPortIndex; i < endPortIndex; i++)
			{
				if (!tcpConnPorts.Contains(i))
				{
					return i;
				}
			}
			throw new Exception("No available port between " + startPortIndex + "-" + endPortIndex);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposed flag makes repeated calls no-ops. Each tracked client is disposed before
		/// the server itself.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (this._connectedClients != null)
					{
						foreach (WebSocketClientConnection client in this._connectedClients)
						{
							client.Dispose();
						}
					}
					if (this.server != null)
					{
						this.server.Dispose();
					}
				}
				this.disposed = true;
			}
		}

		/// <summary>
		/// Every failure is logged and swallowed, including an unreadable certificate or a
		/// non-numeric HostProcessPort setting, so the caller cannot tell whether the server
		/// started; server stays null in that case.
		/// </summary>
		public void Start()
		{
			try
			{
                X509Certificate2 certificate = Certificate.GetCertificate(Resources.bioviapluginlocal, "<certificate-password>");
				if (certificate != null)
				{
					int portNb = int.Parse(new AppSettingsReader().GetValue("HostProcessPort", typeof(string)).ToString());
					int port = GetAvailablePort(portNb, portNb + 11);
					this.server = new WebSocketServer("wss://127.0.0.1:" + port);
					this.server.Certificate = certificate;
					this.server.Start(delegate (IWebSocketConnection socket)
					{
						socket.OnOpen = delegate
						{
							this.SocketOnOpened(socket);
						};
						socket.OnClose = delegate
						{
							this.SocketOnClosed(socket);
						};
						socket.OnMessage = delegate (string message)
						{
							this.SocketOnMessage(socket, message);
						};
						socket.OnError = delegate (Exception exception)
						{
							this.SocketOnError(socket, exception);
						};
					});
					Log.Write("Server started on wss://127.0.0.1:" + port, "INFO");
				}
				else
				{
					throw new Exception("Failed to get server certificate");
				}
			}
			catch (Exception ex)
			{
				Log.Write("WebsocketServer::Start(...) : " + ex.Message, "ERROR");
			}
		}

		/// <summary>
		/// The socket is closed first and then the exception is thrown so that the calling
		/// handler's catch block stops all further work on that socket.
		/// </summary>
		private static void ValidateClientIpAddress(IWebSocketConnection socket)
		{
			if (!ClientConnection.ValidateClientOrigin(socket.ConnectionInfo.ClientIpAddress))
			{
				socket.Close();
				Log.Write(socket.ConnectionInfo.Id, "Socket not from this computer, closing connection (client ip adress : " + socket.ConnectionInfo.ClientIpAddress + ")", "ERROR");
				throw new Exception("Socket not from this computer, closing connection");
			}
		}

		private void SocketOnOpened(IWebSocketConnection socket)
		{
			try
			{
				ValidateClientIpAddress(socket);
				Log.Write(socket.ConnectionInfo.Id, "Socket opened", "INFO");
				this._connectedClients.Add(new WebSocketClientConnection(socket));
			}
			catch (Exception ex)
			{
				Log.Write(socket.ConnectionInfo.Id, "WebsocketServer::SocketOnOpened(...) : " + ex.Message, "ERROR");
			}
		}

		private void SocketOnClosed(IWebSocketConnection socket)
		{
			Log.Write(socket.ConnectionInfo.Id, "Socket closed", "INFO");
			// Matching is by Id, so a socket that was never added because it failed validation
			// removes nothing.
			_connectedClients.RemoveAll((WebSocketClientConnection item) => item.Socket.ConnectionInfo.Id == socket.ConnectionInfo.Id);
		}

		private void SocketOnError(IWebSocketConnection socket, Exception e)
		{
			Log.Write("WebsocketServer::Error(...) : " + e.Message, "ERROR");
		}

		private void SocketOnMessage(IWebSocketConnection socket, string json)
		{
			Log.Write(socket.ConnectionInfo.Id, "Reciving : " + json, "INFO");
			try
			{
				// The origin is checked again on every message, not only on open.
				ValidateClientIpAddress(socket);
				WebSocketClientConnection client = getClient(socket.ConnectionInfo.Id);
				// Messages from unknown sockets are ignored without a reply, and so are actions
				// the switch does not list.
				if (client != null)
				{
					RequestMessage requestMessage = JsonConvert.DeserializeObject<RequestMessage>(json);
					ActionType actionType = ClientConnection.GetActionType(requestMessage.action);
					switch (actionType)
					{
						case ActionType.getversion:
							{
								// On every success path here, status is 0 and type is 0.
								Send2Client(client.Socket.ConnectionInfo.Id, requestMessage.transactionid, 0, 0, GetBase64(GetVersion()));
								break;
							}
						case ActionType.getversionname:
							{
								Send2Client(client.Socket.ConnectionInfo.Id, requestMessage.transactionid, 0, 0, GetBase64(GetVersionName()));
								break;
							}
						case ActionType.getauthentication:
							{
								Send2Client(client.Socket.ConnectionInfo.Id, requestMessage.transactionid, 0, 0, GetBase64(client.DataToSign));
								break;
							}
						case ActionType.authenticate:
							{
								// Invalid Base64 throws FormatException, which the outer catch
								// logs. A failed verification also clears Authenticated and sends
								// no reply.
								byte[] hashValue = Convert.FromBase64String(requestMessage.data);
								ASCIIEncoding rawMsg = new ASCIIEncoding();
								client.Authenticated = DigitalSignature.VerifySignedHash(rawMsg.GetBytes(client.DataToSign), hashValue);
								if (client.Authenticated)
								{
									Send2Client(client.Socket.ConnectionInfo.Id, requestMessage.transactionid, 0, 0, GetBase64("authenticated"));
								}
								break;
							}
						case ActionType.execute:
							{
								// EXECUTE from an unauthenticated client is dropped silently.
								if (!client.Authenticated)
								{
									break;
								}
								try
								{
									object assemblyInstance = client.GetAssemblyInstance(requestMessage.application, requestMessage.version);
									// Send2Client is passed to the plug-in as a delegate so it can
									// reply later under the same connection Id and transaction id.
									Action<Guid, int, int, int, string> arg = Send2Client;
									// The signature is built from the runtime types of the
									// arguments, so the plug-in must declare Execute(Guid, int,
									// Action<Guid,int,int,int,string>, string). A null data value
									// throws here and is logged by the outer catch.
									Type[] array = new Type[4]
									{
								socket.ConnectionInfo.Id.GetType(),
								requestMessage.transactionid.GetType(),
								arg.GetType(),
								requestMessage.data.GetType()
									};
									MethodInfo method = assemblyInstance.GetType().GetMethod("Execute", array);
									if (method != null)
									{
										method.Invoke(assemblyInstance, new object[4]
										{
									socket.ConnectionInfo.Id,
									requestMessage.transactionid,
									arg,
									requestMessage.data
										});
									}
									else
									{
										throw new AssemblyInstanceException("Assembly don't implement Execute(...)");
									}
								}
								catch (AssemblyInstanceException ex)
								{
									// Only this exception type sends an error reply with status 1.
									// It is rethrown so the outer catch logs it, while other
									// failures from Invoke are only logged.
									Send2Client(client.Socket.ConnectionInfo.Id, requestMessage.transactionid, 1, 0, GetBase64(ex.Message));
									throw ex;
								}
								break;
							}
					}
				}
			}
			catch (Exception ex2)
			{
				Log.Write(socket.ConnectionInfo.Id, "WebsocketServer::SocketOnMessage(...) : " + ex2.Message, "ERROR");
			}
		}

		public static string GetVersion()
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			// FileVersion comes from the assembly file's version resource, not from its assembly
			// version attribute.
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(executingAssembly.Location);
			return versionInfo.FileVersion;
		}

		public static string GetVersionName()
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(executingAssembly.Location);
			// ProductVersion can differ from FileVersion, which is why the two actions return
			// different strings.
			return versionInfo.ProductVersion;
		}

		private static string GetBase64(byte[] value)
		{
			return Convert.ToBase64String(value, 0, value.Length);
		}

		private static string GetBase64(string value)
		{
			// Text is encoded as UTF-8 before Base64, so a caller must decode the content the same
			// way.
			return GetBase64(Encoding.UTF8.GetBytes(value));
		}

		/// <summary>
		/// This is a linear scan that returns null when no connection has this Id.
		/// </summary>
		private WebSocketClientConnection getClient(Guid socketId)
		{
			foreach (WebSocketClientConnection connectedClient in _connectedClients)
			{
				if (connectedClient.Socket.ConnectionInfo.Id == socketId)
				{
					return connectedClient;
				}
			}
			return null;
		}

		private void Send2Client(Guid socketId, int transactionId, int status, int type, string content)
		{
			try
			{
				// The lookup happens at send time, so a reply to a connection that has since
				// closed is dropped silently. Any send failure is logged rather than thrown, which
				// also keeps plug-in callbacks from failing.
				WebSocketClientConnection client = getClient(socketId);
				if (client != null)
				{
					ResponseMessage responseMessage = new ResponseMessage(transactionId, status, type, content);
					string text = JsonConvert.SerializeObject(responseMessage);
					Log.Write(socketId, "Replying : " + text, "INFO");
					client.Socket.Send(text);
				}
			}
			catch (Exception ex)
			{
				Log.Write(socketId, "WebsocketServer::Send2Client(...) : " + ex.Message, "ERROR");
			}
		}
	}
}
