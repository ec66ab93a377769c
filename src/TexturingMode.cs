/*
 * Three texture placement modes: absolute position, top aligned or bottom aligned.
 */
using UnityEngine;

public enum TexturingMode
{
    AbsolutePosition,
    TopAligned,
    BottomAligned
}
