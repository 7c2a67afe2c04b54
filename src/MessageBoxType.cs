/*
 * Button layout flags, where MB_ALL_BTN (3) equals MB_ONE_BTN (1) OR'ed with MB_TWO_BTN (2).
 */
using UnityEngine;

public enum MessageBoxType
{
    MB_ONE_BTN = 0x01,
    MB_TWO_BTN = 0x02,
    MB_ALL_BTN = 0x03,
}
