using UnityEngine;

public static class DeviceInfo
{
    /// <summary>
    /// The listed aspect ratio nearest to the screen's long side over its short side, so
    /// 1920x1080 gives ratio_16x9 in either orientation; none while the screen has no size.
    /// </summary>
    public static DeviceAspectRatio DeviceAspectRatio
    {
        get
        {
            float longSide = Mathf.Max(Screen.width, Screen.height);
            float shortSide = Mathf.Min(Screen.width, Screen.height);
            if (shortSide <= 0f)
            {
                return DeviceAspectRatio.none;
            }

            float ratio = longSide / shortSide;
            var ratios = new[]
            {
                (DeviceAspectRatio.ratio_4x3, 4f / 3f),
                (DeviceAspectRatio.ratio_3x2, 3f / 2f),
                (DeviceAspectRatio.ratio_16x10, 16f / 10f),
                (DeviceAspectRatio.ratio_16x9, 16f / 9f),
                (DeviceAspectRatio.ratio_2x1, 2f),
                (DeviceAspectRatio.ratio_217x100, 2.17f)
            };
            DeviceAspectRatio nearest = DeviceAspectRatio.none;
            float nearestDifference = float.MaxValue;
            foreach (var (aspectRatio, value) in ratios)
            {
                float difference = Mathf.Abs(ratio - value);
                if (difference < nearestDifference)
                {
                    nearest = aspectRatio;
                    nearestDifference = difference;
                }
            }
            return nearest;
        }
    }
}
