/*
 * Stores ResourceRouteTemplate objects indexed first by resource type and then by upper-cased
 * method name. Method lookups therefore ignore case, and each type/method pair holds at most one
 * template. Every Add overload builds a template and passes it to Add(ResourceRouteTemplate),
 * which ignores null, logs and drops templates without a type or method, and keeps the first
 * template for a repeated key. GetResourceRouteTemplate reads a template back and throws
 * KeyNotFoundException when none matches. Validate checks each stored template against an
 * HttpRouteCollection and reports problems through Trace, and can also raise
 * ConfigurationErrorsException.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.Http;

using Obtavik.DesktopConnector.WebUtils.Util;


namespace Obtavik.DesktopConnector.WebUtils.Server
{
    public class ResourceRouteTemplateCollection : IEnumerable<ResourceRouteTemplate>
    {
        /// <summary>
        /// The outer key is the resource Type and the inner key is the method in upper case;
        /// concurrent dictionaries let adds and lookups run from several threads.
        /// </summary>
        private readonly ConcurrentDictionary<Type, ConcurrentDictionary<string, ResourceRouteTemplate>> _internalCollection;

        public ResourceRouteTemplateCollection()
        {
            _internalCollection = new ConcurrentDictionary<Type, ConcurrentDictionary<string, ResourceRouteTemplate>>();
        }

        public ResourceRouteTemplateCollection(IEnumerable<ResourceRouteTemplate> resourceRouteTemplates) : this()
        {
            foreach ( ResourceRouteTemplate res in resourceRouteTemplates )
            {
                Add(res);
            }
        }

        public void Add(ResourceRouteTemplate value)
        {
            if (value != null)
            {
                // A method that is empty or whitespace only is rejected just like a null one.
                if (value.ResourceType != null && !string.IsNullOrWhiteSpace(value.Method))
                {
                    ConcurrentDictionary<string, ResourceRouteTemplate> methodDict =
                        _internalCollection.GetOrAdd(value.ResourceType, t => new ConcurrentDictionary<string, ResourceRouteTemplate>());
                    // "get" and "GET" share the key "GET"; TryAdd does not overwrite, so a later
                    // template for the same type and method is dropped without any log entry.
                    methodDict.TryAdd(value.Method.ToUpper(), value);
                }
                else 
                {
                    // Invalid templates are reported under ERROR rather than thrown, so a bad
                    // entry is left out and the remaining templates still load.
                    string resourceTypeName = value.ResourceType == null ? "(null)" : value.ResourceType.FullName;
                    string methodName = value.Method ?? "(null)";
                    Trace.WriteLine(
                        "Invalid ResourceRouteTemplate: ResourceType = \"" + resourceTypeName + 
                            "\", Method = \"" + methodName + "\"", 
                        "ERROR");
                }
            }
        }


		public void Add(Type resourceType, string method, string routeName)
		{
			Add(new ResourceRouteTemplate(resourceType, method, routeName));
		}

		public void Add(Type resourceType, string method, string routeName, string[] routeParameters, string[] propertyPaths)
		{
			Add(new ResourceRouteTemplate(resourceType, method, routeName, routeParameters, propertyPaths));
		}


		public void Add(Type resourceType, string method, string routeName, string routeParameters, string propertyPaths)
        {
            Add(new ResourceRouteTemplate(resourceType, method, routeName, routeParameters, propertyPaths));
        }

        public void Add<T>(string method, string routeName)
        {
            Add(new ResourceRouteTemplate(typeof(T), method, routeName));
        }

        public void Add<T>(string method, string routeName, string[] routeParameters, string[] propertyPaths)
        {
            Add(new ResourceRouteTemplate(typeof(T), method, routeName, routeParameters, propertyPaths));
        }

		public void Add<T>(string method, string routeName, string routeParameters, string propertyPaths)
		{
			Add(new ResourceRouteTemplate(typeof(T), method, routeName, routeParameters, propertyPaths));
		}


		/// <summary>
		/// The method is upper-cased before lookup, matching how Add stored it; the two
		/// KeyNotFoundException messages tell an unknown type apart from an unknown method.
		/// </summary>
		public ResourceRouteTemplate GetResourceRouteTemplate(Type resourceType, string method)
        {
            if (resourceType == null)
            {
                throw new ArgumentNullException("resourceType");
            }

            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            ConcurrentDictionary<string, ResourceRouteTemplate> dict = null;
            if ( !_internalCollection.TryGetValue(resourceType, out dict) )
            {
                throw new KeyNotFoundException("No resource route templates defined for type  \"" + resourceType + "\"");
            }

            ResourceRouteTemplate result = null;
            if (!dict.TryGetValue(method.ToUpper(), out result))
            {
                throw new KeyNotFoundException("No resource route template defined for type  \"" + resourceType + "\" and method \"" + method + "\"");
            }

            return result;
        }

        public IEnumerator<ResourceRouteTemplate> GetEnumerator()
        {
            // Flattens the per-type dictionaries into one sequence, which does not keep the order
            // in which templates were added.
            return _internalCollection.Values.SelectMany(x => x.Values).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _internalCollection.Values.SelectMany(x => x.Values).GetEnumerator();
        }

		// Validate(): Verify that each item contained has route parameter names that match the
		// route template defined by the HttpRouteCollection, and that each property path is valid.
		// If the throwExceptions argument is true, throws a configuration exception if any invalid
		// items are found.
	    public void Validate(HttpRouteCollection routes, bool throwExceptions)
	    {
		    // The lazy group captures the text inside each pair of braces; for "api/{type}/{id}"
		    // it yields "type" and "id", and a constrained placeholder such as "{id:int}" yields
		    // "id:int".
		    var regex = new Regex(@"\{(.*?)\}");
			int valid = 0;
			int invalid = 0;
		    // When throwExceptions is true, the first error ends validation, so later items are
		    // not checked and the summary is not logged.
		    Action<ResourceRouteTemplate, string> reportError = (item, errMsg) =>
		    {
			    string msg = string.Format("ResourceRouteTemplateCollection.Validate: ResourceType = {0}, Method = {1}, {2}",
					    item.ResourceType, item.Method, errMsg);
			    Trace.WriteLine(msg, "ERROR");
			    if (throwExceptions)
			    {
				    throw new ConfigurationErrorsException(msg);
			    }
				return;
		    };

		    foreach (ResourceRouteTemplate item in this)
		    {
				var itemValid = true;
				// verify that the route exists
				if (!routes.ContainsKey(item.RouteName))
				{
					itemValid = false;
					// When the route is missing, the parameter and property checks are skipped
					// because there is no template to compare against.
					reportError(item, $"Route \"{item.RouteName}\" not found");
				}
				else
				{
					// validate that the route parameters match what we expect
					var templateParms = regex.Matches(routes[item.RouteName].RouteTemplate)
												.Cast<Match>()
												.Select(x => x.Groups[1].Value);
					// Both lists are sorted before comparing, so order does not matter but counts
					// do: "{b}/{a}" matches ["a","b"], while ["a","a","b"] does not.
					if (!templateParms.OrderBy(x => x).SequenceEqual(item.RouteParameters.OrderBy(x => x)))
					{
						itemValid = false;
						reportError(item, "The specified route parameters do not match the route template");
					}

					// validate that there are the correct number or property path elements
					if (item.RouteParameters.Length != item.PropertyPaths.Length)
					{
						itemValid = false;
						// One item can log several errors here but is still counted as invalid
						// only once.
						reportError(item, "The number or property paths does not match the number of route parameters");
					}

					// validate that we can access the desired property for our type
					foreach (var path in item.PropertyPaths)
					{
						// Resolves the path through declared property types alone, so no resource
						// instance is needed; a nested segment is looked up on the declared type
						// of the property before it.
						var validProperty = item.ResourceType.ValidatePropertyPath(path, BindingFlags.Instance | BindingFlags.Public);
						if (!validProperty)
						{
							itemValid = false;
							reportError(item, $"No matching property found for property path \"{path}\" in Type {item.ResourceType}");
						}
					}
				}
				// count valid/invalid items
				if ( itemValid ) valid++;
				else invalid++;
		    }

			// report the number of valid/invalid items
			{
				// This summary is reached only when no error threw, so with throwExceptions set it
				// appears only if every item is valid.
				string msg = string.Format("ResourceRouteTemplateCollection.Validate: Found {0} valid items, {1} invalid items", valid, invalid);
				Trace.WriteLine(msg, "INFO");
			}
		}
	}
}
