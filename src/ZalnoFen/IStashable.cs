namespace ZalnoFen {
	/// <summary>
	/// Something whose state can be put aside and restored later (used for editor previews).
	/// </summary>
	public interface IStashable {
		bool HasStash { get; }
		void ClearStash();
		void SaveStash();
		void LoadStash();
		string GetStashDescription();
	}
}
