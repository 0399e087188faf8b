/*
 * Holds items in a concurrent dictionary keyed by each item's own key, and stores that dictionary
 * as the persisted value of the base class. Each successful change writes the whole collection
 * back to disk through Flush. On disk only a flat List<TValue> is stored. On load, each item
 * passes through ItemFactory and is re-keyed from GetKeyForItem.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    /// <summary>
    /// Keyed, persistent collection of arbitrary items with a custom key type.  
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class PersistentKeyedCollection<TKey, TValue> : PersistentValue<ConcurrentDictionary<TKey, TValue>>, IEnumerable<TValue> where TValue : IKeyedCollectionItem<TKey>
    {
        #region Members

        private ReaderWriterLockSlim listLock = new ReaderWriterLockSlim();
        
        #endregion

        #region Constructors

        /// <summary>
        /// Uses XML by default. The base constructor reads the storage file at once, so
        /// ConvertFromSerializationType and ItemFactory run before this constructor's body.
        /// </summary>
        public PersistentKeyedCollection(string name)
            : base(name, new ConcurrentDictionary<TKey, TValue>(), SerializationMethods.Xml)
        {}

        public PersistentKeyedCollection(string name, SerializationMethods serializationMethod)
            : base(name, new ConcurrentDictionary<TKey, TValue>(), serializationMethod)
        {}

        #endregion

        #region PersistentValue Overrides

        protected override System.Type GetSerializationType()
        {
            // The base class uses this type to check the chosen serialization method and to
            // deserialize the file.
            return typeof (List<TValue>);
        }

        protected override object ConvertToSerializationType()
        {
            // Keys are not written, since each item can produce its own key again on load.
            var items = Value.Values;
            return new List<TValue>(items);
        }

        protected override ConcurrentDictionary<TKey, TValue> ConvertFromSerializationType(object value)
        {
            var collection = new ConcurrentDictionary<TKey, TValue>();
            var list = value as List<TValue>;

            // Anything that is not a List<TValue>, including null, yields an empty collection.
            if (list != null)
            {
                foreach (var loaded in list)
                {
                    var item = ItemFactory(loaded);
                    // TryAdd keeps the first item loaded for a key, so later items with the same
                    // key are dropped.
                    collection.TryAdd(item.GetKeyForItem(), item);
                }
            }

            return collection;
        }

        /// <summary>
        /// Application items can override this factory method to enable runtime initialization of item
        /// instances.  The factory method will be called as items are loaded from the persistent data store.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual TValue ItemFactory(TValue value)
        {
            return value;
        }

        #endregion

        #region Properties

        public int Count
        {
            get
            {
                return Value.Count;
            }
        }

        public ICollection<TKey> Keys
        {
            get { return Value.Keys; }
        }

        public ICollection<TValue> Values
        {
            get { return Value.Values; }
        }

        #endregion

        #region Methods

        public TValue this[TKey key]
        {
            get
            {
                // A missing key throws KeyNotFoundException, as the dictionary indexer does.
                return Value[key];
            }
            set
            {
                TValue existing;
                // Writes and flushes only if the key is new or the stored item is not Equal to the
                // new one, so setting an equal value causes no disk write.
                if (!Value.TryGetValue(key, out existing) || !existing.Equals(value))
                {
                    Value[key] = value;
                    Flush();
                }
            }
        }

        public TValue AddOrUpdate(TKey key, TValue addValue, Func<TKey, TValue, TValue> updateValueFactory)
        {
            var result = Value.AddOrUpdate(key, addValue, updateValueFactory);
            // Flushes after every call, even when the factory returns the item unchanged.
            Flush();
            return result;
        }

        public void Clear()
        {
            Value.Clear();
            Flush();
        }

        public bool ContainsKey(TKey key)
        {
            return Value.ContainsKey(key);
        }

        public bool TryRemove(TKey key, out TValue value)
        {
            // Checks for the key beforehand so that removing a missing key still counts as
            // success.
            var existed = ContainsKey(key);
            var result = Value.TryRemove(key, out value);
            if (result)
                Flush();

            // For a missing key, existed is false and result is false, so this returns true
            // without a flush. It returns false only if the key was seen but removal then failed.
            return result || !existed;
        }

        public bool TryRemove(TValue item, out TValue value)
        {
            var key = item.GetKeyForItem();
            return TryRemove(key, out value);
        }

        public bool TryUpdate(TValue newValue, TValue comparisonValue)
        {
            // The key is taken from newValue. The update happens only if the stored item equals
            // comparisonValue.
            var key = newValue.GetKeyForItem();
            var result = Value.TryUpdate(key, newValue, comparisonValue);
            if (result)
                Flush();

            return result;
        }

        public bool TryAdd(TValue item)
        {
            var key = item.GetKeyForItem();
            // Returns false without flushing if the key is already present.
            var result = Value.TryAdd(key, item);
            if (result)
                Flush();

            return result;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return Value.TryGetValue(key, out value);
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return Value.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Value.Values.GetEnumerator();
        }

        #endregion
    }
}
