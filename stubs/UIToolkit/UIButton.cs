// Stand-in for the sprite UI toolkit's buttons: UIButton, UIZoomButton and UIStateButton.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Buttons that show their highlighted UV frame while pressed and their normal one otherwise,
/// calling onTouchDown on press and onTouchUpInside when released inside the touch frame. Each
/// constructor registers the button with the given manager. The zoom button scales toward
/// animationTargetScale over 0.1 s in a coroutine; a newer zoom's id stops an older one. The state
/// button moves to the next frame on each release inside, wrapping to the first, and reports
/// onStateChange before the base release handling.
/// </summary>
public class UIButton : UITouchableSprite
{
    public Action<UIButton> onTouchUpInside;
    public Action<UIButton> onTouchDown;
    public UIUVRect highlightedUVframe;
    public Vector3 animationTargetScale = new Vector3(1.2f, 1.2f, 1.2f);
    protected UIUVRect _normalUVframe;

    public UIButton(UIToolkit manager, Rect frame, int depth, UIUVRect uvFrame, UIUVRect highlightedUVframe) : base(frame, depth, uvFrame) {
        _normalUVframe = uvFrame;
        this.highlightedUVframe = highlightedUVframe;
        manager.addSprite(this);
    }

    // A new frame replaces the normal one, and the highlighted one too when both were the same.
    public override UIUVRect uvFrame {
        get { return base.uvFrame; }
        set {
            if (highlightedUVframe.Equals(_normalUVframe)) {
                highlightedUVframe = value;
            }
            _normalUVframe = value;
            showFrame();
        }
    }

    public override bool highlighted {
        get { return _highlighted; }
        set {
            _highlighted = value;
            showFrame();
        }
    }

    protected void showFrame() {
        base.uvFrame = _highlighted ? highlightedUVframe : _normalUVframe;
    }

    public override void onTouchBegan(Touch touch, Vector2 touchPos) {
        base.onTouchBegan(touch, touchPos);
        if (onTouchDown != null) {
            onTouchDown(this);
        }
    }

    public override void onTouchEnded(Touch touch, Vector2 touchPos, bool touchWasInsideTouchFrame) {
        base.onTouchEnded(touch, touchPos, touchWasInsideTouchFrame);
        if (touchWasInsideTouchFrame && onTouchUpInside != null) {
            onTouchUpInside(this);
        }
    }
}

// Grows to animationTargetScale while pressed and shrinks back on release, around its centre.
public class UIZoomButton : UIButton
{
    private const float ZOOM_DURATION = 0.1f;
    private int _zoomId;

    public UIZoomButton(UIToolkit manager, Rect frame, int depth, UIUVRect uvFrame, UIUVRect highlightedUVframe)
        : base(manager, frame, depth, uvFrame, highlightedUVframe) {
        gameObjectOriginInCenter = true;
        setTopLeft(frame.x, frame.y);
    }

    public override bool highlighted {
        get { return base.highlighted; }
        set {
            bool changed = value != _highlighted;
            base.highlighted = value;
            if (changed && manager != null) {
                manager.StartCoroutine(zoomTo(value ? animationTargetScale : Vector3.one, ++_zoomId));
            }
        }
    }

    IEnumerator zoomTo(Vector3 target, int id) {
        Vector3 from = scale;
        float t = 0;
        // A newer zoom takes over by raising _zoomId.
        while (id == _zoomId && t < ZOOM_DURATION) {
            t += Time.deltaTime;
            float k = Mathf.Clamp01(t / ZOOM_DURATION);
            scale = from + (target - from) * k;
            yield return null;
        }
    }
}

// Steps through its frames on each tap; setting state also reports the change.
public class UIStateButton : UIButton
{
    public Action<UIStateButton, int> onStateChange;
    private UIUVRect[] _frames;
    private UIUVRect[] _highlightedFrames;
    private int _state;

    public UIStateButton(UIToolkit manager, Rect frame, int depth, UIUVRect uvFrame, UIUVRect highlightedUVframe)
        : base(manager, frame, depth, uvFrame, highlightedUVframe) {
        _frames = new UIUVRect[] { uvFrame };
        _highlightedFrames = new UIUVRect[] { highlightedUVframe };
    }

    public void addFrames(UITexture[] normalFrames, UITexture[] highlightedFrames) {
        _frames = new UIUVRect[normalFrames.Length];
        _highlightedFrames = new UIUVRect[normalFrames.Length];
        for (int i = 0; i < normalFrames.Length; i++) {
            _frames[i] = normalFrames[i].info.uvRect;
            bool hasHighlight = highlightedFrames != null && i < highlightedFrames.Length && highlightedFrames[i] != null;
            _highlightedFrames[i] = hasHighlight ? highlightedFrames[i].info.uvRect : _frames[i];
        }
        showState();
    }

    public int state {
        get { return _state; }
        set {
            _state = value;
            showState();
            if (onStateChange != null) {
                onStateChange(this, _state);
            }
        }
    }

    private void showState() {
        _normalUVframe = _frames[_state];
        highlightedUVframe = _highlightedFrames[_state];
        showFrame();
    }

    public override void onTouchEnded(Touch touch, Vector2 touchPos, bool touchWasInsideTouchFrame) {
        if (touchWasInsideTouchFrame) {
            state = (_state + 1) % _frames.Length;
        }
        base.onTouchEnded(touch, touchPos, touchWasInsideTouchFrame);
    }
}
