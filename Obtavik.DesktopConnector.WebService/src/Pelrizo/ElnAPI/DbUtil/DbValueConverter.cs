/*
 * Converts raw database values to a requested .NET type. Null and DBNull become the type's
 * default. Strings, byte arrays and char arrays are handled by hand, and any other value falls
 * back to Convert.ChangeType. The second ConvertTo overload wraps the first and puts the caller's
 * error text in front of the exception message, keeping the exception type for cast, format and
 * overflow failures.
 */
using System;
using System.Text;


namespace Pelrizo.ElnAPI.DbUtil
{
    public class DbValueConverter
    {
       
        /// <summary>
        /// Convert <see cref="object"/> to a specific or primitive type
        /// </summary>
        /// <typeparam name="T">value type for the return value</typeparam>
        /// <param name="value">value</param>
        /// <param name="encoding">use UTF8 if not provided</param>
        /// <returns></returns>
        public static T ConvertTo<T>(object value, Encoding encoding = null)
        {
            // Null and DBNull both give default(T): null for reference and Nullable types, and
            // zero or Guid.Empty for value types.
            if (value == null || value == DBNull.Value)
                return default(T);

            // For a Nullable target such as Guid? the conversion works on the underlying Guid, and
            // the final cast to T still unboxes a boxed Guid into Guid?.
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            object retVal;

            // A value already of type T is returned unchanged. This check comes first so that a
            // string asked for as string never reaches the string branch, which only accepts Guid.
            if (value is T)
            {
                retVal = value;
            }
            else if (value is string)
            {
                var str = value as string;
                if (type.Equals(typeof(Guid)))
                {
                    retVal = ConvertToGuid(str);
                }
                else
                {
                    // Strings convert only to Guid; for example "42" requested as int throws here
                    // instead of being parsed.
                    throw new InvalidCastException("Cannot convert System.String to " + type.FullName);
                }
            }
            else if (value is byte[])
            {
                // Bytes are decoded as text, using UTF-8 unless the caller passes an encoding, and
                // the text is then returned or parsed as a Guid.
                var valueEncoding = encoding ?? Encoding.UTF8;
                if (type.Equals(typeof(string)))
                {
                    retVal = valueEncoding.GetString(value as byte[]);
                }
                else if (type.Equals(typeof(Guid)))
                {
                    string str = valueEncoding.GetString(value as byte[]);
                    retVal = ConvertToGuid(str);
                }
                else
                {
                    throw new InvalidCastException("Cannot convert System.byte[] to " + type.FullName);
                }
            }

            else if (value is char[])
            {
                if (type.Equals(typeof(string)))
                {
                    retVal = new string(value as char[]);
                }
                else if (type.Equals(typeof(Guid)))
                {
                    string str = new string(value as char[]);
                    retVal = ConvertToGuid(str);
                }
                else
                    throw new InvalidCastException("Cannot convert System.char[] to " + type.FullName);
            }
            else
            {
                // Convert.ChangeType can throw InvalidCastException, FormatException or
                // OverflowException; for example a decimal 300 requested as byte overflows.
                retVal = System.Convert.ChangeType(value, type);
            }

            return (T)retVal;
        }

        /// <summary>
        /// Convert <see cref="object"/> to a specific or primitive type with an error text.
        /// </summary>
        /// <typeparam name="T">value type for the return value</typeparam>
        /// <param name="value">value</param>
        /// <param name="errorText">error text will be part of the exception message</param>
        /// <param name="encoding">use UTF8 if not provided</param>
        /// <returns></returns>
        public static T ConvertTo<T>(object value, string errorText, Encoding encoding = null)
        {
            try
            {
                return ConvertTo<T>(value, encoding);
            }
            catch (InvalidCastException ex)
            {
                // The new exception carries only the message, with errorText placed in front and
                // no separator. Only the general Exception case below keeps the original as the
                // inner exception.
                throw new InvalidCastException((errorText ?? string.Empty) + ex.Message);
            }
            catch (FormatException ex)
            {
                throw new FormatException((errorText ?? string.Empty) + ex.Message);
            }
            catch (OverflowException ex)
            {
                throw new OverflowException((errorText ?? string.Empty) + ex.Message);
            }
            catch (Exception ex)
            {
                throw new Exception((errorText ?? string.Empty) + ex.Message, ex);
            }
        }

        #region Private Methods

        /// <summary>
        /// Null or empty text maps to Guid.Empty; any other text goes to Guid.Parse, which throws
        /// FormatException if the text is not a Guid.
        /// </summary>
        private static Guid ConvertToGuid(string value)
        {
            if (string.IsNullOrEmpty(value))
                return Guid.Empty;

            return Guid.Parse(value);
        }
        #endregion
    }
}
