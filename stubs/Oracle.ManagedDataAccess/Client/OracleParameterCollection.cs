// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// The parameters of an <see cref="OracleCommand"/>, kept in a plain list.
    /// </summary>
    public sealed class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<OracleParameter> items = new List<OracleParameter>();
        private readonly object syncRoot = new object();

        public override int Count
        {
            get { return items.Count; }
        }

        public override object SyncRoot
        {
            get { return syncRoot; }
        }

        public override int Add(object value)
        {
            items.Add(AsParameter(value));
            return items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            foreach (object value in values)
            {
                Add(value);
            }
        }

        public override void Clear()
        {
            items.Clear();
        }

        public override bool Contains(object value)
        {
            return IndexOf(value) >= 0;
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            OracleParameter parameter = value as OracleParameter;
            return parameter == null ? -1 : items.IndexOf(parameter);
        }

        public override int IndexOf(string parameterName)
        {
            return items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value)
        {
            items.Insert(index, AsParameter(value));
        }

        public override void Remove(object value)
        {
            items.Remove(value as OracleParameter);
        }

        public override void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            items.RemoveAt(IndexOfExisting(parameterName));
        }

        protected override DbParameter GetParameter(int index)
        {
            return items[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return items[IndexOfExisting(parameterName)];
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            items[index] = AsParameter(value);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            items[IndexOfExisting(parameterName)] = AsParameter(value);
        }

        private int IndexOfExisting(string parameterName)
        {
            int index = IndexOf(parameterName);
            if (index < 0)
            {
                throw new IndexOutOfRangeException("No parameter named '" + parameterName + "' in this OracleParameterCollection.");
            }
            return index;
        }

        private static OracleParameter AsParameter(object value)
        {
            OracleParameter parameter = value as OracleParameter;
            if (parameter == null)
            {
                throw new InvalidCastException("An OracleParameterCollection only holds OracleParameter objects, not "
                    + (value == null ? "null" : value.GetType().FullName) + ".");
            }
            return parameter;
        }
    }
}
