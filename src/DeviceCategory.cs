/*
 * Three device categories, All, iPhoneX and None, numbered 0 to 2 in declaration order.
 */
using UnityEngine;

public enum DeviceCategory
{
    All,
    iPhoneX,
    None,
}
