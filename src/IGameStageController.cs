/*
 * Contract for one game stage: init, enter, complete and a completion notification.
 */
using Zenject;

public interface IGameStageController
{
    event System.Action OnStageCompleted;

    bool IsStageCompleted { get; }

    void Init();
    void StageEnter();
    void StageComplete();
}
