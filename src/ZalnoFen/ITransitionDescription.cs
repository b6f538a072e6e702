namespace ZalnoFen {
	/// <summary>
	/// A running visual transition that can be asked whether it has finished.
	/// </summary>
	public interface ITransitionDescription {
		bool IsComplete { get; }
	}
}
