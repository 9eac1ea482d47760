using System;
using System.Collections.Generic;

namespace ObsaTec.Types
{
    /// <summary>
    /// Represents a flexible, bi-directional, type-safe, scalable enum-like type.
    /// 
    /// Example: 
    ///            class LogWriterDestination : EnumeratedType<string, int> 
    ///            { 
    ///                private LogWriterDestination(string name, int value) : base(name, value) { }
    ///                public static readonly LogWriterDestination EVENT_VIEWER = new LogWriterDestination("EventViewer", 1);
    ///                public static readonly LogWriterDestination FILE = new LogWriterDestination("File", 2);
    ///            }
    /// </summary>
    /// <typeparam name="K"></typeparam>
    /// <typeparam name="V"></typeparam>
    public abstract class EnumeratedType<K,V>
    {
        /// <summary>
        /// Contains all the named values.
        /// </summary>
        protected static readonly Dictionary<K, EnumeratedType<K, V>> keyInstance = new Dictionary<K, EnumeratedType<K, V>>();

        /// <summary>
        /// Contains all the numeric values.
        /// </summary>
        protected static readonly Dictionary<V, EnumeratedType<K, V>> valInstance = new Dictionary<V, EnumeratedType<K, V>>();

        /// <summary>
        /// Storage for the name field.
        /// </summary>
        private readonly K _name;

        /// <summary>
        /// Storage for the value field.
        /// </summary>
        private readonly V _value;

        /// <summary>
        /// Gets the <see cref="Name"/>.
        /// </summary>
        public K Name { get { return _name; } }

        /// <summary>
        /// Gets the <see cref="Value"/>.
        /// </summary>
        public V Value { get { return _value; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumeratedType{K,V}"/>.
        /// </summary>
        /// <param name="name">The name for this instance.</param>
        /// <param name="value">The value for this instance.</param>
        protected EnumeratedType(K name, V value)
        {
            // Registration happens in the base constructor, so each instance can be found by both
            // name and value once constructed. The indexer overwrites silently, so with a
            // duplicate name or value the later instance wins that lookup. The tables are static
            // per closed generic type, so all subclasses with the same K and V share them. A null
            // name or value throws from Dictionary.
            this._name = name;
            this._value = value;
            keyInstance[name] = this;
            valInstance[value] = this;
        }

        /// <summary>
        /// Overrides the cast operator to return the <see cref="EnumeratedType{K,V}"/> with the matching value.
        /// </summary>
        /// <param name="value">The value to match to an <see cref="EnumeratedType{K,V}"/> value.</param>
        /// <returns>The matching <see cref="EnumeratedType{K,V}"/>.</returns>
        public static explicit operator EnumeratedType<K, V>(V value)
        {
            // Subclass static fields are created only when that subclass is first used. A lookup
            // before then throws InvalidCastException even for a valid value.
            EnumeratedType<K, V> retVal;
            if (valInstance.TryGetValue(value, out retVal))
            {
                return retVal;
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Overrides the cast operator to return the <see cref="EnumeratedType{K,V}"/> with the matching name.
        /// </summary>
        /// <param name="name">The name to match to an <see cref="EnumeratedType{K,V}"/> name.</param>
        /// <returns>The matching <see cref="EnumeratedType{K,V}"/>.</returns>
        public static explicit operator EnumeratedType<K, V>(K name)
        {
            // This is the same lookup by name; an unregistered name throws InvalidCastException.
            EnumeratedType<K, V> retVal;
            if (keyInstance.TryGetValue(name, out retVal))
            {
                return retVal;
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Overrides the implicit conversion operator to return the value for an <see cref="EnumeratedType{K,V}"/>.
        /// </summary>
        /// <param name="code">An <see cref="EnumeratedType{K,V}"/> to return the value for.</param>
        /// <returns>The value for the passed <see cref="EnumeratedType{K,V}"/>.</returns>
        public static implicit operator V(EnumeratedType<K, V> code)
        {
            // A null code throws NullReferenceException here, and likewise in the name conversion
            // below.
            return code._value;
        }

        /// <summary>
        /// Overrides the implicit conversion operator to return the name for an <see cref="EnumeratedType{K,V}"/>.
        /// </summary>
        /// <param name="code">An <see cref="EnumeratedType{K,V}"/> to return the name for.</param>
        /// <returns>The name for the passed <see cref="EnumeratedType{K,V}"/>.</returns>
        public static implicit operator K(EnumeratedType<K, V> code)
        {
            return code._name;
        }
    }
}
