/*
 * Runs the brushwood mini-game. Start shows only the selected character, plays a start voice and
 * scatters a random number of pooled brushwood pieces onto empty pivots before the base Start
 * runs. Each collected piece is passed to OnGetBrushwood, which removes it from spawnedBrushes.
 * When that list empties while the game is Started, EndGame flags the game complete. StartGame
 * sets the win popup to return to the picnic level.
 */
namespace Games.Brushwood
{
    using System.Collections.Generic;
    using Common.SoundController;
    using UnityEngine;
    using Zenject;

    public class BrushwoodGameController : BaseGameController<BrushwoodGameController>
    {
        [Inject]
        private readonly DiContainer _diContainer;
        [Inject]
        private readonly SoundManager _soundManager;
        [SerializeField]
        List<PicnicAbstractCharacter> characters;

        PicnicAbstractCharacter currentCharacter;

        [SerializeField]
        List<BrushwoodController> brushwoodSamples;
        [SerializeField]
        List<Transform> brushwoodPivots;

        List<BrushwoodController> spawnedBrushes = new List<BrushwoodController>();
        List<GenericPool<BrushwoodController>> brushwoodPools = new List<GenericPool<BrushwoodController>>();

        [SerializeField]
        int brushwoodCountMin = 10;
        [SerializeField]
        int brushwoodCountMax = 15;

        List<string> _startBrushwoodVoice = new List<string>()
        {
            "v_d_brushwoodStart1",
            "v_d_brushwoodStart2"
        };

        protected override string StartGameEventName
        {
            get { return "start_L_5"; }
        }

        protected override string EndGameEventName
        {
            get { return "Time_to_finish_L_5"; }
        }

        protected override void Start()
        {
            // The preference defaults to true. While it is true, the tutorial voice plays after
            // the start voice.
            FirstSolution = new SerializedPrefsBool(string.Format("Level.{0}.FirstSolution", LevelId.GameBrushwood.ToString()).EncryptToBase64(), true);

            ActivateCharacter();
            StartBrushwoodVoice();

            Debug.Log("BrushwoodGameController start");

            // Builds one pool per sample prefab, parented to this controller.
            brushwoodSamples.ForEach(brushwood =>
                brushwoodPools.Add(new GenericPool<BrushwoodController>(_diContainer, brushwood.gameObject, 5, transform)));

            // Random.Range for ints excludes its maximum, so the defaults give 10 to 14 pieces.
            for (int count = Random.Range(brushwoodCountMin, brushwoodCountMax); count > 0; count--)
            {
                var brush = brushwoodPools.GetRandomItem().GetObjectFromPool();
                // Only pivots with no children are picked, so each pivot holds at most one piece.
                // This needs at least as many pivots as pieces, otherwise GetRandomItem receives
                // an empty list.
                var pivot = brushwoodPivots.FindAll(obj => obj.childCount == 0).GetRandomItem();
                var brushTransform = brush.transform;

                brushTransform.SetParent(pivot);
                // Offsets the piece by up to half a unit on each axis inside the pivot.
                brushTransform.localPosition = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0f);
                // Sign picks the direction, giving a tilt of 70 to 110 degrees clockwise or
                // counterclockwise.
                brushTransform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Sign(Random.Range(-1f, 1f)) * Random.Range(70f, 110f));

                spawnedBrushes.Add(brush);
            }

            base.Start();
        }

        void StartBrushwoodVoice()
        {
            // Idle sounds stay blocked until the start voice finishes, so they do not overlap it.
            idleSoundsAvailble = false;

            _soundManager.PlayVoice(_startBrushwoodVoice.GetRandomItem(), "Voice", () =>
            {
                if (FirstSolution.Value)
                {
                    PlayTutorialSound();
                }

                idleSoundsAvailble = true;
            });
        }

        void ActivateCharacter()
        {
            characters.ForEach(character =>
            {
                if (character.Character == GameController.SelectedCharacter)
                {
                    if (!character.gameObject.activeSelf)
                    {
                        character.gameObject.SetActive(true);
                    }

                    currentCharacter = character;
                    character.StandTakeEat();
                }
                else if (character.gameObject.activeSelf)
                {
                    character.gameObject.SetActive(false);
                }
            });
        }

        public void SetCharacterHappy()
        {
            currentCharacter.StandHappyFace();
            // Cancelling the pending call restarts the one-second window. Example: happy at 0 s
            // and again at 0.6 s gives the normal face at 1.6 s, not at 1 s.
            CancelInvoke("SetCharacterNormal");
            Invoke("SetCharacterNormal", 1f);
        }

        public void SetCharacterNormal()
        {
            currentCharacter.StandIdleFace();
        }

        public void OnGetBrushwood(BrushwoodController brushwood)
        {
            spawnedBrushes.Remove(brushwood);

            // The State check stops EndGame from running when the game is not Started.
            if (State == BaseGameState.Started && spawnedBrushes.Count == 0)
            {
                EndGame();
            }
        }

        protected override void PlayTutorialSound()
        {
            if (State == BaseGameState.Started)
            {
                _soundManager.PlayVoice("v_d_tutor_brushwood", string.Empty);
            }
        }

        protected override void StartGame()
        {
            // The win popup returns to the picnic level rather than its default target.
            PopupWin.LevelToReturn = LevelId.Picnic;
            base.StartGame();
        }

        protected override void EndGame()
        {
            // The completion flag is set before the base EndGame runs.
            GameController.BrushwoodGameComplete = true;
            base.EndGame();
        }
    }
}
