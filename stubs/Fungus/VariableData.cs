// Stand-in for Fungus's variable data holders (BooleanData, FloatData, StringData, ColorData, GameObjectData).
using System;
using UnityEngine;

namespace Fungus {
	/// <summary>
	/// These hold only a literal; Fungus's data holders also take a variable reference that Value
	/// prefers when set.
	/// </summary>
	[Serializable]
	public struct BooleanData {
		public bool booleanVal;

		public BooleanData(bool v) { booleanVal = v; }

		public bool Value { get { return booleanVal; } }
	}

	[Serializable]
	public struct FloatData {
		public float floatVal;

		public FloatData(float v) { floatVal = v; }

		public float Value { get { return floatVal; } }
	}

	[Serializable]
	public struct StringData {
		public string stringVal;

		public StringData(string v) { stringVal = v; }

		public string Value { get { return stringVal; } }
	}

	[Serializable]
	public struct ColorData {
		public Color colorVal;

		public ColorData(Color v) { colorVal = v; }

		public Color Value { get { return colorVal; } }
	}

	[Serializable]
	public struct GameObjectData {
		public GameObject gameObjectVal;

		public GameObjectData(GameObject v) { gameObjectVal = v; }

		public GameObject Value { get { return gameObjectVal; } }
	}
}
