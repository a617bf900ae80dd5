/*
 * Scrolls a row of child sprites and text horizontally by touch, clips them to the touch frame and
 * forwards taps to the child under the finger. onTouchBegan records the starting finger x and
 * scroll offset, onTouchMoved sets the offset from that baseline and samples velocity, and
 * onTouchEnded either delivers a tap to a child or starts the decelerate coroutine. Every change
 * to the offset goes through layoutChildren, which positions children and then clips each sprite
 * or glyph against touchFrame. The animation coroutines run on the manager and stop once
 * _isDragging is set, so a new touch halts them.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UIScrollableHorisontalLayout : UIAbstractTouchableContainer {
    /// <summary>
    /// Horizontal finger travel, in pixels, beyond which a touch counts as a drag rather than a
    /// tap: 20 on HD screens, otherwise 30. UI.instance must exist when this layout is constructed.
    /// </summary>
    private float TOUCH_MAX_DELTA_FOR_ACTIVATION = (UI.instance.isHD ? 20 : 30);
    private const int TOTAL_VELOCITY_SAMPLE_COUNT = 2;
    private const float SCROLL_DECELERATION_MODIFIER = 0.93f;
    private const float CONTENT_TOUCH_DELAY = 0.01f;

    /// <summary>
    /// Recent finger velocities in pixels per second, at most TOTAL_VELOCITY_SAMPLE_COUNT of them,
    /// averaged when a fling starts.
    /// </summary>
    private Stack<float> _velocities = new Stack<float>(TOTAL_VELOCITY_SAMPLE_COUNT);
    private float start_Touch_Position;
    /// <summary>
    /// True while the active child has received onTouchBegan but not yet onTouchEnded, so each
    /// child gets only one end call from onTouchMoved.
    /// </summary>
    private bool need_Send_onTouchEnded_for_activeTouchable;
    private float _deltaTouch;
    private Touch _lastTouch;
    private Vector2 _lastTouchPosition;
    private ITouchable _activeTouchable;
    private bool _isDragging;

    public delegate void onSomeHandler();
    public onSomeHandler onTouchBeganHandler;
    public onSomeHandler onTouchMovedHandler;
    public onSomeHandler onTouchEndedHandler;
    public onSomeHandler onEndedScrollingHandler;
    public onSomeHandler onScrollingHandler;

    /// <summary>
    /// Scroll offset when the touch began; drag offsets are measured from it, so small per-move
    /// errors do not accumulate.
    /// </summary>
    private float SaveScrollPosition;

    /// <summary>
    /// The layout's parent becomes the parent of the manager's transform.
    /// </summary>
    public UIScrollableHorisontalLayout(UIToolkit manager, int spacing) : base(manager, UILayoutType.Vertical, spacing) {
        this.parent = manager.transform.parent;
    }

    /// <summary>
    /// True when there is a scroll range, meaning the lower and upper offset limits differ.
    /// </summary>
    public bool needScrollbar {
        get {
            return !(this._minEdgeInset.x == this._maxEdgeInset.x);
        }
    }

    public void clear() {
        this.clear(false, false);
    }

    public void clear(bool removeFromManager) {
        this.clear(removeFromManager, false);
    }

    /// <summary>
    /// StopAllCoroutines stops every coroutine started on the manager, including any running
    /// decelerate or scrollToInset, so no animation keeps moving children after they are cleared.
    /// </summary>
    public void clear(bool removeFromManager, bool needDestroy) {
        this._manager.StopAllCoroutines();
        base.clear(removeFromManager, needDestroy);
    }

    /// <summary>
    /// Fling animation: each frame subtracts velocity times frame time from the offset, then scales
    /// velocity by 0.93. For example, samples of 600 and 400 give an average of 500, which at 60
    /// fps moves about 8.3 px in the first frame and falls to 25 or below after about 42 frames.
    /// </summary>
    IEnumerator decelerate() {
        float total = 0;
        foreach (float v in _velocities) {  // stack is small here
            total += v;
        }
        // With no samples this is 0/0, which gives NaN; the speed test below is false for NaN, so
        // the loop ends at once and fires onEndedScrollingHandler.
        float avgVelocity = total / _velocities.Count;

        // A new touch sets _isDragging, which ends this loop without firing
        // onEndedScrollingHandler.
        while (!_isDragging) {
            float deltaMovement = avgVelocity * Time.deltaTime;
            float newLeft = _scrollPosition.x - deltaMovement;

            if (Mathf.Abs(avgVelocity) > 25) {
                if (newLeft > this._maxEdgeInset.x && newLeft < this._minEdgeInset.x) {
                    _scrollPosition.x = newLeft;
                    avgVelocity *= 0.93f;
                } else if (newLeft <= this._maxEdgeInset.x) {
                    _scrollPosition.x = this._maxEdgeInset.x;
                    avgVelocity = 0;
                } else if (newLeft >= this._minEdgeInset.x) {
                    _scrollPosition.x = this._minEdgeInset.x;
                    avgVelocity = 0;
                }

                layoutChildren();

                if (onScrollingHandler != null) {
                    onScrollingHandler();
                }

                yield return null;
            } else {
                if (onEndedScrollingHandler != null) {
                    onEndedScrollingHandler();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Eases the offset from its current value to target over 0.4 seconds with a quartic ease-out,
    /// truncating each step to whole pixels.
    /// </summary>
    IEnumerator scrollToInset(int target) {
        float start = _scrollPosition.x;
        float startTime = Time.time;
        float duration = 0.4f;
        bool running = true;

        while (!_isDragging && running) {
            float easPos = Mathf.Clamp01((Time.time - startTime) / duration);
            easPos = Easing.Quartic.easeOut(easPos);
            _scrollPosition.x = (int)Mathf.Lerp(start, (float)target, easPos);

            layoutChildren();

            if (startTime + duration <= Time.time) {
                running = false;
            }

            if (onScrollingHandler != null) {
                onScrollingHandler();
            }

            yield return null;
        }

        // These final steps also run when a touch cut the animation short, so
        // onEndedScrollingHandler fires in both cases.
        layoutChildren();

        if (onEndedScrollingHandler != null) {
            onEndedScrollingHandler();
        }
    }

    /// <summary>
    /// Hit-tests the last touch position and returns the child only if it is in _children and its
    /// matching entry in _childrenVisibility is true.
    /// </summary>
    public ITouchable getTouchableBy_lastTouchPosition() {
        ITouchable touch = getButtonForScreenPosition(_lastTouchPosition);
        if (touch != null) {
            int uiIndex = _children.IndexOf(touch as UIObject);
            if (uiIndex >= 0 && _childrenVisibility[uiIndex] == true) {
                return touch;
            }
        }
        return null;
    }

    /// <summary>
    /// Tests whether each horizontal edge of the sprite lies strictly inside touchFrame. If both
    /// do, the sprite is shown at full size; if one does, it is cut to the visible part; if neither
    /// does, it is hidden. A sprite wider than the frame with both edges outside is therefore
    /// hidden.
    /// </summary>
    protected void clipSpriteToBounds(UISprite child, bool visbility) {
        if (!visbility) {
            child.hidden = true;
            return;
        }

        bool child_left_in = false;
        bool child_right_in = false;

        // A centred origin puts the edges half the width on either side of position.x; otherwise
        // position.x is the left edge.
        if (child.gameObjectOriginInCenter) {
            child_left_in = child.position.x - child.real_width / 2 > touchFrame.xMin && child.position.x - child.real_width / 2 < touchFrame.xMax;
            child_right_in = child.position.x + child.real_width / 2 > touchFrame.xMin && child.position.x + child.real_width / 2 < touchFrame.xMax;
        } else {
            child_left_in = child.position.x > touchFrame.xMin && child.position.x < touchFrame.xMax;
            child_right_in = child.position.x + child.real_width > touchFrame.xMin && child.position.x + child.real_width < touchFrame.xMax;
        }

        if (child_left_in && child_right_in) {
            // Undo an earlier partial clip, restoring full size in both clip modes.
            if (child.clipped == true) {
                child.setClippedSize(child.real_width, child.real_height, false);
                child.setClippedSizeHrizontal(child.real_width, child.real_height, false);
                child.clipped = false;
            }
            child.hidden = false;
        } else if (child_left_in || child_right_in) {
            child.beginUpdates();
            child.hidden = false;
            float real_width = 0;
            float uv_rect_width = 0;
            // Left edge inside means the right part is cut: visible width runs from the left edge
            // to touchFrame.xMax. For example, a sprite at x 250, width 100, with xMax 300 keeps
            // 50 px, and its UV width is halved to match.
            if (child_left_in) {
                if (child.gameObjectOriginInCenter) {
                    real_width = -child.position.x + touchFrame.xMax + child.real_width / 2;
                    uv_rect_width = real_width / child.real_width * child.getReal_uvFrame().getWidth(child.manager.textureSize);
                } else {
                    real_width = -child.position.x + touchFrame.xMax;
                    uv_rect_width = real_width / child.real_width * child.getReal_uvFrame().getWidth(child.manager.textureSize);
                }

                UISprite s2 = child;
                UIUVRect uvr2 = child.uvFrame;
                // The true argument selects which side of the UV rect is kept; the else branch
                // passes false for the opposite side.
                s2.uvFrameClipped = uvr2.rectClippedToBounds(uv_rect_width, child.getReal_uvFrame().getHeight(child.manager.textureSize), true, child.manager.textureSize);

                child.setClippedSize(real_width, child.real_height, false);
            } else {
                // Only the right edge is inside, so the left part is cut: visible width runs from
                // touchFrame.xMin to the right edge.
                if (child.gameObjectOriginInCenter) {
                    real_width = -touchFrame.xMin + child.position.x + child.real_width / 2;
                    uv_rect_width = real_width / child.real_width * child.getReal_uvFrame().getWidth(child.manager.textureSize);
                } else {
                    real_width = -touchFrame.xMin + child.position.x + child.real_width;
                    uv_rect_width = real_width / child.real_width * child.getReal_uvFrame().getWidth(child.manager.textureSize);
                }

                UISprite s2 = child;
                UIUVRect uvr2 = child.uvFrame;
                s2.uvFrameClipped = uvr2.rectClippedToBounds(uv_rect_width, child.getReal_uvFrame().getHeight(child.manager.textureSize), false, child.manager.textureSize);

                child.setClippedSizeHrizontal(real_width, child.real_height, true);
            }
            child.endUpdates();
        } else {
            child.hidden = true;
        }
    }

    /// <summary>
    /// Shows the text if either edge lies inside touchFrame, then clips each glyph sprite on its
    /// own so partly visible glyphs are cut. The edge test treats position.x as the left edge.
    /// </summary>
    protected void clipTextToBounds(UITextInstance child, bool visbility) {
        if (!visbility) {
            child.hidden = true;
            return;
        }

        bool child_left_in = child.position.x > touchFrame.xMin && child.position.x < touchFrame.xMax;
        bool child_right_in = child.position.x + child.width > touchFrame.xMin && child.position.x + child.width < touchFrame.xMax;

        if (child_left_in || child_right_in) {
            child.hidden = false;
            for (int i = 0; i < child.textSprites.Count; i++) {
                clipSpriteToBounds(child.textSprites[i], visbility);
            }
        } else {      
            child.hidden = true;
        }
    }

    /// <summary>
    /// Only UISprite and UITextInstance children are clipped; children of other types are left
    /// unchanged.
    /// </summary>
    protected override void clipToBounds() {
        for (int i = 0; i < _children.Count; i++) {
            UIObject child = _children[i];
            if (child is UISprite) {
                clipSpriteToBounds(child as UISprite, _childrenVisibility[i]);
            } else if (child is UITextInstance) {
                clipTextToBounds(child as UITextInstance, _childrenVisibility[i]);
            }
        }
    }

    /// <summary>
    /// Forwards the touch to the visible child under the finger, if any, so it can react before the
    /// gesture is known to be a tap or a drag.
    /// </summary>
    public override void onTouchBegan(Touch touch, Vector2 touchPos) {
        _lastTouch = touch;
        _lastTouchPosition = new Vector2(touchPos.x, touchPos.y);

        start_Touch_Position = touchPos.x;
        SaveScrollPosition = _scrollPosition.x;

        _activeTouchable = getTouchableBy_lastTouchPosition();
        if (_activeTouchable != null) {
            need_Send_onTouchEnded_for_activeTouchable = true;
            _activeTouchable.onTouchBegan(_lastTouch, _lastTouchPosition);
        }

        _deltaTouch = 0f;

        // Setting _isDragging ends any running decelerate or scrollToInset loop on its next frame.
        _isDragging = true;
        _velocities.Clear();

        if (onTouchBeganHandler != null) {
            onTouchBeganHandler();
        }
    }


    public override void onTouchMoved(Touch touch, Vector2 touchPos) {
        _deltaTouch = touchPos.x - start_Touch_Position;

        _lastTouch = touch;
        _lastTouchPosition = touchPos;

        // Moving the finger right by d lowers the offset by d from its value at touch start,
        // clamped to the limits.
        float newLeft = SaveScrollPosition - _deltaTouch;

        if (newLeft > this._maxEdgeInset.x && newLeft < this._minEdgeInset.x) {
            _scrollPosition.x = newLeft;
        } else if (newLeft <= this._maxEdgeInset.x) {
            _scrollPosition.x = this._maxEdgeInset.x;
        } else if (newLeft >= this._minEdgeInset.x) {
            _scrollPosition.x = this._minEdgeInset.x;
        }

        layoutChildren();

        // Stack.Pop removes the newest sample, so once full the oldest sample of this drag stays
        // at the bottom and only the top one is replaced.
        if (_velocities.Count == TOTAL_VELOCITY_SAMPLE_COUNT) {
            _velocities.Pop();
        }
        // Sign matches the drag: decelerate subtracts this velocity times frame time, as
        // onTouchMoved subtracts the finger delta.
        _velocities.Push((touch.deltaPosition.x / Time.deltaTime));

        if (onTouchMovedHandler != null) {
            onTouchMovedHandler();
        }

        // make sure we're still on the same child
        bool isOutTouch = Mathf.Abs(_deltaTouch) > TOUCH_MAX_DELTA_FOR_ACTIVATION;
        ITouchable action_child = getTouchableBy_lastTouchPosition();
        if (action_child != null && _activeTouchable == action_child) {
            // On the same child, a drag past the threshold ends its touch once, with false meaning
            // no tap.
            if (isOutTouch && need_Send_onTouchEnded_for_activeTouchable) {
                need_Send_onTouchEnded_for_activeTouchable = false;

                if ((_activeTouchable as UIObject).client != null)  {
                    _activeTouchable.onTouchEnded(touch, touchPos, false);
                }
            }
        } else {
            // cancel previous activeChild
            if (_activeTouchable != null) {
                if (need_Send_onTouchEnded_for_activeTouchable) {
                    need_Send_onTouchEnded_for_activeTouchable = false;

                    if ((_activeTouchable as UIObject).client != null) {
                        _activeTouchable.onTouchEnded(touch, touchPos, false);
                    }
                }

                _activeTouchable = null;
            }

            // set the new activeChild
            if (action_child != null) {
                // The finger has slid onto a different child, which now begins a touch.
                _activeTouchable = action_child as ITouchable;
                need_Send_onTouchEnded_for_activeTouchable = true;

                _activeTouchable.onTouchBegan(_lastTouch, _lastTouchPosition);
            }
        }
    }

    /// <summary>
    /// Releasing outside the frame never taps. Inside the frame, a tap is delivered only if the
    /// finger moved less than the threshold; releasing over a child reports the end of scrolling at
    /// once, while releasing over no child starts a fling.
    /// </summary>
    public override void onTouchEnded(Touch touch, Vector2 touchPos, bool touchWasInsideTouchFrame) {
        _isDragging = false;

        if (onTouchEndedHandler != null) {
            onTouchEndedHandler();
        }

        if (!touchWasInsideTouchFrame) {
            if (_activeTouchable != null) {
                _activeTouchable.onTouchEnded(touch, touchPos, false);
            }

            // decelerate
            _manager.StartCoroutine(decelerate());
        } else {
            if (_activeTouchable != null) {
                if (Mathf.Abs(_deltaTouch) < TOUCH_MAX_DELTA_FOR_ACTIVATION) {
                    if ((_activeTouchable as UIObject).client != null) {
                        _activeTouchable.onTouchEnded(touch, touchPos, true);
                    }
                } else {
                    if ((_activeTouchable as UIObject).client != null) {
                        _activeTouchable.onTouchEnded(touch, touchPos, false);
                    }
                }

                // Clears the highlight and the active child so the next touch starts fresh.
                _activeTouchable.highlighted = false;
                _activeTouchable = null;

                if (onEndedScrollingHandler != null) {
                    onEndedScrollingHandler();
                }
            } else {
                _manager.StartCoroutine(decelerate());
            }
        }
    }

    public void realLayout() {
        this.layoutChildren();
    }

    /// <summary>
    /// Clipping uses positions from the base layout, so it must run after base.layoutChildren and
    /// is skipped while updates are suspended.
    /// </summary>
    protected override void layoutChildren() {
        base.layoutChildren();
        if (!_suspendUpdates) {
            this.clipToBounds();
        }
    }

    public void scrollTo(int newLeft, bool animated) {
        // Clamps the target to between -(content width - frame width) and 0; for example, 1000 px
        // of content in a 320 px frame allows -680 to 0.
        if (newLeft > 0) {
            newLeft = 0;
        }
        if (newLeft < -_contentSize.x + this.touchFrame.width) {
            newLeft = (int) (-_contentSize.x + this.touchFrame.width);
        }
        if (animated) {
            // Fires the touch-began handler before the animation starts, as a real drag would.
            if (this.onTouchBeganHandler != null) {
                this.onTouchBeganHandler();
            }
            this._manager.StartCoroutine(this.scrollToInset(newLeft));
        } else {
            this._scrollPosition.x = (float) newLeft;
            this.layoutChildren();
        }
    }
}
