/*
 * Three game states valued 0 to 2: Init, Started and Ended.
 */
namespace Games
{
    public enum BaseGameState
    {
        Init,
        Started,
        Ended
    }

}
