/*
 * Maps SATA power-mode codes to named instances that register themselves in two lookup tables, one
 * by name and one by code, as each is constructed; explicit casts from a string or int then return
 * the registered instance or throw InvalidCastException.
 */
using System;
using System.Collections.Generic;

namespace ObsaTec.SATA
{
    public sealed class SataPowerMode
    {
        /// <summary>
        /// These tables must stay declared above the instances, since static fields initialize in
        /// order and each constructor writes into them.
        /// </summary>
        static readonly Dictionary<string, SataPowerMode> keyInstance = new();
        static readonly Dictionary<int, SataPowerMode> valInstance = new();

        public static readonly SataPowerMode STANDBY_z = new(0x00, "PM2:Standby_z");
        public static readonly SataPowerMode STANDBY_y = new(0x01, "PM2:Standby_y");
        public static readonly SataPowerMode IDLE = new(0x80, "PM1:Idle");
        public static readonly SataPowerMode IDLE_a = new(0x81, "PM1:Idle");
        public static readonly SataPowerMode IDLE_b = new(0x82, "PM1:Idle");
        public static readonly SataPowerMode IDLE_c = new(0x83, "PM1:Idle");
        public static readonly SataPowerMode ACTIVE = new(0xFF, "PM0:Active");

        readonly string _name;
        readonly int _value;

        SataPowerMode(int value, string name)
        {
            _name = name;
            _value = value;

            keyInstance[name] = this;
            valInstance[value] = this;
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Four idle codes share the name PM1:Idle, and the last registration wins, so this cast
        /// returns IDLE_c for that name.
        /// </summary>
        public static explicit operator SataPowerMode(string name)
        {
            if (keyInstance.TryGetValue(name, out var inst))
            {
                return inst;
            }
            throw new InvalidCastException();
        }

        public static explicit operator SataPowerMode(int value)
        {
            if (valInstance.TryGetValue(value, out var inst))
            {
                return inst;
            }
            throw new InvalidCastException();
        }
    }
}
