using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class RoadCar : AbstractDragAndDropTarget<CharacterID>
{
    /// <summary>
    /// Accepts any character while none is selected yet. The dragged id itself is ignored.
    /// </summary>
    public override bool Compare(CharacterID id) => GameController.SelectedCharacter == CharacterID.None;
}
