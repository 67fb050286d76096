namespace Dorrovo.GameFlow
{
    /// <summary>
    /// Marks the states the game state machine holds.
    /// </summary>
    public interface IGameState
    {
    }
}
