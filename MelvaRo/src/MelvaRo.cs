/*
 * Finds plug-in product and version folders under a products directory beside the running
 * assembly, loads the plug-in assembly for a requested application and version, and creates an
 * instance of its first type implementing PluginInterface. ClientConnection caches those instances
 * per connection, keyed by interface, application and version. It also holds an authentication
 * flag and a random challenge string. DigitalSignature and DigitalSignatureHelper check RSA/SHA-1
 * signatures against key text read from resources or from a key file. Request and response shapes
 * sit in the Message namespace, and Log sends all diagnostics through Trace with a type category.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace MelvaRo
{
    /// <summary>
    /// Lists installed plug-ins as "name version" strings by reading the two-level layout
    /// products\&lt;product&gt;\&lt;version&gt; under the assembly directory.
    /// </summary>
    public class AppAssemblyFactory
    {
        private const string PATH = "products";

        public static List<string> GetAssemblyInstances()
        {
            List<string> list = new List<string>();
            try
            {
                string path = Path.Combine(AssemblyHelper.AssemblyDirectory, PATH);
                foreach (string productDir in Directory.EnumerateDirectories(path))
                {
                    foreach (string versionDir in Directory.EnumerateDirectories(productDir))
                    {
                        // The name is cut after the last backslash, so this relies on
                        // Windows-style separators in the enumerated paths.
                        string value = productDir.Substring(productDir.LastIndexOf("\\") + 1);
                        // One product folder name is listed under a different display name; the
                        // match ignores case.
                        if (value.Equals("LordaTix", StringComparison.OrdinalIgnoreCase))
                        {
                            value = "Notebook Plugin";
                        }
                        list.Add(string.Format("{0} {1}", value, versionDir.Substring(versionDir.LastIndexOf("\\") + 1)));
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }
    }

    /// <summary>
    /// Thrown when no plug-in instance can be produced for a requested application and version.
    /// </summary>
    public class AssemblyInstanceException : Exception
    {
        public AssemblyInstanceException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Per-client state: the authentication flag, the challenge string and a cache of plug-in
    /// instances. Disposing unhooks the assembly resolver and disposes each cached instance that
    /// implements IDisposable.
    /// </summary>
    public class ClientConnection : IDisposable
    {
        private bool disposed;

        /// <summary>
        /// Maps PluginKey strings to plug-in instances; the Hashtable indexer returns null for a
        /// missing key, and GetAssemblyInstance uses that null as its cache-miss signal.
        /// </summary>
        private Hashtable plugins;

        public string DataToSign { get; set; }

        public bool Authenticated { get; set; }

        public ClientConnection()
        {
            // DigitalSignature.DataToSign yields a new GUID string on every read, so each
            // connection captures its own challenge value once, here.
            DataToSign = DigitalSignature.DataToSign;
            Authenticated = false;
            plugins = new Hashtable();
        }

        /// <summary>
        /// Returns the cached instance if present, otherwise loads it. LoadNotebookPlugin logs and
        /// returns null on any failure, and that null becomes an exception here, so callers never
        /// receive null.
        /// </summary>
        public object GetAssemblyInstance(string application, string version)
        {
            object value = plugins[PluginKey("MelvaRo.PluginInterface", application, version)];
            if (value == null)
            {
                value = LoadNotebookPlugin(application, "MelvaRo.PluginInterface", version);
                if (value == null)
                {
                    throw new AssemblyInstanceException(string.Format("Can not load Assembly Instance of {0}, version {1}", "MelvaRo.PluginInterface", version));
                }
            }
            return value;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls return early at the guard. The resolve handler is removed before the
        /// cached plug-ins are disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing && plugins != null)
            {
                // Removing a delegate that was never added has no effect, so this also holds when
                // only LoadFrom was used.
                AppDomain.CurrentDomain.AssemblyResolve -= MyResolveEventHandler;
                foreach (object key in plugins.Keys)
                {
                    IDisposable disposable = plugins[key] as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Accepts the client when its address text contains the loopback address string.
        /// </summary>
        public static bool ValidateClientOrigin(string clientIpAddress)
        {
            return clientIpAddress.Contains("127.0.0.1");
        }

        /// <summary>
        /// Matching is case-insensitive through ToLower, e.g. "Execute" gives ActionType.execute. A
        /// null action throws inside the try and is caught, so null and unrecognized strings both
        /// end in the same "unknown action" exception.
        /// </summary>
        public static ActionType GetActionType(string action)
        {
            try
            {
                switch (action.ToLower())
                {
                    case "getversion":
                        return ActionType.getversion;
                    case "getversionname":
                        return ActionType.getversionname;
                    case "getauthentication":
                        return ActionType.getauthentication;
                    case "authenticate":
                        return ActionType.authenticate;
                    case "execute":
                        return ActionType.execute;
                }
            }
            catch (Exception)
            {
            }
            throw new Exception("unknown action");
        }

        /// <summary>
        /// Takes the first file whose name without extension equals assemblyName, ignoring case,
        /// and that ends in .dll or .exe. For "Foo", the wildcard also returns "FooBar.dll", but
        /// the exact-name check rejects it. First throws when nothing qualifies, and the resolve
        /// handler catches that.
        /// </summary>
        private static string GetAssemblyFilePath(string path, string assemblyName)
        {
            return Directory.GetFiles(path, assemblyName + "*", SearchOption.TopDirectoryOnly).First(f => Path.GetFileNameWithoutExtension(f).Equals(assemblyName, StringComparison.OrdinalIgnoreCase) && (f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)));
        }

        private static string PluginKey(string typeStr, string application, string version)
        {
            return string.Format("{0}|{1}|{2}", typeStr, application, version);
        }

        /// <summary>
        /// Resolves dependencies of assemblies loaded with LoadFile by looking for a same-named
        /// .dll or .exe in the requesting assembly's folder. Any failure, including a null
        /// RequestingAssembly, is logged and null is returned, which leaves the load unresolved.
        /// </summary>
        private Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            Assembly result = null;
            try
            {
                FileInfo fileInfo = new FileInfo(args.RequestingAssembly.Location);
                AssemblyName assemblyName = new AssemblyName(args.Name);
                string assemblyFilePath = GetAssemblyFilePath(fileInfo.DirectoryName, assemblyName.Name);
                Log.Write("ClientConnection::MyResolveEventHandler(...) Resolving assembly: " + args.Name + " | path: " + assemblyFilePath, "INFO");
                result = Assembly.LoadFile(assemblyFilePath);
            }
            catch (Exception ex)
            {
                Log.Write("ClientConnection::MyResolveEventHandler(...) exception:" + ex.Message, "ERROR");
            }
            return result;
        }

        /// <summary>
        /// With loadFile true, LoadFile is used and the resolve handler is attached so dependencies
        /// can be found beside the plug-in. Removing before adding keeps exactly one subscription
        /// across repeated loads.
        /// </summary>
        private Assembly LoadAssembly(string assemblyPath, bool loadFile)
        {
            Assembly assembly = null;
            if (loadFile)
            {
                assembly = Assembly.LoadFile(assemblyPath);
                AppDomain currentDomain = AppDomain.CurrentDomain;
                currentDomain.AssemblyResolve -= MyResolveEventHandler;
                currentDomain.AssemblyResolve += MyResolveEventHandler;
            }
            else
            {
                assembly = Assembly.LoadFrom(assemblyPath);
            }
            Log.Write("ClientConnection::LoadAssembly(...) " + assembly.GetName() + " | byfile:" + loadFile + "  |  path: " + assemblyPath, "INFO");
            return assembly;
        }

        /// <summary>
        /// Both paths are made full, and the folder gets exactly one trailing separator. So
        /// "products2\x" does not count as inside "products", and the folder itself does not count
        /// either. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private static Version GetVersion(Assembly assembly)
        {
            // A null assembly yields version 0.0, so callers can format it without a null check.
            Version version = new Version();
            if (assembly != null)
            {
                version = assembly.GetName().Version;
            }
            return version;
        }

        /// <summary>
        /// Builds products\&lt;application&gt;\&lt;version&gt;\&lt;application&gt;.dll and rejects
        /// any result outside the products folder, for example when application or version contains
        /// "..". The assembly version must equal the requested string exactly, so "1.2" does not
        /// match an assembly versioned 1.2.0.0.
        /// </summary>
        private object LoadNotebookPlugin(string application, string typeStr, string version)
        {
            try
            {
                string productsPath = Path.Combine(AssemblyHelper.AssemblyDirectory, "products");
                string path = Path.GetFullPath(Path.Combine(productsPath, application, version, application + ".dll"));
                if (!IsInsideFolder(path, productsPath))
                {
                    throw new AssemblyInstanceException(string.Format("Invalid application: {0}, version: {1}", application, version));
                }
                // LoadFrom is tried first. If it yields no assembly or a different version, the
                // same file is loaded again with LoadFile, and a mismatch that remains is reported
                // with both versions.
                Assembly assembly = LoadAssembly(path, false);
                if (assembly == null || !version.Equals(GetVersion(assembly).ToString()))
                {
                    assembly = LoadAssembly(path, true);
                    if (assembly == null || !version.Equals(GetVersion(assembly).ToString()))
                    {
                        throw new AssemblyInstanceException(string.Format("Requested version: {0}, existed version: {1}", version, GetVersion(assembly).ToString()));
                    }
                }
                Type[] types;
                // If some types cannot load, the ones that did load are still searched.
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // a plug-in's types that need what this runtime lacks (Mono has no WPF) do not stop the others
                    types = ex.Types.Where(x => x != null).ToArray();
                }
                // The first type that has an interface named typeStr and yields an instance is
                // cached, and the loop ends. If no type qualifies, nothing is stored, the final
                // lookup returns null, and the caller reports the failure.
                for (int i = 0; i < types.Length; i++)
                {
                    Type type = assembly.GetType(types[i].FullName);
                    if (type.GetInterface(typeStr) != null)
                    {
                        // Activator.CreateInstance needs a public parameterless constructor; if it
                        // throws, the catch below turns that into a logged null.
                        object obj = Activator.CreateInstance(type);
                        if (obj != null)
                        {
                            plugins[PluginKey(typeStr, application, version)] = obj;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Path, version, reflection and construction failures all end here as a logged
                // message and a null result.
                Log.Write(string.Format("Can not create instance of assembly: {0}, interface: {1}, version: {2}. details: {3}", application, typeStr, version, ex.Message), "ERROR");
                return null;
            }
            return plugins[PluginKey(typeStr, application, version)];
        }
    }

    /// <summary>
    /// Supplies challenge strings and verifies signatures with the public key held in resources. A
    /// CryptographicException, such as malformed key XML, is rethrown as a plain Exception carrying
    /// its message.
    /// </summary>
    public class DigitalSignature
    {
        public static string DataToSign => Guid.NewGuid().ToString();

        public static bool VerifySignedHash(byte[] dataToVerify, byte[] signedData)
        {
            try
            {
                return DigitalSignatureHelper.VerifySignedHash(dataToVerify, signedData, Resources.OBTAVIKHostProcessPublicKey);
            }
            catch (CryptographicException ex)
            {
                throw new Exception("Can not VerifySignedHash : " + ex.Message);
            }
        }
    }

    public class AssemblyHelper
    {
        /// <summary>
        /// Derived from the executing assembly's CodeBase URI and unescaped, so a folder name
        /// containing "%20" becomes a real space.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uriBuilder = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uriBuilder.Path);
                return Path.GetDirectoryName(path);
            }
        }
    }

    /// <summary>
    /// Locates and reads key files and signs or verifies raw bytes with RSA over SHA-1. Keys are
    /// RSA XML strings loaded through FromXmlString.
    /// </summary>
    public class DigitalSignatureHelper
    {
        /// <summary>
        /// Process-wide cache of key file text, shared by every caller whatever path they pass.
        /// </summary>
        private static string Key = string.Empty;

        /// <summary>
        /// A non-empty configured setting overrides defaultFilename, and errors reading the setting
        /// are ignored. The name is tried as given first. Relative names then try startupPath\name
        /// and then startupPath\signingkeys\name. For example, "pub.xml" that exists only under
        /// startupPath\signingkeys resolves on the third try.
        /// </summary>
        public static bool KeyFilePath(string defaultFilename, string startupPath, out string filePath)
        {
            filePath = string.Empty;
            string text = defaultFilename;
            try
            {
                string text2 = new AppSettingsReader().GetValue("OBTAVIKHostProcessPublicKeyFile", typeof(string)).ToString().Trim();
                text = ((!text2.Equals(string.Empty)) ? text2 : text);
            }
            catch (Exception)
            {
            }
            if (File.Exists(text))
            {
                filePath = text;
                return true;
            }
            if (!Path.IsPathRooted(text))
            {
                string text3 = Path.Combine(startupPath, text);
                if (File.Exists(text3))
                {
                    filePath = text3;
                    return true;
                }
                text3 = Path.Combine(Path.Combine(startupPath, "signingkeys"), text);
                if (File.Exists(text3))
                {
                    filePath = text3;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The first read is cached in Key, and later calls return it without opening filepath
        /// unless force is true. So a second call with another path still returns the first file's
        /// text. An empty file leaves Key empty, so the next call reads again.
        /// </summary>
        public static string ReadKeyFile(string filepath, bool force = false)
        {
            if (Key == string.Empty || force)
            {
                try
                {
                    using (StreamReader streamReader = new StreamReader(filepath))
                    {
                        Key = streamReader.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("The key can not be read: " + ex.Message);
                }
            }
            return Key;
        }

        /// <summary>
        /// The key XML must contain the private parameters to sign; VerifySignedHash needs only the
        /// public ones.
        /// </summary>
        public static byte[] HashAndSignBytes(byte[] dataToSign, string key)
        {
            RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();
            rSACryptoServiceProvider.FromXmlString(key);
            return rSACryptoServiceProvider.SignData(dataToSign, new SHA1CryptoServiceProvider());
        }

        public static bool VerifySignedHash(byte[] dataToVerify, byte[] signedData, string key)
        {
            RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();
            rSACryptoServiceProvider.FromXmlString(key);
            return rSACryptoServiceProvider.VerifyData(dataToVerify, new SHA1CryptoServiceProvider(), signedData);
        }
    }

    /// <summary>
    /// Output reaches only the configured trace listeners, with type as the category. Each line is
    /// the id, four spaces, then the message.
    /// </summary>
    public class Log
    {
        public static void Write(string message, string type = "ERROR")
        {
            Log.Write("00000000-0000-0000-0000-000000000000", message, type);
        }

        public static void Write(Guid guid, string message, string type = "ERROR")
        {
            Log.Write(guid.ToString(), message, type);
        }

        private static void Write(string guidAsString, string message, string type = "ERROR")
        {
            Trace.WriteLine(string.Format("{0}    {1}", guidAsString, message), type);
        }
    }
}
namespace MelvaRo.Message
{
    /// <summary>
    /// The action string is parsed by GetActionType, and application plus version select the
    /// plug-in folder and the assembly version to load.
    /// </summary>
    public class RequestMessage
    {
        public string action { get; set; }

        public int transactionid { get; set; }

        public string application { get; set; }

        public string version { get; set; }

        public string data { get; set; }
    }
    /// <summary>
    /// Echoes the request's transaction id and wraps code, type and content in a Result.
    /// </summary>
    public class ResponseMessage
    {
        public int transactionid { get; set; }

        public Result result { get; set; }

        public ResponseMessage(int transactionid_, int code_, int type_, string content_)
        {
            transactionid = transactionid_;
            result = new Result(code_, type_, content_);
        }
    }
    public class Result
    {
        public int code { get; set; }

        public int type { get; set; }

        public string content { get; set; }

        public Result(int code_, int type_, string content_)
        {
            code = code_;
            type = type_;
            content = content_;
        }
    }
}
namespace MelvaRo
{
    /// <summary>
    /// The ResourceManager is created on first use from the "MelvaRo.Resources" resources in this
    /// assembly and then reused. While Culture stays null, lookups use the current UI culture.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("MelvaRo.Resources", typeof(Resources).Assembly);
                    resourceMan = resourceManager;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string OBTAVIKHostProcessPrivateKey => ResourceManager.GetString("OBTAVIKHostProcessPrivateKey", resourceCulture);

        /// <summary>
        /// Key text passed to DigitalSignatureHelper.VerifySignedHash by DigitalSignature.
        /// </summary>
        internal static string OBTAVIKHostProcessPublicKey => ResourceManager.GetString("OBTAVIKHostProcessPublicKey", resourceCulture);
    }
    /// <summary>
    /// Each member matches one lower-case string accepted by ClientConnection.GetActionType.
    /// </summary>
    public enum ActionType
    {
        getversion,
        getversionname,
        getauthentication,
        authenticate,
        execute
    }
    /// <summary>
    /// Each file kind uses its own bit, so kinds combine with |, e.g. Molfile | SDFile = 5. Any
    /// sets the low eight bits and so covers all five kinds.
    /// </summary>
    public enum CTFileTypes
    {
        Unknown = 0,
        Molfile = 1,
        RxnFile = 1 << 1,
        SDFile  = 1 << 2,
        RGFile  = 1 << 3,
        RDFile  = 1 << 4,
        Any     = 0xFF
    }
    /// <summary>
    /// LoadNotebookPlugin finds implementations by the interface name MelvaRo.PluginInterface.
    /// Execute returns nothing and receives its payload as a base64 string.
    /// </summary>
    public interface PluginInterface
    {
        void Dispose();

        void Execute(Guid bid, int transactionId, Action<Guid, int, int, int, string> callback, string base64);
    }
}
