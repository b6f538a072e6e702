/*
 * Saves and restores the global Lua store through ES2, with numbers, strings and booleans each
 * written as a string-keyed dictionary under its own tag. Write sorts each string key's value by
 * its Lua kind; Read clears the store and refills it from whichever tags exist.
 */
using System.Collections.Generic;
using MoonSharp.Interpreter;

namespace ZalnoFen.Serialization
{
	/// <summary>
	/// Saves every key of the Lua store with its value, by kind (numbers, strings, booleans). Reading
	/// replaces the whole store with what was saved.
	/// </summary>
	public class GlobalLuaStoreES2Type : ES2Type, IES2PrefixedType
	{
		public string TagPrefix { get; set; }

		public GlobalLuaStoreES2Type() : base(typeof(GlobalLuaStore))
		{
		}

		/// <summary>
		/// Tags share TagPrefix, so a prefix of "g" gives "g:numbers", "g:strings" and
		/// "g:booleans".
		/// </summary>
		private string NumbersTag { get { return TagPrefix + ":numbers"; } }
		private string StringsTag { get { return TagPrefix + ":strings"; } }
		private string BooleansTag { get { return TagPrefix + ":booleans"; } }

		public override void Write(object data, ES2Writer writer)
		{
			var store = (GlobalLuaStore)data;
			var numbers = new Dictionary<string, double>();
			var strings = new Dictionary<string, string>();
			var booleans = new Dictionary<string, bool>();
			foreach (var key in store.Keys)
			{
				var value = store.GetRaw(key);
				// Values of any other kind, such as tables or functions, are left out of the save.
				switch (value.Type)
				{
					case DataType.Number:
						numbers[key] = value.Number;
						break;
					case DataType.String:
						strings[key] = value.String;
						break;
					case DataType.Boolean:
						booleans[key] = value.Boolean;
						break;
				}
			}
			writer.Write(numbers, NumbersTag);
			writer.Write(strings, StringsTag);
			writer.Write(booleans, BooleansTag);
		}

		public override void Read(ES2Reader reader, object c)
		{
			var store = (GlobalLuaStore)c;
			// With none of the three tags saved, the store is left as it is rather than emptied.
			if (!reader.TagExists(NumbersTag) && !reader.TagExists(StringsTag) && !reader.TagExists(BooleansTag))
			{
				return;
			}
			store.Clear();
			if (reader.TagExists(NumbersTag))
			{
				foreach (var kv in reader.Read<Dictionary<string, double>>(NumbersTag))
				{
					// Numbers go through SetRaw so the saved double keeps its fraction; SetInt
					// would take an int.
					store.SetRaw(kv.Key, DynValue.NewNumber(kv.Value));
				}
			}
			if (reader.TagExists(StringsTag))
			{
				foreach (var kv in reader.Read<Dictionary<string, string>>(StringsTag))
				{
					store.SetString(kv.Key, kv.Value);
				}
			}
			if (reader.TagExists(BooleansTag))
			{
				foreach (var kv in reader.Read<Dictionary<string, bool>>(BooleansTag))
				{
					store.SetBool(kv.Key, kv.Value);
				}
			}
		}
	}
}
