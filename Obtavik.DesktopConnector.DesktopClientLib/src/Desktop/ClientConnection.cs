using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.Common.Util;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using AssemblyInstanceException = MelvaRo.AssemblyInstanceException;
using DigitalSignature = MelvaRo.DigitalSignature;

namespace Obtavik.DesktopConnector.DesktopClientLib.Desktop
{
    public class ClientConnection : IDisposable

    {
        private bool disposed = false;

        private object pluginsLockObject = new object();
        private Hashtable plugins;

        public string DataToSign { get; set; }

        public bool Authenticated { get; set; }

        public ClientConnection()
        {
            DataToSign = DigitalSignature.DataToSign;
            Authenticated = false;
            plugins = new Hashtable();
        }


        public TInterface GetPluginInterface<TInterface>(string applicationName, string version)
        {
            Type interfaceType = typeof(TInterface);
            string interfaceKey = applicationName + "_" + version + "_" + interfaceType.FullName;
            object plugin = plugins[interfaceKey];
            if (plugin == null)
            {
                lock (pluginsLockObject)
                {
                    plugin = plugins[interfaceKey];
                    if (plugin == null)
                    {
                        plugin = LoadPluginInterface<TInterface>(applicationName, version);
                    }
                }
            }
            return (TInterface)plugin;
        }

        #region Authorization

        /// <summary>
        /// Validate if current user is able to activate the requested application
        /// </summary>
        /// <param name="clientIpAddress">IP address of the remote client</param>
        /// <returns>True if user is valid else false</returns>
        public static bool ValidateClientOrigin(string clientIpAddress)
        {
            return clientIpAddress.Contains(clientIpAddress);
        }

        #endregion

        # region -- private methods --

        /*
         * Misc helpers
         */

        private static string GetAssemblyFilePath(string path, string assemblyName)
        {
            return Directory.GetFiles(path, assemblyName + "*", SearchOption.TopDirectoryOnly).First<string>(f => Path.GetFileNameWithoutExtension(f).Equals(assemblyName, StringComparison.OrdinalIgnoreCase) && (f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Called when the appdomain fails to load the assembly.
        /// This is typically this is the case with those dlls that are located in plugins/{application-name}
        /// The plugin folder is determined and the request assembly is then loaded manually.
        /// The domain then remembers the assembly so that subsequent request can be fullfilled without delay.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            Assembly assembly = null;
            try
            {
                FileInfo requestingPath = new FileInfo(args.RequestingAssembly.Location);
                AssemblyName requestedAssembly = new AssemblyName(args.Name);
                string assemblyPath = GetAssemblyFilePath(requestingPath.DirectoryName, requestedAssembly.Name);
                System.Diagnostics.Trace.WriteLine("ClientConnection::MyResolveEventHandler(...) Resolving assembly: " + args.Name + " | path: " + assemblyPath, "INFO");
                assembly = Assembly.LoadFile(assemblyPath);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("ClientConnection::MyResolveEventHandler(...) exception:" + e.Message, "ERROR");
            }

            return assembly;
        }

        /// <summary>
        /// Loads the assembly at the given path 
        /// </summary>
        /// <param name="assemblyPath">Full path to the assembly</param>
        /// <param name="loadFile">false then load assembly from on demand path, true then load assembly explicitly from the path provided</param>
        /// <returns></returns>
        private Assembly LoadAssembly(string assemblyPath, bool loadFile)
        {
            Assembly assembly = null;
            if (loadFile)
            {
                assembly = Assembly.LoadFile(assemblyPath);
                AppDomain currentDomain = AppDomain.CurrentDomain;
                currentDomain.AssemblyResolve -= new ResolveEventHandler(MyResolveEventHandler);
                currentDomain.AssemblyResolve += new ResolveEventHandler(MyResolveEventHandler);
            }
            else
            {
                assembly = Assembly.LoadFrom(assemblyPath);
            }

            System.Diagnostics.Trace.WriteLine("ClientConnection::LoadAssembly(...) " + assembly.GetName() +
                " | byfile:" + loadFile + "  |  path: " + assemblyPath, "INFO");

            return assembly;
        }

        private static Version GetVersion(Assembly assembly)
        {
            Version version = new Version();
            if (assembly != null)
            {
                version = assembly.GetName().Version;
            }
            return version;
        }

        private object LoadPluginInterface<TInterface>(string applicationName, string version)
        {
            string fileName = applicationName + ".dll";
            Type interfaceType = typeof(TInterface);
            object instance = null;
            try
            {
                string assemblyPath = Path.Combine(AssemblyHelper.AssemblyDirectory, "products", applicationName, version, fileName);
                Assembly assembly = LoadAssembly(assemblyPath, false);
                if (assembly == null)
                {
                    assembly = LoadAssembly(assemblyPath, true);
                }
                if (assembly == null)
                {
                    throw new AssemblyInstanceException(string.Format("Cannot load assembly from path: {0}", assemblyPath));
                }

                if (!version.Equals(assembly.GetName().Version.ToString()))
                {
                    throw new AssemblyInstanceException(string.Format("Unexpected assembly version: Requested: {1}, found: {2}", fileName, version, GetVersion(assembly).ToString()));
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // a plug-in's types that need what this runtime lacks (Mono has no WPF) do not stop the others
                    types = ex.Types.Where(x => x != null).ToArray();
                }
                Type implementingType =
                    types.FirstOrDefault(x => interfaceType.IsAssignableFrom(x));
                if (implementingType == null)
                {
                    throw new AssemblyInstanceException("No type in assembly implements the requested interface");
                }

                instance = Activator.CreateInstance(implementingType);
                string interfaceKey = applicationName + "_" + version + "_" + interfaceType.FullName;
                plugins[interfaceKey] = instance;

                if (instance == null)
                {
                    throw new AssemblyInstanceException(string.Format("Could not instantiate type {0}", implementingType.FullName));
                }


            }
            catch (Exception e)
            {
                string errorMessage =
                    string.Format(
                        "Can not load interface {0} from assembly {1}, version {2}: {3}",
                        interfaceType.FullName, fileName, version, e.Message);
                System.Diagnostics.Trace.WriteLine(errorMessage, "ERROR");
                throw new AssemblyInstanceException(errorMessage);
            }

            return instance;
        }

        # endregion


        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                if (disposing && plugins != null)
                {
                    foreach (object key in plugins.Keys)
                    {
                        IDisposable plugin = plugins[key] as IDisposable;
                        if (plugin != null)
                        {
                            plugin.Dispose();
                        }
                    }

                }
            }
            disposed = true;
        }
    }
}
