/*
 * Device classes and screen aspect ratios, each with none as the unset value.
 */
using UnityEngine;
using Common;

public enum DeviceType
{
    none,
    phone,
    tablet
}

public enum DeviceAspectRatio
{
    none,
    ratio_4x3,
    ratio_3x2,
    ratio_16x10,
    ratio_16x9,
    ratio_2x1,
    ratio_217x100
}
