/*
 * A settings screen that, each time it is enabled, shows the authors block laid out for 16:9 on
 * 2:1 and 16:9 devices and the 4:3 block on any other aspect ratio.
 */
using UnityEngine;

public class PopupSettings : PopupScreenFullscreen
{
  [SerializeField] private Transform authors4x3;
  [SerializeField] private Transform authors16x9;

  private void OnEnable()
  {
    if (DeviceInfo.DeviceAspectRatio == DeviceAspectRatio.ratio_2x1 || DeviceInfo.DeviceAspectRatio == DeviceAspectRatio.ratio_16x9)
    {
      authors4x3.gameObject.SetActive(false);
      authors16x9.gameObject.SetActive(true);
    }
    else
    {
      authors4x3.gameObject.SetActive(true);
      authors16x9.gameObject.SetActive(false);
    }
  }
}
