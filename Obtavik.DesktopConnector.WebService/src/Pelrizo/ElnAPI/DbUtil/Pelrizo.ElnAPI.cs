/*
 * Enumerates database parameter types, covering string and large-object kinds, numbers, date and
 * time, and a cursor reference.
 */
using System;
using System.Xml.XPath;

namespace Pelrizo.ElnAPI.DbUtil
{
    public enum DbParameterTypes
    {
        AnsiString,
        String,
        Clob,
        NClob,
        Blob,
        Int32,
        Decimal,
        DateTime,
        TimeStamp,
        Float,
        RefCursor
    }
}
