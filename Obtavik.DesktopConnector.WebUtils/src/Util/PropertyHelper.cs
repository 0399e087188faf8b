using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace Obtavik.DesktopConnector.WebUtils.Util
{
	// This class supports the indirect access of object properties by specifying a string representation
	// of a "property path" as in "ProjectFile.SDFMergeMapping.SourceProperty". On the surface, this
	// syntax appears very similar to the C#/VB.NET member access syntax:
	//
	// myObj.ProjectFile.SDFMergeMapping.SourceProperty
	//
	// In fact, the only difference is that the 'dot' seperators are surrounded by double quotes. That's it.
	// However, the significance of that difference is that the names of the members of the path are
	// not available at the time of compilation. In fact, if they were known at the time of compilation,
	// then this class would not be required. The path is only resolved at run-time.
	//
	internal static class PropertyHelper
	{
		// Return a flag that indicates whether the specified property path is valid for the specified Type.
		// This method succeeds iff GetPropertyInfo() returns a valid PropertyInfo object.
		public static bool TryGetPropertyInfo(this Type type, string propertyPath, out PropertyInfo propertyInfo, BindingFlags flags = BindingFlags.Instance | BindingFlags.Public)
		{
			propertyInfo = null;
			try
			{
				propertyInfo = type.GetPropertyInfo(propertyPath, flags);
			}
			catch (Exception)
			{
				// ignore exception, all we want to know is if the property path is valid for the type
			}
			return propertyInfo != null;
		}

		// Return a value that indicates whether the specified property path is valid for the specified Type.
		// This method returns true iff GetPropertyInfo() returns a valid PropertyInfo object.
		public static bool ValidatePropertyPath(this Type type, string propertyPath, BindingFlags flags = BindingFlags.Instance | BindingFlags.Public)
		{
			PropertyInfo pInfo;
			return type.TryGetPropertyInfo(propertyPath, out pInfo, flags);
		}

		// Return the PropertyInfo object that resolves teh specified property path for the specified Type.
        // If the path is invalid for the specified Type, throws ArgumentException.
		public static PropertyInfo GetPropertyInfo(this Type type, string propertyPath, BindingFlags flags = BindingFlags.Instance | BindingFlags.Public)
		{
			var queue = GetPropertyQueue(propertyPath);
			return GetPropertyInfo(type, queue, flags);
		}

		static PropertyInfo GetPropertyInfo(Type type, Queue<string> propertyNameQueue, BindingFlags flags)
		{
			string propertyName = propertyNameQueue.Dequeue();
			var propInfo = type.GetProperty(propertyName, flags);
			if (propInfo == null)
			{
				throw new ArgumentException("Type \"" + type.FullName + "\" does not have a property named \"" + propertyName + "\"");
			}
			if (propertyNameQueue.Count > 0)
			{
				Type childType = propInfo.PropertyType;
				return GetPropertyInfo(childType, propertyNameQueue, flags);
			}
			return propInfo;
		}

		// Return a flag that indicates whether the specified property path could be resolved for the specified resource;
		// the resolved value is returned in the value argument.
		public static bool TryGetPropertyValue(this object resource, string propertyPath, out object value, BindingFlags flags = BindingFlags.Instance | BindingFlags.Public)
		{
			value = null;
			bool isOk = false;
			try
			{
				value = resource.GetPropertyValue(propertyPath, flags);
				isOk = true;
			}
			catch (Exception)
			{
				// ignore exception, all we want to know is if the property path is valid the the resource type
			}
			return isOk;
		}

		// Return the value of the specified resource object when resolved by the specified property path.
		// By default only non-static public properties are found.
        // Will throw ArgumentNullException if either argument is null.
		public static object GetPropertyValue(this object resource, string propertyPath, BindingFlags flags = BindingFlags.Instance | BindingFlags.Public)
		{
            if ( resource == null )                     throw new ArgumentNullException("resource");
            if ( propertyPath == null )                 throw new ArgumentNullException("propertyPath");

			var queue = new Queue<string>(propertyPath.Split(new char[] { '.' }));
		    if (queue.Count == 0)                       throw new ArgumentNullException("propertyPath", "propertyPath must not be empty");

			return GetPropertyValue(resource, queue, flags);
		}

		static object GetPropertyValue(object resource, Queue<string> propertyNameQueue, BindingFlags flags)
		{
			string propertyName = propertyNameQueue.Dequeue();
			object result = GetSinglePropertyValue(resource, propertyName, flags);
			if (propertyNameQueue.Count > 0)
			{
				return GetPropertyValue(result, propertyNameQueue, flags);
			}
			return result;
		}

		static object GetSinglePropertyValue(object resource, string propertyName, BindingFlags flags)
		{
			Type type = resource.GetType();
			var propertyInfo = type.GetProperty(propertyName, flags);
			if ( propertyInfo == null )
			{
				throw new ArgumentException("Type \"" + type.FullName + "\" does not have a property named \"" + propertyName + "\"");
			}

			object value = propertyInfo.GetValue(resource);
			return value;
		}

		static Queue<string> GetPropertyQueue(string propertyPath)
		{
			var properties = (propertyPath ?? string.Empty).Split(SPLITPATHCHARS)
					.Select(x => x.Trim())
					.Where(x => x.Length > 0);
			return new Queue<string>(properties);
		}

		static char[] SPLITPATHCHARS = new char[] { '.' };
	}
}
