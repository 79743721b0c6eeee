/*
 * Holds one attribute row as five strings (identifier, name, current value, raw value and storage
 * name), with plain get/set properties and no checking or conversion.
 */
using System.Management;

namespace しすてむ解析くん {
    public struct SMARTData {
        string _Id;
        string _Name;
        string _Value;
        string _RawValue;
        string _StrageName;

        public string Id { get => _Id; set => _Id = value; }
        public string Name { get => _Name; set => _Name = value; }
        public string Value { get => _Value; set => _Value = value; }
        public string RawValue { get => _RawValue; set => _RawValue = value; }
        public string StrageName { get => _StrageName; set => _StrageName = value; }
    }
}
