// Stand-in for Fungus's variables (FloatVariable, IntegerVariable, StringVariable, BooleanVariable; Fungus is not available here).
using System;
using System.Globalization;
using UnityEngine;

namespace Fungus {
	public enum VariableScope {
		Private,
		Public,
		Global
	}

	/// <summary>A named value on a flowchart's GameObject.</summary>
	public abstract class Variable : MonoBehaviour {
		[SerializeField] private VariableScope scope;
		[SerializeField] private string key = "";

		public VariableScope Scope { get { return scope; } }

		public string Key { get { return key; } }

		public abstract string GetValueString();
	}

	public abstract class VariableBase<T> : Variable {
		[SerializeField] private T value;

		/// <summary>
		/// Value ignores Scope here; in Fungus a Global-scope variable reads and writes one value
		/// shared across flowcharts.
		/// </summary>
		public virtual T Value { get { return value; } set { this.value = value; } }

		public override string GetValueString() {
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	public class FloatVariable : VariableBase<float> {
	}

	public class IntegerVariable : VariableBase<int> {
	}

	public class StringVariable : VariableBase<string> {
	}

	public class BooleanVariable : VariableBase<bool> {
	}
}
