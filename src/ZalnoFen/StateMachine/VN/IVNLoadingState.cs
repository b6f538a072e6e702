namespace ZalnoFen.StateMachine.VN
{
    /// <summary>
    /// The loading screen, which covers unloading the current game scene and loading the next.
    /// </summary>
    public interface IVNLoadingState : IAsyncState
    {
    }
}
