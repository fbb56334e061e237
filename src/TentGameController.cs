/*
 * Runs the tent mini-game: a chain of NodeGraph quests with only the active one visible, where
 * quest index 2 is the pile-driving stage. It owns the progress bar and counter text that the
 * graphs and DrivePilesController update through SetProgress. It makes the cats dance on progress
 * and ends the game through EndGameTent. Voice lines block idle sounds until they finish, and they
 * are followed by the tutorial voice when FirstSolution is set.
 */
using System.Collections.Generic;
using System.Linq;
using Games;
using Games.Picnic;
using ParentalControl;
using Common.ContentService;
using TMPro;
using UnityEngine;
using Zenject;

public class TentGameController : BaseGameController<TentGameController>
{
    [Inject] private readonly SoundManager _soundManager;
    
    [SerializeField] private List<Animator> _cats;
    [SerializeField] private List<NodeGraph> _quests;
    [SerializeField] private int _activeQuest;
    [SerializeField] private DrivePilesController _driveController;
    [SerializeField] private bool _gotoEndQuest;
    
    [SerializeField] private tk2dUIProgressBar _progressBar;
    [SerializeField] private TextMeshPro _tmpProgress;
    
    private string _curTutorVoice;
    
    /// <summary>
    /// Level numbers are offset by 5. For example, with 2 won levels the event is "start_L_7".
    /// </summary>
    protected override string StartGameEventName => $"start_L_{5 + PicnicController.WinLevelsCount}";
    protected override string EndGameEventName => $"Time_to_finish_L_{5 + PicnicController.WinLevelsCount}";

    public void SetProgress(float pbValue, int tmpValue)
    {
        _tmpProgress.text = tmpValue.ToString();
        _progressBar.Value = pbValue;
    }
    
    protected override void Start()
    {
        // The first quest shows its node count minus one, while later quests get the full count in
        // NextQuestYield.
        SetProgress(0, _quests[_activeQuest].Nodes.Count - 1);

        // The prefs key is built from the level name and then Base64-encoded.
        FirstSolution = new SerializedPrefsBool(string.Format("Level.{0}.FirstSolution", LevelId.GameTent.ToString()).EncryptToBase64());
        
        _quests.ForEach(obj => obj.gameObject.SetActive(false));
        _quests.First().gameObject.SetActive(true);

        PopupWin.LevelToReturn = LevelId.Picnic;
        
        // FirstSolution, the quest visibility and the return level are all set before base.Start
        // runs.
        base.Start();
    }

    protected override void PlayStartSound()
    {
        _curTutorVoice = "v_d_tutor_tent_points";
        StartTentVoice("v_d_tent_start");
    }

    private void StartTentVoice(string startVoice)
    {
        // Idle sounds stay off until the voice's completion callback turns them back on.
        idleSoundsAvailble = false;
        _soundManager.PlayVoice(startVoice, "Voice", () =>
        {
            if (FirstSolution.Value)
            {
                PlayTutorialSound();
            }

            idleSoundsAvailble = true;
        });
    }

    public void NextGame()
    {
        Invoke(nameof(NextQuestYield), .4f);
    }

    private void NextQuestYield()
    {
        _soundManager.PlaySfx("gameRoad_objectiveGone");
        
        _quests[_activeQuest].gameObject.SetActive(false);
        _activeQuest++;
        _quests[_activeQuest].gameObject.SetActive(true);

        // Index 2 is the pile-driving stage. It starts 1 s after the switch, and its progress
        // comes from DrivePilesController instead of a node count.
        if (_activeQuest == 2)
        {
            Invoke(nameof(DrivePillsInitYield), 1f);
            StartTentVoice("v_d_tent_stagePole");
        }
        else
        {
            SetProgress(0, _quests[_activeQuest].Nodes.Count);
        }
    }

    private void DrivePillsInitYield()
    {
        _driveController.Init();
    }

    public void CatsDance()
    {
        _cats.ForEach(anim => anim.SetBool("joy", true));
    }

    public void EndGameTent()
    {
        PicnicController.WinLevel(LevelId.GameTent);
        GameController.SpawnTentGame = false;
        EndGame();
    }

    protected override void PlayTutorialSound()
    {
        // Tutorial voices play only while the game is in the Started state.
        if (State == BaseGameState.Started)
            _soundManager.PlayVoice(GetTutorVoice());
    }

    private string GetTutorVoice()
    {
        // In the pile-driving stage the voice names whichever cat still has strikes left.
        if (_activeQuest == 2)
        {
            _curTutorVoice = _driveController.GetStrikersTutorialSound();
        }
        else
        {
            _curTutorVoice = "v_d_tutor_tent_points";
        }

        return _curTutorVoice;
    }
}
