using System.Collections.Generic;
using System.Globalization;
using MoonSharp.Interpreter;
using UnityEngine;

namespace ZalnoFen
{
	/// <summary>
	/// Key/value store shared by every flowchart, kept in a Lua table. Lua sees the table as the
	/// global "store" and this object as "luastore", so scripts can call its public methods.
	/// Getters return the default for a missing key or a value of another type.
	/// </summary>
	public class GlobalLuaStore : Fungus.LuaStore
	{
		private static GlobalLuaStore instance;

		public static GlobalLuaStore Instance
		{
			get { return instance ? instance : (instance = FindObjectOfType<GlobalLuaStore>()); }
		}

		private Script script;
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
			if (values != null)
			{
				return true;
			}
			if (!base.Init())
			{
				return false;
			}

			script = new Script(CoreModules.Preset_SoftSandbox);
			values = new Table(script);
			script.Globals["store"] = values;
			if (!UserData.IsTypeRegistered(GetType()))
			{
				UserData.RegisterType(GetType());
			}
			script.Globals["luastore"] = UserData.Create(this);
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

		/// <summary>
		/// Runs Lua code with the store in scope.
		/// </summary>
		public DynValue DoString(string code)
		{
			Init();
			return script.DoString(code);
		}

		public IEnumerable<string> Keys
		{
			get
			{
				var keys = new List<string>();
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
			switch (value.Type)
			{
				case DataType.String:
					return value.String;
				case DataType.Number:
					return value.Number.ToString(CultureInfo.InvariantCulture);
				case DataType.Boolean:
					return value.Boolean ? "true" : "false";
			}
			return defaultValue;
		}

		public void SetString(string key, string value)
		{
			Values.Set(key, value == null ? DynValue.Nil : DynValue.NewString(value));
		}

		public int GetInt(string key, int defaultValue)
		{
			var value = Values.Get(key);
			if (value.Type == DataType.Number)
			{
				return (int)value.Number;
			}
			int parsed;
			if (value.Type == DataType.String && int.TryParse(value.String, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
			{
				return parsed;
			}
			return defaultValue;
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
