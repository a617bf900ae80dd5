// Stand-in for the sprite UI toolkit's containers: UIAbstractContainer, UIAbstractTouchableContainer, UIScrollableVerticalLayout.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Holds sprites, texts and other objects and lays them out: in a row, in a column, or where each
// child's anchorInfo puts it relative to the container.
public abstract class UIAbstractContainer : UIObject
{
    public enum UILayoutType { Horizontal, Vertical, BackgroundLayout, AbsoluteLayout }

    protected UILayoutType _layoutType;
    protected List<UIObject> _children = new List<UIObject>();
    protected int _spacing;
    protected float _width, _height;
    protected Vector2 _contentSize;

    public UIAbstractContainer(UILayoutType layoutType) {
        _layoutType = layoutType;
    }

    public override float width { get { return _width; } }
    public override float height { get { return _height; } }

    public override Vector3 position {
        get { return _position; }
        set {
            _position = value;
            layoutChildren();
        }
    }

    public override bool hidden {
        get { return _hidden; }
        set {
            _hidden = value;
            foreach (UIObject child in _children) {
                child.hidden = value;
            }
        }
    }

    /// <summary>
    /// Here a new child is only recorded and later placed by position, whereas UIToolkit's addChild
    /// also makes the container the child's parent object, so the children follow the container's
    /// transform.
    /// </summary>
    public void addChild(params UIObject[] children) {
        foreach (UIObject child in children) {
            if (child != null && !_children.Contains(child)) {
                _children.Add(child);
                childAdded(child);
            }
        }
        layoutChildren();
    }

    public void removeChild(params UIObject[] children) {
        foreach (UIObject child in children) {
            int index = child == null ? -1 : _children.IndexOf(child);
            if (index >= 0) {
                _children.RemoveAt(index);
                childRemoved(child, index);
            }
        }
        layoutChildren();
    }

    // Records where the child sits relative to the container.
    protected virtual void childAdded(UIObject child) {
        UIAnchorInfo info = child.anchorInfo;
        info.OffsetX = child.position.x - _position.x;
        info.OffsetY = child.position.y - _position.y;
        child.anchorInfo = info;
    }

    protected virtual void childRemoved(UIObject child, int index) {
    }

    public override void endUpdates() {
        base.endUpdates();
        layoutChildren();
    }

    /// <summary>
    /// In this stub a row or column gets spacing after every child, the last one included, and the
    /// sums go to _contentSize while width and height stay as they were; UIToolkit's layout adds
    /// spacing only between children, pads with edge insets and makes the sums the container's own
    /// width and height.
    /// </summary>
    protected virtual void layoutChildren() {
        if (_suspendUpdates) {
            return;
        }
        float x = 0, y = 0;
        foreach (UIObject child in _children) {
            if (_layoutType == UILayoutType.Horizontal) {
                child.setTopLeft(_position.x + x, -_position.y);
                x += child.width + _spacing;
                y = Mathf.Max(y, child.height);
            } else if (_layoutType == UILayoutType.Vertical) {
                child.setTopLeft(_position.x, -_position.y + y);
                y += child.height + _spacing;
                x = Mathf.Max(x, child.width);
            } else {
                child.position = new Vector3(_position.x + child.anchorInfo.OffsetX, _position.y + child.anchorInfo.OffsetY, child.position.z);
                Rect r = child.frame;
                x = Mathf.Max(x, r.xMax - _position.x);
                y = Mathf.Max(y, r.yMax + _position.y);
            }
        }
        _contentSize = new Vector2(x, y);
    }
}

// A container with a touch frame (its position and setSize) that scrolls its children. A child's
// x stays where it was drawn; its y, drawn from the dialog's top (baseOffsetChild.y), becomes a
// y from the container's top. Scrolling shifts all children by -scrollPosition (position units,
// y up): x runs from 0 to content width - frame width, y from 0 down to frame height - content
// height. baseMargin (top, left, bottom, right) adds its right and bottom to the content size.
public abstract class UIAbstractTouchableContainer : UIAbstractContainer, ITouchable
{
    protected UIToolkit _manager;
    protected Vector2 _scrollPosition;
    protected Vector2 _minEdgeInset;
    protected Vector2 _maxEdgeInset;
    protected List<bool> _childrenVisibility = new List<bool>();
    public Vector4 baseMargin;
    public Vector2 baseOffsetChild;

    public UIAbstractTouchableContainer(UIToolkit manager, UILayoutType layoutType, int spacing) : base(layoutType) {
        _manager = manager;
        _spacing = spacing;
        manager.addToTouchables(this);
    }

    public bool highlighted { get; set; }
    public bool alwaysTouch { get; set; }

    public Rect touchFrame {
        get { return new Rect(_position.x, -_position.y, _width, _height); }
    }

    public Vector2 contentSize { get { return _contentSize; } }

    public Vector2 scrollPosition {
        get { return _scrollPosition; }
        set {
            _scrollPosition = value;
            layoutChildren();
        }
    }

