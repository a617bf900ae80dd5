using UnityEngine;

/// <summary>
/// The property of a UI element that an animation changes.
/// </summary>
public enum UIAnimationProperty
{
    Position,
    Scale,
    EulerAngles,
    Alpha,
    Color,
    COORDS
}

public enum UIPrecision
{
    Percentage,
    Pixel
}

/// <summary>
/// For Vertical the slider value runs from 1 down to 0.
/// </summary>
public enum UISliderLayout
{
    Horizontal,		//x from 0 to 1
    Vertical			//reversed with changed start and end (end to start). x will be from 1 to 0
}

public enum UITextAlignMode
{
    Left,
    Center,
    Right
}

public enum UITextLineWrapMode
{
    None,
    AlwaysHyphenate,
    MinimumLength,
    NoWrap,
    ClipByChar
}

public enum UITextVerticalAlignMode {
	Top,
	Middle,
	Bottom
}

public enum UIxAnchor
{
    Left,
    Right,
    Center
}

public enum UIyAnchor
{
    Top,
    Bottom,
    Center
}
