using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    public static class StringConverter
    {
        static StringConverter()
        {
            DefaultCulture = CultureInfo.InvariantCulture;
        }

        public static CultureInfo DefaultCulture { get; set; }


        public static bool CanConvertTo(Type type)
        {
            if (type == null)
            {
                return false;
            }

            if (type == typeof (string) || type == typeof (Guid) || type == typeof (Uri))
            {
                return true;
            }

            if (type.IsValueType && typeof (IConvertible).IsAssignableFrom(type))
            {
                return true;
            }

            return CanConvertToGenericList(type);
        }

        public static bool CanConvertTo<T>()
        {
            return CanConvertTo(typeof (T));
        }

        private static bool IsGenericList(Type type)
        {
            if (type == null || type.GenericTypeArguments.Length <= 0)
            {
                return false;
            }

            var gt = type.GetGenericTypeDefinition();
            return typeof (List<>).IsAssignableFrom(gt);
        }

        private static Type GetGenericListElementType(Type type)
        {
            if (IsGenericList(type))
            {
                var ga = type.GetGenericArguments();
                if (ga.Length == 1)
                {
                    return ga[0];
                }
            }

            return null;
        }

        private static bool CanConvertToGenericList(Type type)
        {
            var elementType = GetGenericListElementType(type);
            return CanConvertTo(elementType);
        }


        public static T ConvertTo<T>(this string input)
        {
            return input.ConvertTo<T>(DefaultCulture);
        }

        public static T ConvertTo<T>(this string input, IFormatProvider provider)
        {
            var type = typeof (T);
            var obj = input.ConvertToObject(type, provider);

            return (T) Convert.ChangeType(obj, type, provider); // supports different datatype expectation
        }


        public static object ConvertTo(this string input, Type type)
        {
            return input.ConvertTo(type, DefaultCulture);
        }

        public static object ConvertTo(this string input, Type type, IFormatProvider provider)
        {
            var obj = input.ConvertToObject(type, provider);
            return Convert.ChangeType(obj, type, provider); // supports different datatype expectation
        }

        public static bool TryConvertTo(this string input, Type type, out object value, out Exception exception)
        {
            try
            {
                value = input.ConvertTo(type);
                exception = null;
                return true;
            }
            catch (Exception ex)
            {
                value = null;
                exception = ex;
                return false;
            }
        }

        private static object ConvertToObject(this string input, Type type, IFormatProvider provider)
        {
            object obj;
            if (type == typeof (Guid))
            {
                obj = Guid.Parse(input);
            }
            else if (type == typeof (Uri))
            {
                obj = new Uri(input, UriKind.Absolute);
            }
            else if (IsGenericList(type))
            {
                obj = CreateGenericList(input, type, provider);
            }
            else
            {
                obj = input;
            }

            return obj;
        }

        private static System.Collections.IList CreateGenericList(string input, Type type, IFormatProvider provider)
        {
            var elementType = GetGenericListElementType(type);
            if (elementType == null)
            {
                throw new ArgumentException("Invalid type: not a generic list type");
            }

            var gt = typeof (List<>);
            var listType = gt.MakeGenericType(elementType);

            var list = (System.Collections.IList) Activator.CreateInstance(listType);

            using (var sr = new StringReader(input))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    var el = line.ConvertToObject(elementType, provider);
                    list.Add(el);
                }
            }

            return list;
        }

        public static string ToString(object obj)
        {
            return ToString(obj, DefaultCulture);
        }

        public static string ToString(object obj, CultureInfo culture)
        {
            if (obj == null)
            {
                return string.Empty;
            }

            if (obj is string)
            {
                return (string) obj;
            }

            if (obj is System.Collections.IList)
            {
                var sb = new StringBuilder();
                foreach (var el in ((System.Collections.IList) obj))
                {
                    sb.AppendLine(ToString(el));
                }

                return sb.ToString();
            }

            try
            {
                var mi = obj.GetType().GetMethod("ToString", new[] {typeof (CultureInfo)});
                var value = mi == null ? obj.ToString() : mi.Invoke(obj, new object[] {culture});

                return (string) value;
            }
            catch (Exception)
            {
                return obj.ToString();
            }
        }
    }
}
