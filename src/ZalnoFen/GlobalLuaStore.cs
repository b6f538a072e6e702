/*
 * Holds one Lua table of values shared across flowcharts, reached through a static Instance that
 * Awake registers and that otherwise falls back to a scene search. Every access goes through
 * Values, which calls Init, so the table exists even before Awake runs. Typed getters check the
 * stored kind and return the caller's default on a mismatch.
 */
using System.Collections.Generic;
using MoonSharp.Interpreter;
using UnityEngine;

namespace ZalnoFen
{
	/// <summary>
	/// Key/value store shared by every flowchart, kept in a Lua table. Getters return the default
	/// for a missing key or a value of another type.
	/// </summary>
	public class GlobalLuaStore : Fungus.LuaStore
	{
		private static GlobalLuaStore instance;

		public static GlobalLuaStore Instance
		{
			get { return instance ? instance : (instance = FindObjectOfType<GlobalLuaStore>()); }
		}

		private Table values;

		protected virtual void Awake()
		{
			instance = this;
			Init();
		}

		protected virtual void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		protected override bool Init()
		{
			// Once the table exists, later calls return at once and never replace stored data.
			if (values != null)
			{
				return true;
			}
			if (!base.Init())
			{
				return false;
			}

			// No Script is needed for a table.
			values = new Table(null);
			return true;
		}

		private Table Values
		{
			get
			{
				Init();
				return values;
			}
		}

		public IEnumerable<string> Keys
		{
			get
			{
				var keys = new List<string>();
				// Only string keys are listed, into a new list, so callers may change the store
				// while looping over it.
				foreach (var key in Values.Keys)
				{
					if (key.Type == DataType.String)
					{
						keys.Add(key.String);
					}
				}
				return keys;
			}
		}

		public DynValue GetRaw(string key)
		{
			return Values.Get(key);
		}

		public void SetRaw(string key, DynValue value)
		{
			Values.Set(key, value ?? DynValue.Nil);
		}

		public bool HasKey(string key)
		{
			return !Values.Get(key).IsNil();
		}

		public void Clear()
		{
			Values.Clear();
		}

		public string GetString(string key, string defaultValue)
		{
			var value = Values.Get(key);
			return value.Type == DataType.String ? value.String : defaultValue;
		}

		public void SetString(string key, string value)
		{
			// A null string stores nil, which HasKey then reports as missing.
			Values.Set(key, value == null ? DynValue.Nil : DynValue.NewString(value));
		}

		public int GetInt(string key, int defaultValue)
		{
			var value = Values.Get(key);
			// Numbers are doubles and the cast truncates toward zero: 2.9 gives 2, -2.9 gives -2.
			return value.Type == DataType.Number ? (int)value.Number : defaultValue;
		}

		public void SetInt(string key, int value)
		{
			Values.Set(key, DynValue.NewNumber(value));
		}

		public bool GetBool(string key, bool defaultValue)
		{
			var value = Values.Get(key);
			return value.Type == DataType.Boolean ? value.Boolean : defaultValue;
		}

		public void SetBool(string key, bool value)
		{
			Values.Set(key, DynValue.NewBoolean(value));
		}
	}
}
