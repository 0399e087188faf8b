/*
 * Reads one column of the current row, by ordinal or by name, and converts it to the requested
 * type through DbValueConverter.
 */
using System.Data.Common;

namespace Pelrizo.ElnAPI.DbUtil
{
    public static class DbDataReaderExtensions
    {
        public static T GetValue<T>(this DbDataReader reader, int ordinal)
        {
            object value = reader.GetValue(ordinal);

            // This prefix names the column and is passed to the converter as the start of the
            // message for a failed conversion.
            string origMessage = "Cannot convert value of column '" + reader.GetName(ordinal) + "': ";
            return DbValueConverter.ConvertTo<T>(value, origMessage, null);
        }

        public static T GetValue<T>(this DbDataReader reader, string name)
        {
            object value = reader[name];

            string origMessage = "Cannot convert value of column '" + name + "': ";
            return DbValueConverter.ConvertTo<T>(value, origMessage, null);
        }
    }
}
