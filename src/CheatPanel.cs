/*
 * Draws a debug-only IMGUI overlay with two parts: a side menu that slides in from the left, and
 * four upper panels (settings, log console, level picker, popup picker) that slide down from
 * above. OnEnable does setup only in debug builds, and it restores saved toggles from PlayerPrefs;
 * in other builds OnGUI returns at once. Which panel is open is held in bool flags, and panel
 * positions are held in _cheatPanelOrigin and _upperPanelOrigin, which DOTween animates and OnGUI
 * redraws from on every pass. FixedUpdate turns tk2d input off while an upper panel is open, and
 * the debug service's log events fill a list that the console and the top ticker show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Localization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Rendering;
using Zenject;
using Screen = UnityEngine.Screen;

public class CheatPanel : MonoBehaviour
{
    [Inject] private readonly IDebugService _debug;
    [Inject] private readonly ILocalizationController _localizationController;
    [Inject] private readonly ISystemDialogService _systemDialogService;
    [Inject] private readonly LevelChanger _levelChanger;
    [Inject] private readonly PopupManager _popupManager;
    [Inject] private readonly AppTimeCounterService _timeService;

    private bool _isCheat;
    private bool _editorIAP;
    private bool _consoleActive;
    private bool _scenePanelActive;
    private bool _cheatPanelActive;
    private bool _popupPanelActive;
    private bool _settingsPanelActive;
    private bool _isPortrait;
    private bool _inputBlocked;

    private const int MAX_ANCHOR_COUNT = 4;

    /// <summary>
    /// X position of the side menu, which is _scrH / 4 wide: -_scrH / 4 is fully hidden and 0 is
    /// fully shown. With a height of 1080 it starts at -270.
    /// </summary>
    private int _cheatPanelOrigin = -Screen.height / 4;
    /// <summary>
    /// Y position shared by all upper panels: -_scrH / 2 is hidden above the screen and 0 is fully
    /// lowered.
    /// </summary>
    private int _upperPanelOrigin = -Screen.height / 2;
    /// <summary>
    /// Screen size is captured once, when the component is constructed, so later resolution changes
    /// don't update these fields.
    /// </summary>
    private int _scrH = Screen.height;
    private int _scrW = Screen.width;
    /// <summary>
    /// Number of times the scene and popup panels draw their background box; each pass draws the
    /// same box on top of the last.
    /// </summary>
    private int _transparentLevel = 1;
    /// <summary>
    /// Frame time smoothed by Update, used only to derive _fps.
    /// </summary>
    private float deltaTime = 0.0f;

    private int _uiIntent;
    /// <summary>
    /// Kept in 0 to MAX_ANCHOR_COUNT - 1 by TurnAnchor and saved under Cheat.PanelAnchor.
    /// </summary>
    private int _currentAnchor;

    /// <summary>
    /// Enum member names in declaration order; the level and popup buttons parse these strings back
    /// into LevelId and PopupId.
    /// </summary>
    private List<string> _levels;
    private List<string> _popups;

    /// <summary>
    /// Index 0 is the corner texture and index 1 is the side notch texture, in the order
    /// SetScreenParams loads them.
    /// </summary>
    private readonly List<Texture> _iphTextures = new List<Texture>();
    public int BtnHeigth;
    public int FontSize;
    private bool _isIphoneX;
    private int _angleSize;
    private int _earSizeY;
    private bool _isDrawBanner = true;
    int _fps;
    private bool _scenePanelDrawn;
    private readonly List<string> _logList = new List<string>();

    public Rect CustomButtonPos
    {
        // Uses the same x offset, width and height as the menu buttons in FillCheatPanel, one row
        // below the fourth, so it slides with the side menu. With BtnHeigth 127 and height 1080,
        // its top is 180 + 63 + 508 = 751.
        get => new Rect(_cheatPanelOrigin + BtnHeigth / 8, _scrH / 6 + (BtnHeigth / 2) + (BtnHeigth * 4), (_scrH / 4) - BtnHeigth / 4, BtnHeigth - BtnHeigth / 8);
    }

    /// <summary>
    /// Keeps at most about 20 lines: each new entry and each read drop the oldest beyond 20. Throws
    /// on an empty list, though the init lines always leave it non-empty.
    /// </summary>
    public string Log
    {
        get
        {
            if (_logList.Count > 20)
                _logList.RemoveAt(0);

            var log = string.Empty;
            // The last entry is appended outside the loop so the text has no trailing newline.
            // FillConsole reads this property twice per pass, so the trim above can run more than
            // once per frame.
            for (var i = 0; i < _logList.Count - 1; i++)
            {
                log = log + _logList[i] + "\n";
            }

            log += _logList[_logList.Count - 1];
            return log;
        }
    }

    /// <summary>
    /// Blocks tk2d input while any full panel is open so taps don't fall through to the game; the
    /// flag is written only when it changes, and given back only when this panel blocked it, so the
    /// game's own blocking stays.
    /// </summary>
    private void FixedUpdate()
    {
        if (_consoleActive || _scenePanelActive || _popupPanelActive || _settingsPanelActive)
        {
            if (tk2dUIManager.Instance.InputEnabled)
            {
                tk2dUIManager.Instance.InputEnabled = false;
                _inputBlocked = true;
            }
        }
        else
        {
            if (_inputBlocked)
            {
                tk2dUIManager.Instance.InputEnabled = true;
                _inputBlocked = false;
            }
        }
    }

    private void OnEnable()
    {
        // In non-debug builds nothing is initialised and the log handler is never attached.
        _isCheat = Debug.isDebugBuild;
        if (_isCheat)
        {
            InitLogConsole();
            InitGameEnums();

            SetScreenParams();
            // LoadDefaultConfig sets this key, so the defaults apply only once; the "Kill
            // PlayerPrefs" button deletes it, so the next enable loads the defaults again.
            if (PlayerPrefs.GetInt("Cheat.IsNotFirstLauch") == 1)
            {
                LoadCheatConfig();
            }
            else
            {
                LoadDefaultConfig();
            }
        }
    }

    private void InitGameEnums()
    {
        _levels = Enum.GetNames(typeof(LevelId)).ToList();
        _popups = Enum.GetNames(typeof(PopupId)).ToList();
    }

    private void InitLogConsole()
    {
        _logList.Add("TORRAVO Corporation");
        var line = _localizationController.GetText("Common.AppName") + " " + string.Format("v {0}({1})", Application.version, BuildVersionHolder.GetVersion());
        // The two startup entries keep the list non-empty, which OnGUI relies on when it reads the
        // last entry for the ticker.
        _logList.Add(PaintTxt(line, Color.black));
        _debug.OnLog += LogMessage;
    }

    private string PaintTxt(string value, Color color)
    {
        // Wraps the text in a rich-text colour tag; for example, Color.black gives
        // "<color=#000000>text</color>".
        return $"<color=#{ColorUtility.ToHtmlStringRGB(color)}>{value}</color>";
    }

    private void SetScreenParams()
    {
        // With a height of 1080: BtnHeigth = 1404 / 11 = 127, FontSize is 27 in portrait and 42 in
        // landscape.
        BtnHeigth = (int)(_scrH * 1.3f / 11f);
        _isPortrait = Screen.width < Screen.height;
        if (_isPortrait)
            FontSize = (int)(_scrH * 0.025f);
        else
            FontSize = (int)(_scrH * 0.039f);

        _iphTextures.Add(Resources.Load<Texture2D>("iph1"));
        _iphTextures.Add(Resources.Load<Texture2D>("iph5"));
        // For a height of 1080 this gives corners of 118 px and a notch 626 px tall.
        _angleSize = _scrH * 11 / 100;
        _earSizeY = _scrH * 58 / 100;
    }

    private void LoadCheatConfig()
    {
        _isDrawBanner = PlayerPrefs.GetInt("Cheat.IsDrawBanner") == 1;
        _isIphoneX = PlayerPrefs.GetInt("Cheat.IsiPhoneX") == 1;
        _editorIAP = PlayerPrefs.GetInt("Cheat.IsInjectEditorStore") == 1;
        // A missing key reads as 0.
        _currentAnchor = PlayerPrefs.GetInt("Cheat.PanelAnchor");
    }

    private void LoadDefaultConfig()
    {
        PlayerPrefs.SetInt("Cheat.IsNotFirstLauch", 1);
        // Only portrait orientations move the anchor to 1; in landscape it stays 0. _editorIAP
        // keeps its default of false.
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            _currentAnchor = 1;
            PlayerPrefs.SetInt("Cheat.PanelAnchor", _currentAnchor);
        }
        _isDrawBanner = false;
        _isIphoneX = false;
    }

    private void OnDisable()
    {
        _debug.OnLog -= LogMessage;
    }

    private void LogMessage(string value)
    {
        if (_isCheat)
            GenerateLog(value);
    }

    private void GenerateLog(string value)
    {
        // Entries carrying either marker are kept out of the panel log.
        if (value.Contains("DEBUG_INAPP") || value.Contains("DEBUG_ADS"))
        {
            return;
        }

        _logList.Add(value);
        if (_logList.Count > 20)
            _logList.RemoveAt(0);
    }

    void Update()
    {
        // Exponential moving average with weight 0.1. At a steady 1/60 s per frame it settles near
        // 0.01667, giving ceil(59.99) = 60 fps. Because it starts at 0, the first frames read
        // about ten times too high.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        _fps = (int)Mathf.Ceil(1.0f / deltaTime);
    }

    private void RefreshResolution()
    {
        // A duration of 0 toggles the side menu right away.
        SwitchCheatPanel(0);
    }

    Rect BoxCoord(int x, int y, int width, int height)
    {
        // Converts percentages of the screen into pixels; for example, x = 50 on a width of 1920
        // gives 960.
        return new Rect((Screen.width / 100f) * x, (Screen.height / 100f) * y, (Screen.width / 100f) * width, (Screen.height / 100f) * height);
    }

    void OnGUI()
    {
        if (!_isCheat)
            return;

        // GUI.skin styles are shared objects, so these settings apply to all later draws that use
        // the skin. FillCheatPanel and FillConsole fetch the same Box style and resize it again.
        GUIStyle box = GUI.skin.GetStyle("Box");
        box.fontSize = 10;
        box.alignment = TextAnchor.LowerLeft;

        GUIStyle btn = GUI.skin.GetStyle("Button");
        btn.fontSize = FontSize;

        GUIStyle pingStyle = GUI.skin.GetStyle("label");
        pingStyle.fontSize = (int)(FontSize * 0.85f);
        pingStyle.alignment = TextAnchor.MiddleLeft;

        // FillCheatPanel returns early while any upper panel is open, so the side menu and the
        // upper panels are never drawn together.
        FillCheatPanel(box, pingStyle, btn);

        if (_scenePanelActive)
        {
            FillScenePanel(box, btn);
        }

        if (_popupPanelActive)
        {
            FillPopupPanel(box, btn);
        }

        if (_settingsPanelActive)
        {
            FillSettingsPanel(box, btn);
        }

        if (_consoleActive)
            FillConsole(box, btn);
        else
            GUI.Box(new Rect(0, 0 - (5), _scrW, _scrH / 24), _logList[_logList.Count - 1], pingStyle);

        // The fps label turns white over an open panel and black otherwise.
        GUI.Box(new Rect(_scrW - _scrW / 20, 0, _scrW / 8, _scrH / 24), string.Format("<color=#{0}>{1} fps</color>", ColorUtility.ToHtmlStringRGB(IsAnyPanelActive() ? Color.white : Color.black), _fps), pingStyle);

        if (_isIphoneX)
            FillIphoneX(box);
        if (_isDrawBanner)
            FillBanner(box);
    }

    private bool IsAnyPanelActive()
    {
        return _consoleActive || _scenePanelActive || _popupPanelActive || _settingsPanelActive;
    }

    private void FillIphoneX(GUIStyle boxStyle)
    {
        // Negative widths and heights mirror the texture, so one corner image serves all four
        // corners.
        GUI.DrawTexture(new Rect(0, 0, _angleSize, _angleSize), _iphTextures[0]);
        GUI.DrawTexture(new Rect(_scrW, 0, -_angleSize, _angleSize), _iphTextures[0]);
        GUI.DrawTexture(new Rect(0, _scrH, _angleSize, -_angleSize), _iphTextures[0]);
        GUI.DrawTexture(new Rect(_scrW, _scrH, -_angleSize, -_angleSize), _iphTextures[0]);
        GUI.DrawTexture(new Rect(0, (_scrH - _earSizeY) / 2, _angleSize, _earSizeY), _iphTextures[1]);
        for (var i = 0; i <= 4; i++)
        {
            // _scrH / 100 is integer division, so for a height of 1080 the bar's top is 1080 - 10
            // × 3.3777 ≈ 1046.2. All five passes draw the same rectangle.
            GUI.Box(new Rect(_scrW / 2 - _scrW / 8, _scrH - (_scrH / 100 * 3.3777f), _scrW / 4, (_scrH / 100f) * 1.1f), String.Empty, boxStyle);
        }
    }

    private void FillBanner(GUIStyle boxStyle)
    {
        // Centred box half the screen wide whose top sits 17.4% above the bottom. Its height uses
        // integer _scrH / 100, so for a height of 1080 it is 174, or 135 with iPhoneX on.
        GUI.Box(new Rect(_scrW / 4, _scrH - ((_scrH / 100f) * 17.4f), _scrW / 2, _scrH / 100 * (_isIphoneX ? 13.5f : 17.4f)), String.Empty, boxStyle);
    }

    private void FillConsole(GUIStyle boxStyle, GUIStyle btnStyle)
    {
        GUIStyle box = GUI.skin.GetStyle("Box");

        boxStyle.fontSize = (int)(FontSize * 0.8f);
        boxStyle.alignment = TextAnchor.LowerLeft;
        // The height shrinks while the panel slides, because it adds the negative
        // _upperPanelOrigin to _scrH / 2.
        GUI.Box(new Rect(0, _upperPanelOrigin, Screen.width, _upperPanelOrigin + Screen.height / 2), Log, box);
        Log.LogEditor(Color.gray);
        _logList.Count.ToString().LogEditor(Color.blue);
        if (GUI.Button(new Rect(_scrW / 2 - BtnHeigth, _upperPanelOrigin, BtnHeigth * 2, BtnHeigth), "Close", btnStyle))
        {
            // While the console is drawn, _consoleActive is true, so this passes false: the panel
            // slides up and SetOffPanels clears the flags when the tween ends.
            SwitchUpperPanel(0.5f, !_consoleActive);
        }
    }

    private void FillCheatPanel(GUIStyle boxStyle, GUIStyle logStyle, GUIStyle btnStyle)
    {
        if (_scenePanelActive || _popupPanelActive || _consoleActive || _settingsPanelActive)
        {
            return;
        }

        var xOrigin = _cheatPanelOrigin;
        var yOrigin = _scrH / 6;

        var box = GUI.skin.GetStyle("Box");
        box.fontSize = FontSize;
        GUI.Box(new Rect(xOrigin, yOrigin, _scrH / 4, _scrH * 2 / 3), String.Empty, boxStyle);

        GUI.Box(new Rect(xOrigin + _scrH / 24, yOrigin, _scrH / 4, BtnHeigth / 2), "Cheat panel", logStyle);

        // Tab on the side menu's right edge, centred vertically (top at H/2 - H/10, height H/5),
        // that slides the menu in or out.
        if (GUI.Button(new Rect(xOrigin + _scrH / 4, _scrH / 2 - _scrH / 10, yOrigin / 2, _scrH / 5), _cheatPanelActive ? "<" : ">", btnStyle))
        {
            SwitchCheatPanel(0.5f);
        }

        if (GUI.Button(new Rect(xOrigin + BtnHeigth / 8, yOrigin + BtnHeigth / 2, _scrH / 4 - BtnHeigth / 4, BtnHeigth - BtnHeigth / 8), "Settings", btnStyle))
        {
            // Each menu button tucks the side menu away and opens its panel. Because this method
            // returns early while any panel flag is set, the flag checked below is false here, so
            // the button opens: SwitchUpperPanel(…, true) drops the panel in from -_scrH / 2.
            SwitchCheatPanel(0.2f);
            if (!_settingsPanelActive)
                SetOffPanels();
            SwitchUpperPanel(0.5f, !_settingsPanelActive);
            if (!_settingsPanelActive)
            {
                _settingsPanelActive = true;
            }
        }

        if (GUI.Button(new Rect(xOrigin + BtnHeigth / 8, yOrigin + BtnHeigth / 2 + BtnHeigth, _scrH / 4 - BtnHeigth / 4, BtnHeigth - BtnHeigth / 8),  "Console", btnStyle))
        {
            SwitchCheatPanel(0.2f);
            if (!_consoleActive)
                SetOffPanels();
            SwitchUpperPanel(0.5f, !_consoleActive);
            if (!_consoleActive)
            {
                _consoleActive = true;
            }
        }

        if (GUI.Button(new Rect(xOrigin + BtnHeigth / 8, yOrigin + BtnHeigth / 2 + BtnHeigth * 2, _scrH / 4 - BtnHeigth / 4, BtnHeigth - BtnHeigth / 8), "Change\nlevel", btnStyle))
        {
            SwitchCheatPanel(0.2f);
            if (!_scenePanelActive)
                SetOffPanels();
            SwitchUpperPanel(0.5f, !_scenePanelActive);
            if (!_scenePanelActive)
            {
                _scenePanelActive = true;
            }
        }

        if (GUI.Button(new Rect(xOrigin + BtnHeigth / 8, yOrigin + BtnHeigth / 2 + BtnHeigth * 3, _scrH / 4 - BtnHeigth / 4, BtnHeigth - BtnHeigth / 8), "Open\npopup", btnStyle))
        {
            SwitchCheatPanel(0.2f);
            if (!_popupPanelActive)
                SetOffPanels();
            
            SwitchUpperPanel(0.5f, !_popupPanelActive);
            if (!_popupPanelActive)
            {
                _popupPanelActive = true;
            }
        }
    }

    private void FillScenePanel(GUIStyle boxStyle, GUIStyle btnStyle)
    {
        Debug.Log("_levels = "  + _levels.Count);
        var currentLine = -1; 
        var x = 0;
        // The grid has Count / columns + 1 rows. For example, 10 levels with 4 columns give 3 rows
        // of 750 / 3 = 250 px when the height is 1080. CLOSE takes the last column of the final
        // row; that row holds Count % columns levels, which is fewer than columns, so CLOSE never
        // covers a level button.
        var columns = _isPortrait ? 2 : 4;

        var panelHeight = _scrH / 100 * 75;
        var slotHeight = panelHeight / ((_levels.Count / columns) + 1);

        for (int i = 1; i <= _transparentLevel; i++)
        {
            GUI.Box(new Rect(0, _upperPanelOrigin, _scrW, panelHeight), " ", boxStyle);    
        }
        for (var i = 0; i < _levels.Count; i++)
        {
            if (i % columns == 0)
            {
                currentLine++;
                x = 0;
            }

            if (GUI.Button(new Rect((x * Screen.width / columns), _upperPanelOrigin + currentLine * (panelHeight / ((_levels.Count / columns) + 1)), Screen.width / columns, panelHeight / ((_levels.Count / columns) + 1)), _levels[i], btnStyle))
            {
                _debug.Log("Load " + _levels[i], Color.black);
                _levelChanger.StartLoadLevel((LevelId)Enum.Parse(typeof(LevelId), _levels[i]), true);

                // The panel stays up briefly after the load begins; LoadLevel then slides it away.
                StartCoroutine(LoadLevel());
            }

            ++x;
        }

        var closeRect = new Rect(Screen.width - Screen.width / columns, _upperPanelOrigin + (_levels.Count / columns) * slotHeight, Screen.width / columns, panelHeight / ((_levels.Count / columns) + 1));
        GUI.Box(closeRect, " ", boxStyle);
        if (GUI.Button(closeRect, "CLOSE", btnStyle))
        {
            // While this panel is drawn its flag is true, so CLOSE slides it up, and the tween's
            // completion clears all flags.
            if (!_scenePanelActive)
                SetOffPanels();
            SwitchUpperPanel(0.1f, !_scenePanelActive);
        }

        _scenePanelDrawn = true;
    }

    private void FillSettingsPanel(GUIStyle boxStyle, GUIStyle btnStyle)
    {
        GUI.Box(new Rect(0, _upperPanelOrigin, _scrW, _scrH / 2), " ", boxStyle);
        if (GUI.Button(new Rect(_scrW / 5, _upperPanelOrigin + 0 * _scrH / 8, _scrW / 5, _scrH / 8), "Kill\nPlayerPrefs", btnStyle))
        {
            // This also deletes the Cheat.* keys, so saved toggles and the first-launch marker are
            // lost.
            PlayerPrefs.DeleteAll();
        }
        if (GUI.Button(new Rect(_scrW / 5, _upperPanelOrigin + 1 * _scrH / 8, _scrW / 5, _scrH / 8), _editorIAP ? "Inject\nreal store" : "Inject\ncheat store", btnStyle))
        {
            OnIapButtonClick();
        }

        if (GUI.Button(new Rect(_scrW / 5, _upperPanelOrigin + 2 * _scrH / 8, _scrW / 5, _scrH / 8), _isDrawBanner ? "HideBanner" : "ShowBanner", btnStyle))
        {
            _isDrawBanner = !_isDrawBanner;
            // Each toggle is saved right away so that LoadCheatConfig restores it on the next
            // enable.
            PlayerPrefs.SetInt("Cheat.IsDrawBanner", _isDrawBanner ? 1 : 0);
        }
        
        if (GUI.Button(new Rect(_scrW / 5, _upperPanelOrigin + 3 * _scrH / 8, _scrW / 5, _scrH / 8), _isIphoneX ? "iPhoneX = ON" : "iPhoneX = OFF", btnStyle))
        {
            _isIphoneX = !_isIphoneX;
            PlayerPrefs.SetInt("Cheat.IsiPhoneX", _isIphoneX ? 1 : 0);
        }
        
        if (GUI.Button(new Rect(_scrW / 2 - BtnHeigth, _upperPanelOrigin, BtnHeigth * 2, BtnHeigth), "Close", btnStyle))
        {
            if (!_settingsPanelActive)
                SetOffPanels();
            SwitchUpperPanel(0.5f, !_settingsPanelActive);
            if (!_settingsPanelActive)
            {
                _settingsPanelActive = true;
            }
        }
    }

    private void TurnAnchor()
    {
        _currentAnchor++;
        // Cycles 0, 1, 2, 3 and then back to 0.
        if (_currentAnchor > MAX_ANCHOR_COUNT - 1)
            _currentAnchor = 0;
        PlayerPrefs.SetInt("Cheat.PanelAnchor", _currentAnchor);
    }

    private IEnumerator LoadLevel()
    {
        // Waits 0.1 s, the end of a frame and a fixed step before closing. If the panel was
        // already closed by then, this passes true, which only resets the origin and tweens it
        // down with no panel flag set.
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();

        if (!_scenePanelActive)
            SetOffPanels();
        SwitchUpperPanel(1f, !_scenePanelActive);
    }

    private void FillPopupPanel(GUIStyle boxStyle,GUIStyle btnStyle)
    {
        for (int i = 1; i <= _transparentLevel; i++)
        {
            GUI.Box(new Rect(0, _upperPanelOrigin, _scrW, _scrH / 2), " ", boxStyle);
        }
        // Lays the grid out by column: every 4 popups start a new column W/5 wide, and x counts
        // rows H/8 tall, so four rows fill the H/2 panel. For example, index 5 lands in column 1,
        // row 1.
        int currentLine = 0;
        int x = 0;

        for (var i = 0; i < _popups.Count; i++)
        {
            if (i % 4 == 0)
            {
                currentLine ++;
                x = 0;
            }

            if (GUI.Button(new Rect((currentLine - 1) * Screen.width / 5, _upperPanelOrigin + x * Screen.height / 8, Screen.width / 5, Screen.height / 8), _popups[i], btnStyle))
            {
                _popupManager.ShowPopup((PopupId)Enum.Parse(typeof(PopupId), _popups[i]));
            
                // Once a popup is shown, the panel slides up in 0.1 s.
                if (!_popupPanelActive)
                    SetOffPanels();
                SwitchUpperPanel(0.1f, !_popupPanelActive);
            }
            x++;
        }
    }
    
    private void OnIapButtonClick()
    {
    }

    private void SwitchCheatPanel(float duration)
    {
        // Tweens toward 0 or -_scrH / 4 based on the current flag, which flips only when the tween
        // completes, so the arrow keeps its old direction while the menu is moving.
        DOTween.To(() => _cheatPanelOrigin, (v) => _cheatPanelOrigin = v, _cheatPanelActive ? -_scrH / 4 : 0, duration).OnComplete(() => _cheatPanelActive = !_cheatPanelActive);
    }

    private void SwitchUpperPanel(float duration, bool state)
    {
        // Opening snaps to fully hidden before tweening down, so the panel always slides in from
        // the top. Closing tweens from where it is and clears the flags only at the end, so the
        // panel stays drawn while it slides out.
        _upperPanelOrigin =  state ? -_scrH / 2 : _upperPanelOrigin;
        if (state)
        {
            DOTween.To(() => _upperPanelOrigin, (v) => _upperPanelOrigin = v, 0, duration);
        }
        else
            DOTween.To(() => _upperPanelOrigin, (v) => _upperPanelOrigin = v, -_scrH / 2, duration).OnComplete(SetOffPanels);
    }

    private void SetOffPanels()
    {
        // Clearing every flag leaves no upper panel drawn; FixedUpdate then returns tk2d input if
        // this panel was the one that took it.
        _popupPanelActive = false;
        _scenePanelActive = false;
        _consoleActive = false;
        _settingsPanelActive = false;
    }
}
