namespace ZalnoFen.StateMachine.VN
{
    /// <summary>
    /// The gameplay state, which starts a new story or restores a save.
    /// </summary>
    public interface IVNGameState : IAsyncState
    {
        /// <summary>
        /// The save to restore on the next Enter; null or empty starts a new story.
        /// </summary>
        string SaveName { get; set; }
    }
}
