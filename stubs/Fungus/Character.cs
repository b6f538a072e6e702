// Stand-in for Fungus's Character, Stage and CustomTag (Fungus is not available here).
using System.Collections.Generic;
using UnityEngine;

namespace Fungus {
	/// <summary>A speaker: the name and colour a SayDialog shows, and optionally its own SayDialog.</summary>
	public class Character : MonoBehaviour {
		[SerializeField] private string nameText = "";
		[SerializeField] private Color nameColor = Color.white;
		[SerializeField] private SayDialog setSayDialog;

		/// <summary>The display name; the GameObject's name when none is set.</summary>
		public string NameText { get { return string.IsNullOrEmpty(nameText) ? gameObject.name : nameText; } }

		public Color NameColor { get { return nameColor; } }

		public SayDialog SetSayDialog { get { return setSayDialog; } }
	}

	/// <summary>Where portraits stand (portrait art is not modelled).</summary>
	public class Stage : MonoBehaviour {
		private static readonly List<Stage> activeStages = new List<Stage>();

		[SerializeField] private bool dimPortraits;
		[SerializeField] private List<Character> charactersOnStage = new List<Character>();

		static Stage() {
			Engine.ResetRequested += () => activeStages.Clear();
		}

		public static List<Stage> ActiveStages { get { return activeStages; } }

		public bool DimPortraits { get { return dimPortraits; } }

		public List<Character> CharactersOnStage { get { return charactersOnStage; } }

		/// <summary>Portraits are not drawn here, so there is nothing to dim.</summary>
		public void SetDimmed(Character character, bool dimmedState) {
		}

		private void OnEnable() {
			if (!activeStages.Contains(this)) {
				activeStages.Add(this);
			}
		}

		private void OnDisable() {
			activeStages.Remove(this);
		}
	}

	/// <summary>A text tag that Say commands replace before writing (start and end symbols with their replacements).</summary>
	public class CustomTag : MonoBehaviour {
		public static List<CustomTag> activeCustomTags = new List<CustomTag>();

		[SerializeField] private string tagStartSymbol = "";
		[SerializeField] private string tagEndSymbol = "";
		[SerializeField] private string replaceTagStartWith = "";
		[SerializeField] private string replaceTagEndWith = "";

		static CustomTag() {
			Engine.ResetRequested += () => activeCustomTags.Clear();
		}

		public string TagStartSymbol { get { return tagStartSymbol; } }

		public string TagEndSymbol { get { return tagEndSymbol; } }

		public string ReplaceTagStartWith { get { return replaceTagStartWith; } }

		public string ReplaceTagEndWith { get { return replaceTagEndWith; } }

		private void OnEnable() {
			if (!activeCustomTags.Contains(this)) {
				activeCustomTags.Add(this);
			}
		}

		private void OnDisable() {
			activeCustomTags.Remove(this);
		}
	}
}
