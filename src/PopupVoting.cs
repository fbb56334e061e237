/*
 * A rating popup with stars and a feedback box. A rating of 1 to 3 hides the title and stars and
 * reveals a text input with a send button. A rating of 4 or 5 checks the connection and then hands
 * off to RateController. Sending feedback opens a mail template with the typed text. Once either
 * path succeeds, userVotingSuccess lets the popup hide directly; before that, hiding first asks
 * for confirmation through a system dialog.
 */
using Analytics;
using Common.ContentService;
using DG.Tweening;
using Localization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class PopupVoting : PopupScreenWindow
{
  [Inject] private readonly IContentService _contentService;
  [Inject] private readonly ILocalizationController _localizationController;
  [Inject] private readonly SoundManager _soundManager;
  [Inject] private readonly PopupManager _popupManager;
  [Inject] private readonly ISystemDialogService _systemDialogService;
  [Inject] private readonly AnalyticsBaseEventsSender _baseEventsSender;
  [Inject] private readonly IInternetConnection _internetConnection;
  [Inject] private readonly FeedbackController _feedbackController;
  [Inject] private readonly RateController _rateController;
  [Inject] private readonly LocalFeedbackRequestChecker _localFeedbackRequestChecker;

  [SerializeField] private Transform title;
  [SerializeField] private Transform sendButton;
  [SerializeField] private Transform sendButtonDisabled;
  [SerializeField] private TextMeshProInput input;
  [SerializeField] private List<GameObject> filledStars;
  [SerializeField] private List<tk2dUIItem> stars;

  /// <summary>
  /// A 1-based rating taken from the pressed star's position.
  /// </summary>
  private int starsCount;

  private bool userVotingSuccess;

  protected override void OnShow(System.Action callback)
  {
    base.OnShow(callback);
    _soundManager.PlayVoice("v_d_popupRate");
    _baseEventsSender.ReportRatePopupShowed();
    _localFeedbackRequestChecker.SetShowed();
  }

  private void CloseButtonPressed()
  {
  }

  protected override void OnHide(System.Action callback)
  {
    // After a completed vote or feedback, the popup hides at once.
    if (userVotingSuccess)
    {
      base.OnHide(callback);
      _soundManager.StopSound(SoundKeyType.key, "v_d_popupRate", 0.2f);
      return;
    }
    
    // The hide goes ahead only from the Yes button; No or dismissing the dialog turns popup camera
    // input back on and leaves the popup open.
    MobileSystemDialog systemDialog =
      new MobileSystemDialog(
        _localizationController.GetText("Common.Allert.Attention"),
        _localizationController.GetText("Popup.Rate.CloseWarning"),
        new List<MobileSystemDialogButton>()
        {
          new MobileSystemDialogButton(
            _localizationController.GetText("Popup.Rate.CloseWarning.YesButton"),
        delegate{ base.OnHide(callback); }),
          new MobileSystemDialogButton(_localizationController.GetText("Popup.Rate.CloseWarning.NoButton"),
            delegate { _popupManager.PopupCamera.InputEnabled = true; })
        }, 
        delegate{_popupManager.PopupCamera.InputEnabled = true; }
      );
    _systemDialogService.Show(systemDialog);
  }

  private void OnVotingTextChanged(string text)
  {
    // Only one of the two send buttons is visible: the disabled one while the text is empty, the
    // active one otherwise. Each is switched only when its state changes.
    if (sendButtonDisabled.gameObject.activeSelf == !string.IsNullOrEmpty(input.Text))
    {
      sendButtonDisabled.gameObject.SetActive(string.IsNullOrEmpty(input.Text));
    }

    if (sendButton.gameObject.activeSelf != !string.IsNullOrEmpty(input.Text))
    {
      sendButton.gameObject.SetActive(!string.IsNullOrEmpty(input.Text));
    }
  }

  private void SendButtonPressed()
  {
    // There is no failure callback, so when offline nothing happens here beyond the lost-internet
    // message.
    _internetConnection.CheckConnection(OpenMail, null, LostInternetMessage.transition);
  }

  private void OpenMail()
  {
    userVotingSuccess = true;
    // Marks voting as no longer available in RateController.
    _rateController.IsVotingAvailibale.Value = false;
    
    MailTransition();
    // Closes the popup 0.1 s after the mail template is opened.
    Invoke(nameof(RealHide), 0.1f);
  }

  private void MailTransition()
  {
    _feedbackController.OpenMailTemplate("support@studio.example", _feedbackController.GetRateFeedbackSubject(),
      _feedbackController.GetFeedbackBody(input.Text));
  }

  private void StarPressed(tk2dUIItem item)
  {
    // E.g. the third star (index 2) gives a rating of 3.
    starsCount = stars.IndexOf(item) + 1;
    // Only the filled star at starsCount - 1 is active; a rating of 3 activates filledStars[2]
    // alone.
    for (int i = 0; i < filledStars.Count; i++)
    {
      if(filledStars[i].activeSelf != (i ==  starsCount - 1))
        filledStars[i].SetActive(i == starsCount - 1);
    }

    _baseEventsSender.ReportRatePopupRated(starsCount);
    
    if (starsCount <= 3)
    {
      // Everything shrinks over 0.5 s; only the last star's completion reveals the disabled send
      // button and the input, scaling them up from zero.
      title.DOScale(Vector3.zero, 0.5f);
      stars.ForEach(star =>
      {
        if (stars.Last() == star)
        {
          star.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
          {
            sendButtonDisabled.gameObject.SetActive(true);
            sendButtonDisabled.DOScale(Vector3.one, 0.5f);
            input.transform.DOScale(Vector3.one, 0.5f);
          });
        }
        else
        {
          star.transform.DOScale(Vector3.zero, 0.5f);
        }
      });
    }
    else
    {
      // VotingTransition runs 0.2 s after the connection check succeeds.
      _internetConnection.CheckConnection(delegate { Invoke(nameof(VotingTransition), 0.2f); } , null, LostInternetMessage.transition);
    }
  }

  private void VotingTransition()
  {
    userVotingSuccess = true;
    _rateController.RateNow();
    // Premium builds leave the popup open after RateNow.
    if (_contentService.BuildType != BuildType.Premium)
    {
      Invoke(nameof(RealHide), 0.1f);
    }
  }

  private void RealHide()
  {
    _popupManager.ClosePopup();
  }

  private void OnEnable()
  {
    // Resets the layout on every enable: input and disabled send button start at scale zero, and
    // all filled stars and the send button are hidden.
    input.transform.localScale = Vector3.zero;
    sendButtonDisabled.localScale = Vector3.zero;
    filledStars.ForEach(star => { star.SetActive(false); });
    sendButton.gameObject.SetActive(false);

    input.OnTextChanged += OnVotingTextChanged;

    stars.ForEach(star => star.OnClickUIItem += StarPressed);
  }

  private void OnDisable()
  {
    input.OnTextChanged -= OnVotingTextChanged;
    
    stars.ForEach(star => star.OnClickUIItem -= StarPressed);
  }
}
