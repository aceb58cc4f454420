// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat): the Obscured types keep the plain value and
// convert both ways; ObscuredPrefs stores typed values beside PlayerPrefs; InjectionDetector only
// records its callback.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// ACTk keeps this value encrypted in memory with a random key and can report a changed value
	/// to a cheating detector; this struct holds the int as it is and detects nothing, and the
	/// other Obscured types here do the same.
	/// </summary>
	public struct ObscuredInt : IFormattable, IComparable
	{
		readonly int value;
		ObscuredInt(int value) { this.value = value; }
		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt o) { return o.value; }
		public static ObscuredInt operator ++(ObscuredInt o) { return new ObscuredInt(o.value + 1); }
		public static ObscuredInt operator --(ObscuredInt o) { return new ObscuredInt(o.value - 1); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
		public int CompareTo(object o) { return value.CompareTo(o is ObscuredInt other ? other.value : Convert.ToInt32(o)); }
		public override bool Equals(object o) { return o is ObscuredInt other && value.Equals(other.value); }
		public override int GetHashCode() { return value.GetHashCode(); }
	}

	public struct ObscuredLong : IFormattable, IComparable
	{
		readonly long value;
		ObscuredLong(long value) { this.value = value; }
		public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
		public static implicit operator long(ObscuredLong o) { return o.value; }
		public static ObscuredLong operator ++(ObscuredLong o) { return new ObscuredLong(o.value + 1); }
		public static ObscuredLong operator --(ObscuredLong o) { return new ObscuredLong(o.value - 1); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
		public int CompareTo(object o) { return value.CompareTo(o is ObscuredLong other ? other.value : Convert.ToInt64(o)); }
		public override bool Equals(object o) { return o is ObscuredLong other && value.Equals(other.value); }
		public override int GetHashCode() { return value.GetHashCode(); }
	}

	public struct ObscuredFloat : IFormattable, IComparable
	{
		readonly float value;
		ObscuredFloat(float value) { this.value = value; }
		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat o) { return o.value; }
		public static ObscuredFloat operator ++(ObscuredFloat o) { return new ObscuredFloat(o.value + 1); }
		public static ObscuredFloat operator --(ObscuredFloat o) { return new ObscuredFloat(o.value - 1); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
		public int CompareTo(object o) { return value.CompareTo(o is ObscuredFloat other ? other.value : Convert.ToSingle(o)); }
		public override bool Equals(object o) { return o is ObscuredFloat other && value.Equals(other.value); }
		public override int GetHashCode() { return value.GetHashCode(); }
	}

	public struct ObscuredDouble : IFormattable, IComparable
	{
		readonly double value;
		ObscuredDouble(double value) { this.value = value; }
		public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
		public static implicit operator double(ObscuredDouble o) { return o.value; }
		public static ObscuredDouble operator ++(ObscuredDouble o) { return new ObscuredDouble(o.value + 1); }
		public static ObscuredDouble operator --(ObscuredDouble o) { return new ObscuredDouble(o.value - 1); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
		public int CompareTo(object o) { return value.CompareTo(o is ObscuredDouble other ? other.value : Convert.ToDouble(o)); }
		public override bool Equals(object o) { return o is ObscuredDouble other && value.Equals(other.value); }
		public override int GetHashCode() { return value.GetHashCode(); }
	}

	public struct ObscuredBool
	{
		readonly bool value;
		ObscuredBool(bool value) { this.value = value; }
		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool o) { return o.value; }
		public override string ToString() { return value.ToString(); }
		public override bool Equals(object o) { return o is ObscuredBool other && value == other.value; }
		public override int GetHashCode() { return value.GetHashCode(); }
	}

	public struct ObscuredString : IComparable
	{
		readonly string value;
		ObscuredString(string value) { this.value = value; }
		public static implicit operator ObscuredString(string value) { return new ObscuredString(value); }
		public static implicit operator string(ObscuredString o) { return o.value; }
		public static bool operator ==(ObscuredString a, ObscuredString b) { return a.value == b.value; }
		public static bool operator !=(ObscuredString a, ObscuredString b) { return a.value != b.value; }
		public int CompareTo(object o) { return string.CompareOrdinal(value, o?.ToString()); }
		public override string ToString() { return value; }
		public override bool Equals(object o) { return o is ObscuredString other ? value == other.value : value == o as string; }
		public override int GetHashCode() { return value == null ? 0 : value.GetHashCode(); }
	}

	/// <summary>Typed values kept in one JSON file in the save folder: a value read as another type than
	/// it was written gives the default.</summary>
	public static class ObscuredPrefs
	{
		/// <summary>
		/// ACTk keeps these entries in PlayerPrefs, encrypted; here they lie in the file as
		/// readable text, and PlayerPrefs itself is never touched.
		/// </summary>
		static Dictionary<string, string[]> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "obscuredprefs.json"); } }
		static Dictionary<string, string[]> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
				}
				return values;
			}
		}
		static void Set(string key, object value)
		{
			Values[key] = new[] { value.GetType().Name, Convert.ToString(value, CultureInfo.InvariantCulture) };
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
		}
		static T Get<T>(string key, T defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v[0] == typeof(T).Name ? (T)Convert.ChangeType(v[1], typeof(T), CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetDouble(string key, double value) { Set(key, value); }
		public static double GetDouble(string key, double defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
	}
}

namespace CodeStage.AntiCheat.Detectors
{
	public static class InjectionDetector
	{
		public static Action Callback;
		/// <summary>
		/// The callback is stored and never invoked here; ACTk's detector calls it when it finds an
		/// assembly injected into the game.
		/// </summary>
		public static void StartDetection(Action callback) { Callback = callback; }
	}
}