    public override bool hidden {
        get { return _hidden; }
        set {
            _hidden = value;
            for (int i = 0; i < _children.Count; i++) {
                _children[i].hidden = value || !_childrenVisibility[i];
            }
            if (!value) {
                layoutChildren();
            }
        }
    }

    public bool hitTest(Vector2 point) {
        return touchFrame.Contains(point);
    }

    public abstract void onTouchBegan(Touch touch, Vector2 touchPos);
    public abstract void onTouchMoved(Touch touch, Vector2 touchPos);
    public abstract void onTouchEnded(Touch touch, Vector2 touchPos, bool touchWasInsideTouchFrame);

    public void setSize(float width, float height) {
        _width = width;
        _height = height;
        layoutChildren();
    }

    // A touchable child gets its touches through the container while it is in it.
    protected override void childAdded(UIObject child) {
        UIAnchorInfo info = child.anchorInfo;
        info.OffsetX = child.position.x - _position.x;
        info.OffsetY = child.position.y + baseOffsetChild.y;
        child.anchorInfo = info;
        _childrenVisibility.Add(true);
        UISprite sprite = child as UISprite;
        if (sprite is ITouchable && sprite.manager != null) {
            sprite.manager.removeFromTouchables((ITouchable)sprite);
        }
    }

    protected override void childRemoved(UIObject child, int index) {
        _childrenVisibility.RemoveAt(index);
        UISprite sprite = child as UISprite;
        if (sprite is ITouchable && sprite.manager != null && sprite.client != null) {
            sprite.manager.addToTouchables((ITouchable)sprite);
        }
    }

    protected override void layoutChildren() {
        if (_suspendUpdates) {
            return;
        }
        foreach (UIObject child in _children) {
            placeChild(child);
        }
    }

    protected void placeChild(UIObject child) {
        child.position = new Vector3(_position.x + child.anchorInfo.OffsetX - _scrollPosition.x,
                                     _position.y + child.anchorInfo.OffsetY - _scrollPosition.y, child.position.z);
    }

    protected virtual void clipToBounds() {
    }

    public void calculateMinMaxInsets() {
        float right = 0, bottom = 0;
        foreach (UIObject child in _children) {
            Rect r = child.frame;
            right = Mathf.Max(right, r.xMax - _position.x + _scrollPosition.x);
            bottom = Mathf.Max(bottom, r.yMax + _position.y - _scrollPosition.y);
        }
        _contentSize = new Vector2(right + baseMargin.w, bottom + baseMargin.z);
        _minEdgeInset = new Vector2(Mathf.Max(0, _contentSize.x - _width), 0);
        _maxEdgeInset = new Vector2(0, Mathf.Min(0, _height - _contentSize.y));
        _scrollPosition.x = Mathf.Clamp(_scrollPosition.x, _maxEdgeInset.x, _minEdgeInset.x);
        _scrollPosition.y = Mathf.Clamp(_scrollPosition.y, _maxEdgeInset.y, _minEdgeInset.y);
        layoutChildren();
    }

    public ITouchable getButtonForScreenPosition(Vector2 touchPos) {
        for (int i = _children.Count - 1; i >= 0; i--) {
            ITouchable touchable = _children[i] as ITouchable;
            if (touchable != null && UISpriteManager.canTouch(touchable) && touchable.hitTest(touchPos)) {
                return touchable;
            }
        }
        return null;
    }

    // Takes every child out; removeFromManager or needDestroy also destroys them.
    public void clear(bool removeFromManager, bool needDestroy) {
        UIObject[] children = _children.ToArray();
        removeChild(children);
        if (removeFromManager || needDestroy) {
            foreach (UIObject child in children) {
                child.destroy();
            }
        }
    }
}

// Scrolls its children up and down with the touch, glides on after a flick, and passes taps that
// move less than TOUCH_MAX_DELTA to the touchable child under them. Children outside the frame are
// hidden, and buttons across its edge clipped to it.
public class UIScrollableVerticalLayout : UIAbstractTouchableContainer
{
    private const float TOUCH_MAX_DELTA = 20f;
    private const float SCROLL_DECELERATION = 0.93f;

    public delegate void onSomeHandler();
    public onSomeHandler onTouchBeganHandler;
    public onSomeHandler onTouchMovedHandler;
    public onSomeHandler onTouchEndedHandler;
    public onSomeHandler onEndedScrollingHandler;
    public onSomeHandler onScrollingHandler;

    private ITouchable _activeTouchable;
    private bool _isDragging;
    private float _startTouchY, _lastTouchY, _startScrollY, _velocity, _lastMoveTime;

    public UIScrollableVerticalLayout(UIToolkit manager) : this(manager, 0) {
    }

    public UIScrollableVerticalLayout(UIToolkit manager, int spacing) : base(manager, UILayoutType.Vertical, spacing) {
    }

    public bool needScrollbar {
        get { return _minEdgeInset.y != _maxEdgeInset.y; }
    }

    public void realLayout() {
        layoutChildren();
    }

