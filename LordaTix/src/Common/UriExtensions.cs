using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;

namespace LordaTix.Common
{
    /// <summary>
    /// Extension methods for managing query parameters of Uri objects.
    /// </summary>
    public static class UriExtensions
    {
        /// <summary>
        /// Add a query parameter to a Uri object.
        /// </summary>
        /// <param name="uri">The Uri object to which to add the query parameter.</param>
        /// <param name="name">The name of the query parameter.</param>
        /// <param name="value">The value of the query parameter.</param>
        /// <returns>A new Uri object with the query parameter name/value pair added.</returns>
        public static Uri AddQueryParameter(this Uri uri, string name, string value)
        {
            // Don't try to add the query parameter if the given name is null or empty, or if the given value is null or empty
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
            {
                return uri;
            }

            // Get the name/value pairs for all of the query parameters in the URI, and add the given name/value pair to the collection
            NameValueCollection queryParams = uri.ParseQueryString();
            queryParams.Add(name, value);

            // Build a new Uri object that is is the same as the old one except for the newly added query parameter
            UriBuilder builder = new UriBuilder(uri)
            {
                Query = queryParams.ToString()
            };

            // Return the new Uri
            return builder.Uri;
        }

        /// <summary>
        /// Set a query parameter in a Uri object.
        /// </summary>
        /// <remarks>
        /// If a query parameter with the given name already exists in the Uri object, the value of
        /// that query parameter will be replaced with the value given to this method.  If there is
        /// no existing query parameter with the given name, one will be added.  If a null or empty
        /// value is given, any existing query parameter with the given name will be removed.
        /// </remarks>
        /// <param name="uri">The Uri object in which to set or replace the query parameter.</param>
        /// <param name="name">The name of the query parameter.</param>
        /// <param name="value">The value of the query parameter.</param>
        /// <returns>A new Uri object with the query parameter name/value pair added.</returns>
        public static Uri SetQueryParameter(this Uri uri, string name, string value)
        {
            // Get the name/value pairs for the query parameters in the URI, and add the given name/value pair to the collection
            NameValueCollection queryParams = uri.ParseQueryString();
            if (!string.IsNullOrEmpty(name))
            {
                if (string.IsNullOrEmpty(value))
                {
                    queryParams.Remove(name);
                }
                else
                {
                    queryParams.Set(name, value);
                }
            }

            // Build a new Uri object that is is the same as the old one except for the newly added query parameter
            UriBuilder builder = new UriBuilder(uri)
            {
                Query = queryParams.ToString()
            };

            // Return the new Uri
            return builder.Uri;
        }

        /// <summary>
        /// Determine whether a Uri object has a query parameter with a given name.
        /// </summary>
        /// <param name="uri">The Uri object in question.</param>
        /// <param name="name">The name of the query parameter.</param>
        /// <returns>True if and only if the Uri object has a query parameter with the given name.</returns>
        public static bool HasQueryParameter(this Uri uri, string name)
        {
            // Return 'false' if the given name is null or empty
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            // Get a NameValueCollection made up of all of the query parameter names and values that are in the URI
            NameValueCollection queryParams = uri.ParseQueryString();

            // Return a boolean that indicates whether the NameValueCollection contains the query parameter name we're looking for
            return queryParams.AllKeys.Contains(name);
        }

        /// <summary>
        /// Get the values of a query parameter from a Uri object.
        /// </summary>
        /// <param name="uri">The Uri object from which to get the query parameter value.</param>
        /// <param name="name">The name of the query parameter.</param>
        /// <returns>The values of the requested query parameter.</returns>
        public static string[] GetQueryParameterValues(this Uri uri, string name)
        {
            // Return an empty array if the given name is null or empty
            if (string.IsNullOrEmpty(name))
            {
                return new string[] { };
            }

            // Get a NameValueCollection made up of all of the query parameter names and values that are in the URI
            NameValueCollection queryParams = uri.ParseQueryString();

            // Return the array of values that correspond to the named query parameter
            return queryParams.GetValues(name);
        }

        /// <summary>
        /// Get the value of a query parameter from a Uri object.
        /// </summary>
        /// <param name="uri">The Uri object from which to get the query parameter value.</param>
        /// <param name="name">The name of the query parameter.</param>
        /// <returns>The value of the requested query parameter.</returns>
        public static string GetQueryParameterFirstValue(this Uri uri, string name)
        {
            // Just return the first value query parameter value associated with the given name
            return (uri.GetQueryParameterValues(name) ?? new string[] { }).FirstOrDefault();
        }
    }
}
