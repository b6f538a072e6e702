using UnityEngine;

/// <summary>
/// Easy Save type for a GameObject: it keeps whether the object is active. Tags start with
/// TagPrefix, so several objects can share one save file.
/// </summary>
public class ES2_GameObject : ES2Type, IES2PrefixedType {
	public ES2_GameObject() : base(typeof(GameObject)) {
	}

	public string TagPrefix {
		get;
		set;
	}

	private string ActiveTag {
		get { return TagPrefix + ":activeSelf"; }
	}

	public override void Write(object data, ES2Writer writer) {
		GameObject go = (GameObject)data;
		writer.Write(go.activeSelf, ActiveTag);
	}

	/// <summary>
	/// A save without this object's tag leaves the object as it is.
	/// </summary>
	public override void Read(ES2Reader reader, object c) {
		GameObject go = (GameObject)c;
		if (reader.TagExists(ActiveTag)) {
			go.SetActive(reader.Read<bool>(ActiveTag));
		}
	}
}
