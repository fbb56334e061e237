/*
 * A button that reports its serialized _state flag to analytics as a push rating when pressed.
 */
using Analytics;
using UnityEngine;

public class PopupReportPush : AbstractButton
{
  [Zenject.Inject] private AnalyticsBaseEventsSender _baseEventsSender;
  
  [SerializeField] private bool _state;
  
  protected override void ButtonAction()
  {
    _baseEventsSender.ReportRatePush(_state);
  }
}
