/*
 * Describes how to fill in route values for one resource type and HTTP method: the route name to
 * use, and which route parameter takes its value from which property path on the resource.
 * GetRouteValues pairs RouteParameters[i] with PropertyPaths[i] by position and reads each path
 * from the resource through the GetPropertyValue extension. It returns a dictionary keyed by
 * parameter name. The constructors take either arrays or comma/space-separated strings, and null
 * lists become empty arrays, so the two arrays are never null.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Web.Http;

using Obtavik.DesktopConnector.WebUtils.Util;


namespace Obtavik.DesktopConnector.WebUtils.Server
{

    public class ResourceRouteTemplate
	{
		public Type ResourceType { get; private set; }
		public string Method { get; private set; }
		public string RouteName { get; private set; }
		public string[] RouteParameters { get; private set; }
		public string[] PropertyPaths { get; private set; }

		public ResourceRouteTemplate(Type resourceType, string method, string routeName, string[] routeParameters, string[] propertyPaths)
		{
			ResourceType = resourceType;
			Method = method;
		    RouteName = routeName;
		    RouteParameters = routeParameters ?? new string[0];
		    PropertyPaths = propertyPaths ?? new string[0];
		}

	    /// <summary>
	    /// Example: routeParameters "id, parentId" becomes ["id", "parentId"], and a null string
	    /// becomes an empty array.
	    /// </summary>
	    public ResourceRouteTemplate(Type resourceType, string method, string routeName, string routeParameters, string propertyPaths)
            : this(resourceType, method, routeName, SplitListArgument(routeParameters), SplitListArgument(propertyPaths))
        {
        }

        public ResourceRouteTemplate(Type resourceType, string method, string routeName) 
            : this(resourceType, method, routeName, new string[0], new string[0])
        {
        }

		public IDictionary<string, object> GetRouteValues(object resource, HttpRouteCollection routes)
	    {
	        string msg;
			if (RouteParameters.Length != PropertyPaths.Length)
			{
				msg = string.Format("The number of property names does not match the number of parameters for route \"{0}\": \"{1}\": \"{2}\"", RouteName, string.Join(",", RouteParameters), string.Join(",", PropertyPaths));
				throw new ConfigurationErrorsException(msg);  // assume the most likely cause is an invalid configuration file
			}
			// A null resource is accepted only when there are no parameters, and the result is
			// then an empty dictionary.
			if (RouteParameters.Length > 0 && resource == null)
	        {
				throw new ArgumentNullException("resource");
	        }
            var result = new Dictionary<string, object>();
            for (int i = 0; i < RouteParameters.Length; i++)
            {
                string path = PropertyPaths[i];
	            // A dotted path such as "Parent.Id" walks nested public instance properties; a
	            // name that is not found throws ArgumentException.
	            object value = resource.GetPropertyValue(path, BindingFlags.Instance | BindingFlags.Public);
                // Dictionary.Add throws ArgumentException if the same parameter name appears
                // twice.
                result.Add(RouteParameters[i], value);
            }

            return result;
        }

        private static char[] SPLITLISTCHARS = new char[] { ',', ' ' };

        private static string[] SplitListArgument(string value)
        {
            // Both commas and spaces split, and RemoveEmptyEntries drops the gaps, so "a,,b c"
            // gives ["a", "b", "c"].
            return (value ?? string.Empty).Split(SPLITLISTCHARS, StringSplitOptions.RemoveEmptyEntries);
        }
	}
}
