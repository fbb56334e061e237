/*
 * Calls StandTakeEat on the serialized picnic character once, when the component starts.
 */
using UnityEngine;
using Zenject;

public class BrushwoodCharacterController : MonoBehaviour
{
    [SerializeField]
    private PicnicAbstractCharacter _character;

    private void Start()
    {
        _character.StandTakeEat();
    }
}