    protected override void layoutChildren() {
        base.layoutChildren();
        if (!_suspendUpdates) {
            clipToBounds();
        }
    }

    protected override void clipToBounds() {
        for (int i = 0; i < _children.Count; i++) {
            clipChild(i);
        }
    }

    // A button across the frame's edge shows, and takes touches, only within the frame.
    private void clipChild(int index) {
        Rect r = _children[index].frame, f = touchFrame;
        _children[index].hidden = _hidden || !_childrenVisibility[index] || r.yMax <= f.yMin || r.yMin >= f.yMax;
        UITouchableSprite button = _children[index] as UITouchableSprite;
        if (button != null && !button.hidden) {
            button.setClippedSize(button.real_width, Mathf.Min(r.yMax, f.yMax) - Mathf.Max(r.yMin, f.yMin), r.yMin < f.yMin);
        }
    }

    public void showChild(UIObject child, bool visible) {
        int index = _children.IndexOf(child);
        if (index >= 0) {
            _childrenVisibility[index] = visible;
            clipChild(index);
        }
    }

    // Places a child again after its anchorInfo changed.
    public void updateChild(UISprite child) {
        int index = _children.IndexOf(child);
        if (index >= 0) {
            placeChild(child);
            clipChild(index);
        }
    }

    private void fire(onSomeHandler handler) {
        if (handler != null) {
            handler();
        }
    }

    public override void onTouchBegan(Touch touch, Vector2 touchPos) {
        _isDragging = true;
        _startTouchY = _lastTouchY = touchPos.y;
        _startScrollY = _scrollPosition.y;
        _velocity = 0;
        _activeTouchable = getButtonForScreenPosition(touchPos);
        if (_activeTouchable != null) {
            _activeTouchable.onTouchBegan(touch, touchPos);
        }
        fire(onTouchBeganHandler);
    }

    // The content follows the finger; a drag past TOUCH_MAX_DELTA cancels the tap.
    public override void onTouchMoved(Touch touch, Vector2 touchPos) {
        float delta = touchPos.y - _startTouchY;
        _scrollPosition.y = Mathf.Clamp(_startScrollY + delta, _maxEdgeInset.y, _minEdgeInset.y);
        if (Time.deltaTime > 0) {
            _velocity = (touchPos.y - _lastTouchY) / Time.deltaTime;
        }
        _lastTouchY = touchPos.y;
        _lastMoveTime = Time.time;
        layoutChildren();
        fire(onTouchMovedHandler);
        if (_activeTouchable != null && Mathf.Abs(delta) > TOUCH_MAX_DELTA) {
            _activeTouchable.onTouchEnded(touch, touchPos, false);
            _activeTouchable = null;
        }
    }

    public override void onTouchEnded(Touch touch, Vector2 touchPos, bool touchWasInsideTouchFrame) {
        _isDragging = false;
        fire(onTouchEndedHandler);
        if (_activeTouchable != null) {
            ITouchable touchable = _activeTouchable;
            _activeTouchable = null;
            touchable.onTouchEnded(touch, touchPos, touchWasInsideTouchFrame && touchable.hitTest(touchPos));
            fire(onEndedScrollingHandler);
        } else {
            _manager.StartCoroutine(decelerate());
        }
    }

    // Glides on at the last finger speed (none if the finger rested before lifting), slowing each
    // frame, until under 25 px/s or at an edge.
    IEnumerator decelerate() {
        float velocity = Time.time - _lastMoveTime > 0.1f ? 0 : _velocity;
        while (!_isDragging && Mathf.Abs(velocity) > 25) {
            float top = Mathf.Clamp(_scrollPosition.y + velocity * Time.deltaTime, _maxEdgeInset.y, _minEdgeInset.y);
            velocity = (top == _maxEdgeInset.y || top == _minEdgeInset.y) ? 0 : velocity * SCROLL_DECELERATION;
            _scrollPosition.y = top;
            layoutChildren();
            fire(onScrollingHandler);
            yield return null;
        }
        if (!_isDragging) {
            fire(onEndedScrollingHandler);
        }
    }

    public void scrollTo(int newTop, bool animated) {
        float target = Mathf.Clamp(newTop, _maxEdgeInset.y, _minEdgeInset.y);
        if (animated) {
            fire(onTouchBeganHandler);
            _manager.StartCoroutine(scrollToInset(target));
        } else {
            _scrollPosition.y = target;
            layoutChildren();
        }
    }

    // Quartic ease-out to the target over 0.4 s; a new touch stops it.
    IEnumerator scrollToInset(float target) {
        float start = _scrollPosition.y, startTime = Time.time, duration = 0.4f;
        bool running = true;
        while (!_isDragging && running) {
            float t = Mathf.Clamp01((Time.time - startTime) / duration);
            _scrollPosition.y = Mathf.Lerp(start, target, Easing.Quartic.easeOut(t));
            running = t < 1;
            layoutChildren();
            fire(onScrollingHandler);
            yield return null;
        }
        fire(onEndedScrollingHandler);
    }
}
