// Stand-in for the sprite UI toolkit's objects: UIObject, UISprite and UITouchableSprite (no drawing).
using UnityEngine;

// Positions are toolkit pixels with y up (a sprite at screen row 100 has position.y -100);
// frames and touch points are the same pixels with y down.
public class UIObject : IPositionable
{
    public GameObject client;
    public Vector3 scale = Vector3.one;
    Vector3 _eulerAngles;
    // Read back as from a rotation: each angle in [0, 360).
    public Vector3 eulerAngles {
        get { return _eulerAngles; }
        set { _eulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
    }
    static float Wrap(float a) { a %= 360f; return a < 0f ? a + 360f : a; }
    protected Vector3 _position;
    protected bool _hidden;
    protected bool _suspendUpdates;

    public UIObject() {
        client = new GameObject(GetType().Name);
    }

    public UIAnchorInfo anchorInfo { get; set; }

    public virtual Vector3 position {
        get { return _position; }
        set { _position = value; }
    }

    public Transform parent {
        get { return client.transform.parent; }
        set { client.transform.parent = value; }
    }

    public virtual bool hidden {
        get { return _hidden; }
        set { _hidden = value; }
    }

    public virtual float width { get { return 0; } }
    public virtual float height { get { return 0; } }

    // The object's rect in y-down toolkit pixels.
    public virtual Rect frame {
        get { return new Rect(_position.x, -_position.y, width, height); }
    }

    // Moves the object so that its frame's top-left corner is at (x, y) in y-down pixels.
    public virtual void setTopLeft(float x, float y) {
        position = new Vector3(x, -y, _position.z);
    }

    public virtual void beginUpdates() {
        _suspendUpdates = true;
    }

    public virtual void endUpdates() {
        _suspendUpdates = false;
    }

    public virtual void destroy() {
        _hidden = true;
        if (client != null) {
            Object.Destroy(client);
        }
        client = null;
    }
}

public class UISprite : UIObject
{
    public UISpriteManager manager;
    public Color color = Color.white;
    public bool gameObjectOriginInCenter;
    public bool clipped;
    public object sourceTexture;
    protected UIUVRect _uvFrame;
    protected UIUVRect _uvFrameClipped;
    protected float _clipWidth, _clipHeight, _clipOffsetX, _clipOffsetY;

    public UISprite(Rect frame, int depth, UIUVRect uvFrame) {
        _position = new Vector3(frame.x, -frame.y, depth);
        resize(frame.width, frame.height);
        _uvFrame = _uvFrameClipped = uvFrame;
    }

    public float real_width { get; protected set; }
    public float real_height { get; protected set; }

    public override float width { get { return real_width; } }
    public override float height { get { return real_height; } }

    public virtual UIUVRect uvFrame {
        get { return _uvFrame; }
        set { _uvFrame = _uvFrameClipped = value; }
    }

    // The part of the frame shown while the sprite is clipped.
    public UIUVRect uvFrameClipped {
        set { _uvFrameClipped = value; }
    }

    public UIUVRect getReal_uvFrame() {
        return _uvFrame;
    }

    public override Rect frame {
        get {
            float x = _position.x, y = -_position.y;
            if (gameObjectOriginInCenter) {
                x -= real_width / 2;
                y -= real_height / 2;
            }
            return new Rect(x, y, real_width, real_height);
        }
    }

    // The shown part: the whole frame, or the part left by setClippedSize*.
    public Rect visibleFrame {
        get {
            Rect r = frame;
            return new Rect(r.x + _clipOffsetX, r.y + _clipOffsetY, _clipWidth, _clipHeight);
        }
    }

    public override void setTopLeft(float x, float y) {
        if (gameObjectOriginInCenter) {
            x += real_width / 2;
            y += real_height / 2;
        }
        base.setTopLeft(x, y);
    }

    public void resize(float width, float height) {
        real_width = _clipWidth = width;
        real_height = _clipHeight = height;
        _clipOffsetX = _clipOffsetY = 0;
        clipped = false;
    }

    // Shows only width x height of the sprite: its top part, or its bottom part when keepBottom.
    public void setClippedSize(float width, float height, bool keepBottom) {
        _clipWidth = width;
        _clipHeight = height;
        _clipOffsetX = 0;
        _clipOffsetY = keepBottom ? real_height - height : 0;
        clipped = width < real_width || height < real_height;
    }

    // Shows only width x height of the sprite: its left part, or its right part when keepRight.
    public void setClippedSizeHrizontal(float width, float height, bool keepRight) {
        setClippedSize(width, height, false);
        _clipOffsetX = keepRight ? real_width - width : 0;
    }

    public void setFrame(Rect rc, UITexture texture) {
        uvFrame = texture.info.uvRect;
        resize(rc.width, rc.height);
        setTopLeft(rc.x, rc.y);
    }

    // Places the sprite so that its anchor point (given by the anchors) is at (left, top) in y-down
    // pixels.
    public void pixelsFromTopLeft(int top, int left, UIyAnchor yAnchor, UIxAnchor xAnchor) {
        float x = left - (xAnchor == UIxAnchor.Center ? real_width / 2 : xAnchor == UIxAnchor.Right ? real_width : 0);
        float y = top - (yAnchor == UIyAnchor.Center ? real_height / 2 : yAnchor == UIyAnchor.Bottom ? real_height : 0);
        setTopLeft(x, y);
    }

    // There is no mesh: the frame is computed from position, size and origin when read.
    public void updateVertPositions() {
    }

    public override void destroy() {
        if (manager != null) {
            manager.removeElement(this);
        }
        base.destroy();
    }
}

public class UITouchableSprite : UISprite, ITouchable
{
    public bool disabled;
    protected bool _highlighted;

    public UITouchableSprite(Rect frame, int depth, UIUVRect uvFrame) : base(frame, depth, uvFrame) {
    }

    public virtual bool highlighted {
        get { return _highlighted; }
        set { _highlighted = value; }
    }

    public bool alwaysTouch { get; set; }

    public Rect touchFrame { get { return visibleFrame; } }

    public bool hitTest(Vector2 point) {
        return touchFrame.Contains(point);
    }

    public virtual void onTouchBegan(Touch touch, Vector2 touchPos) {
        highlighted = true;
    }

    public virtual void onTouchMoved(Touch touch, Vector2 touchPos) {
        highlighted = hitTest(touchPos);
    }

    public virtual void onTouchEnded(Touch touch, Vector2 touchPos, bool touchWasInsideTouchFrame) {
        highlighted = false;
    }
}
