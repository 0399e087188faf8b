/*
 * Reports version and feature data for a list of desktop application keys and keeps each answer in
 * a static memory cache shared by every instance. Run collects the string keys from the action
 * parameters, GetVersionsAndFeatures loops over them, and GetVersionAndFeatures checks the cache
 * first. Only on a miss does it probe the matching helper and store what it found. Results go into
 * ContentMap under MSG_KEY_RESULT, and a single-key request is also flattened to the top level.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Caching;
using Obtavik.DesktopConnector.Common.Message;
using ChemIntegration.SeltezoDraw;
using ChemIntegration.ChemDraw;
using ChemIntegration.Marvin;
using Pelrizo.OfficeIntegration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LordaTix
{
    public class GetApplicationVersionAction : ActionBase
    {
        /// <summary>
        /// Static, so entries keyed by app key last across actions for the life of the process
        /// unless the cache evicts them.
        /// </summary>
        private static MemoryCache _propertiesCache = new MemoryCache("ApplicationProperties");

        /// <summary>
        /// The constructor turns null features into an empty dictionary, so a cache hit never
        /// yields null Features.
        /// </summary>
        private class ApplicationProperties
        {
            public string AppKey { get; private set; }
            public string Version { get; private set; }
            public ReadOnlyDictionary<string, object> Features { get; private set; }

            public ApplicationProperties(string appKey, string version,
                IDictionary<string, object> features)
            {
                AppKey = appKey;
                Version = version;
                Features = new ReadOnlyDictionary<string, object>(features ?? new Dictionary<string, object>());
            }
        }

        /// <summary>
        /// Uses a default CacheItemPolicy, which sets no expiration. MemoryCache.Add does not
        /// overwrite an existing key, so the first stored answer for a key stays; an empty key or
        /// any exception gives false.
        /// </summary>
        private static bool TryCacheProperties(string appKey, string version,
            IDictionary<string, object> features)
        {
            if (string.IsNullOrEmpty(appKey)) return false;

            try
            {
                var properties = new ApplicationProperties(appKey, version, features);
                return _propertiesCache.Add(appKey, properties, new CacheItemPolicy());
            }
            catch (Exception)
            {
                // Avoiding masking the real issue if cache addition fails
                return false;
            }
        }

        /// <summary>
        /// Returns true only when a non-null ApplicationProperties is stored under the key; an
        /// empty key, a miss, another value type or a lookup exception all give false.
        /// </summary>
        private static bool TryGetCachedProperties(string appKey, out ApplicationProperties properties)
        {
            properties = null;

            if (string.IsNullOrEmpty(appKey)) return false;

            try
            {
                properties =
                    _propertiesCache.Get(appKey)
                        as ApplicationProperties;
            }
            catch (Exception)
            {
                // Avoiding masking the real issue if retrieval of cached value fails
            }
            return properties != null;
        }

        public GetApplicationVersionAction(Guid bid, int transactionId, Action<Guid, int, int, int, string> callback, string cmd, IDictionary<string, object> parameters) : base(bid, transactionId, callback, cmd, parameters)
        {
        }

        public GetApplicationVersionAction(Guid desktopId, RequestMessage requestMessage,
            Action<ResponseMessage> callback, IDictionary<string, object> parameters) :
            base(desktopId, requestMessage, callback, parameters)
        {
        }

        public override bool IsSta()
        {
            return false;
        }

        public override void Run()
        {
            // Non-string and empty entries are dropped; an unknown key throws from
            // GetVersionAndFeatures and ends the whole run.
            var appKeys = ActionParams.ParamList.Select(x => x as string).Where(x => !string.IsNullOrEmpty(x)).ToArray();

            var versions = GetVersionsAndFeatures(appKeys);
            ContentMap[MSG_KEY_RESULT] = versions;
            // With exactly one key, its fields are also copied to the top level, e.g. a request
            // for only 'chemdraw' sets both MSG_KEY_RESULT['chemdraw'] and MSG_KEY_VERSION.
            if (versions.Count == 1)
            {
                var val = versions.Values.First();
                ContentMap[MSG_KEY_VERSION] = val[MSG_KEY_VERSION];
                ContentMap[MSG_KEY_FEATURES] = val[MSG_KEY_FEATURES];
            }
        }

        private Dictionary<string, Dictionary<string, object>> GetVersionsAndFeatures(string[] appKeys)
        {
            var results = new Dictionary<string, Dictionary<string, object>>();
            foreach (var appKey in appKeys)
            {
                results[appKey] = GetVersionAndFeatures(appKey);
            }
            return results;
        }

        private Dictionary<string, object> GetVersionAndFeatures(string appKey)
        {
            Trace.WriteLine("GetApplicationVersionAction: finding appKey = " + appKey, "DEBUG");
            string version = null;
            // Empty rather than null, so the Word and Excel branches, which set no features, still
            // return a map when a version is found.
            IDictionary<string, object> features = new Dictionary<string, object>();

            ApplicationProperties cachedProperties;
            if (TryGetCachedProperties(appKey, out cachedProperties))
            {
                version = cachedProperties.Version;
                features = cachedProperties.Features;
            }
            else
            {
                // Helper exceptions propagate, except for seltezodraw, whose failure becomes
                // version '-1' with the features left empty.
                switch (appKey)
                {
                    case "msword":
                        version = WordHelper.GetVersion();
                        break;

                    case "msexcel":
                        version = ExcelHelper.GetVersion();
                        break;

                    case "seltezodraw":
                        try
                        {
                            version = SymyxDrawHelper.GetSymyxDrawMajorVersion();
                            features = SymyxDrawHelper.GetFeatures();
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("GetApplicationVersionAction: Exception while detecting OBTAVIK Draw:\r\n" + ex, "DEBUG");
                            version = "-1";
                        }
                        break;

                    case "chemdraw":
                        var majorVersion = ChemDrawHelper.GetChemDrawMajorVersion();
                        version = majorVersion.ToString();
                        features = ChemDrawHelper.GetFeatures();
                        break;

                    case "marvin":
                        version = MarvinHelper.GetMarvinMajorVersion().ToString();
                        features = MarvinHelper.GetFeatures();
                        break;

                    default:
                        throw new ArgumentException("Invalid application key: " + appKey);
                }
                // Null and '-1' versions are cached too, so later requests for the key repeat that
                // answer without probing again.
                TryCacheProperties(appKey, version, features);
            }
            // A null or empty version nulls both fields, dropping any features the probe returned.
            if (!string.IsNullOrEmpty(version))
            {
                Trace.WriteLine("GetApplicationVersionAction: appKey = " + appKey + ", returning version = " + version,
                    "DEBUG");
                return new Dictionary<string, object>
                {
                    {MSG_KEY_VERSION, version},
                    {MSG_KEY_FEATURES, features}
                };
            }
            Trace.WriteLine("GetApplicationVersionAction: appKey = " + appKey + ", returning version = null", "DEBUG");
            return new Dictionary<string, object>
            {
                {MSG_KEY_VERSION, null},
                {MSG_KEY_FEATURES, null}
            };
        }
    }
}
