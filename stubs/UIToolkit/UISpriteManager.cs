// Stand-in for the sprite UI toolkit's managers: UISpriteManager, UIToolkit and the UI singleton (no drawing).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISpriteManager : MonoBehaviour
{
    public string texturePackerConfigName;
    public int layer;
    public GameObject geometry;
    public Material material;
    public Vector2 textureSize = new Vector2(1024, 1024);

    // Frames of each texture sheet by file name, from the sheet's packer config (Resources/<sheet>.txt,
    // TexturePacker's JSON: "frames" by file name, each with its "frame" x, y, w, h). A name the config
    // lacks, or a sheet without one, gets a plain 64x64 frame at the sheet's corner.
    private static Dictionary<string, Dictionary<string, UITextureInfo>> sheets = new Dictionary<string, Dictionary<string, UITextureInfo>>();

    private Texture _mainTexture;
    private List<UIObject> _elements = new List<UIObject>();
    private List<ITouchable> _touchables = new List<ITouchable>();
    private ITouchable _activeTouchable;
    private bool _mouseWasDown;
    private Vector2 _lastMouse;

    public static UITextureInfo getTextureInfo(string sheet, string filename) {
        return frameFor(sheet, filename, new Vector2(1024, 1024));
    }

    private static UITextureInfo frameFor(string sheet, string filename, Vector2 sheetSize) {
        if (string.IsNullOrEmpty(filename)) {
            return null;
        }
        Dictionary<string, UITextureInfo> frames;
        if (!sheets.TryGetValue(sheet ?? string.Empty, out frames)) {
            frames = sheets[sheet ?? string.Empty] = packerConfig(sheet, sheetSize);
        }
        UITextureInfo info;
        if (!frames.TryGetValue(filename, out info)) {
            info = new UITextureInfo {
                uvRect = new UIUVRect(0, 0, 64, 64, sheetSize),
                frame = new Rect(0, 0, 64, 64),
                spriteSourceSize = new Rect(0, 0, 64, 64),
                sourceSize = new Vector2(64, 64)
            };
            frames[filename] = info;
        }
        return info;
    }

    // Stand-in only: what the manager holds, for the start program's "show".
    public IEnumerable<UIObject> elements {
        get { return _elements; }
    }

    // The code asks for a frame by its name with or without the extension: both find it.
    private static Dictionary<string, UITextureInfo> packerConfig(string sheet, Vector2 sheetSize) {
        Dictionary<string, UITextureInfo> frames = new Dictionary<string, UITextureInfo>();
        TextAsset config = string.IsNullOrEmpty(sheet) ? null : Resources.Load(sheet, typeof(TextAsset)) as TextAsset;
        Hashtable all = config == null ? null : (Hashtable)((Hashtable)JSON.JsonDecode(config.text))["frames"];
        if (all != null) {
            foreach (DictionaryEntry e in all) {
                Hashtable f = (Hashtable)((Hashtable)e.Value)["frame"];
                Rect r = new Rect(System.Convert.ToSingle(f["x"]), System.Convert.ToSingle(f["y"]), System.Convert.ToSingle(f["w"]), System.Convert.ToSingle(f["h"]));
                UITextureInfo info = new UITextureInfo {
                    uvRect = new UIUVRect((int)r.x, (int)r.y, (int)r.width, (int)r.height, sheetSize),
                    frame = r,
                    spriteSourceSize = new Rect(0, 0, r.width, r.height),
                    sourceSize = new Vector2(r.width, r.height)
                };
                string name = (string)e.Key;
                frames[name] = frames[System.IO.Path.GetFileNameWithoutExtension(name)] = info;
            }
        }
        return frames;
    }

    public UITextureInfo textureInfoForFilename(string filename) {
        return frameFor(texturePackerConfigName, filename, textureSize);
    }

    public void loadTextureAndPrepareForUse() {
        setTextureAndPrepareForUse(Resources.Load(texturePackerConfigName, typeof(Texture)) as Texture);
    }

    public void setTextureAndPrepareForUse(Texture texture) {
        _mainTexture = texture;
        if (texture != null) {
            textureSize = new Vector2(texture.width, texture.height);
        }
    }

    public Texture GetMainTexture() {
        return _mainTexture;
    }

    // Shows uvRect (0..1 of the texture) of a new texture on the sprite.
    public void UpdateTextureWithFrame(UISprite sprite, Texture texture, Rect uvRect) {
        setTextureAndPrepareForUse(texture);
        sprite.uvFrame = new UIUVRect(new Rect(uvRect.x * textureSize.x, uvRect.y * textureSize.y,
                                               uvRect.width * textureSize.x, uvRect.height * textureSize.y), textureSize);
    }

    public void addSprite(UISprite sprite) {
        sprite.manager = this;
        addElement(sprite);
        if (sprite is ITouchable) {
            addToTouchables((ITouchable)sprite);
        }
    }

    internal void addElement(UIObject element) {
        if (!_elements.Contains(element)) {
            _elements.Add(element);
            element.parent = transform;
        }
    }

    internal void removeElement(UIObject element) {
        _elements.Remove(element);
        if (element is ITouchable) {
            removeFromTouchables((ITouchable)element);
        }
    }

    public void destroyAllElements() {
        foreach (UIObject element in _elements.ToArray()) {
            element.destroy();
        }
        _elements.Clear();
        _touchables.Clear();
        _activeTouchable = null;
    }

    // Nothing is drawn, so there is no mesh to rebuild.
    public void forceUpdateMeshProperties() {
    }

    public void addToTouchables(ITouchable touchable) {
        if (!_touchables.Contains(touchable)) {
            _touchables.Add(touchable);
        }
    }

    public void removeFromTouchables(ITouchable touchable) {
        _touchables.Remove(touchable);
    }

    internal static bool canTouch(ITouchable touchable) {
        UITouchableSprite sprite = touchable as UITouchableSprite;
        return (!touchable.hidden || touchable.alwaysTouch) && (sprite == null || !sprite.disabled);
    }

    // Screen pixels (y up) to toolkit pixels (y down), through the geometry's offset and scale.
    public Vector2 toolkitPoint(Vector2 screen) {
        float x = screen.x, y = Screen.height - screen.y;
        if (geometry == null) {
            return new Vector2(x, y);
        }
        Vector3 p = geometry.transform.localPosition, s = geometry.transform.localScale;
        return new Vector2((x - p.x) / s.x, (y + p.y) / s.y);
    }

    // The managers on screen. A touch that begins goes to the object on top that shows something under it
    // (a dialog over the HUD); there, to the touchable under it of the nearest layer.
    private static List<UISpriteManager> _shown = new List<UISpriteManager>();

    void OnEnable() {
        _shown.Add(this);
    }

    void OnDisable() {
        _shown.Remove(this);
    }

    // The object the manager draws for: a dialog, the HUD. What is made later lies on top.
    private GameObject owner {
        get {
            Transform t = transform;
            while (t.parent != null) {
                t = t.parent;
            }
            return t.gameObject;
        }
    }

    // Later registered touchables are tried first.
    private ITouchable touchableAt(Vector2 pos) {
        for (int i = _touchables.Count - 1; i >= 0; i--) {
            if (canTouch(_touchables[i]) && _touchables[i].hitTest(pos)) {
                return _touchables[i];
            }
        }
        return null;
    }

    // Whether what the manager shows lies under the point: a touchable, or a sprite that covers what is beneath.
    private bool covers(Vector2 pos) {
        if (touchableAt(pos) != null) {
            return true;
        }
        foreach (UIObject element in _elements) {
            if (element is UISprite && !element.hidden && ((UISprite)element).visibleFrame.Contains(pos)) {
                return true;
            }
        }
        return false;
    }

    private static UISpriteManager pressTaker(Vector2 mouse) {
        _shown.RemoveAll(m => m == null);
        GameObject top = null;
        foreach (UISpriteManager m in _shown) {
            if (m.covers(m.toolkitPoint(mouse)) && (top == null || m.owner.GetInstanceID() > top.GetInstanceID())) {
                top = m.owner;
            }
        }
        UISpriteManager taker = null;
        foreach (UISpriteManager m in _shown) {
            if (m.owner == top && m.touchableAt(m.toolkitPoint(mouse)) != null
                && (taker == null || m.layer < taker.layer || m.layer == taker.layer && m.GetInstanceID() > taker.GetInstanceID())) {
                taker = m;
            }
        }
        return taker;
    }

    // One touch at a time, from mouse button 0 (touch 0 drives it too). The touchable hit when the
    // touch begins gets its moves and its end.
    public void Update() {
        bool down = Input.GetMouseButton(0);
        Vector2 mouse = Input.mousePosition;
        Vector2 pos = toolkitPoint(mouse);
        if (down && !_mouseWasDown) {
            _activeTouchable = pressTaker(mouse) == this ? touchableAt(pos) : null;
            if (_activeTouchable != null) {
                _activeTouchable.onTouchBegan(new Touch(mouse, TouchPhase.Began), pos);
            }
        } else if (down && _activeTouchable != null && mouse != _lastMouse) {
            _activeTouchable.onTouchMoved(new Touch(mouse, TouchPhase.Moved, mouse - _lastMouse), pos);
        } else if (!down && _mouseWasDown && _activeTouchable != null) {
            ITouchable touchable = _activeTouchable;
            _activeTouchable = null;
            touchable.onTouchEnded(new Touch(mouse, TouchPhase.Ended, mouse - _lastMouse), pos, touchable.hitTest(pos));
        }
        _mouseWasDown = down;
        _lastMouse = mouse;
    }
}

public class UIToolkit : UISpriteManager
{
    public UISprite addSprite(string filename, int xPos, int yPos, int depth) {
        UITextureInfo info = textureInfoForFilename(filename);
        UISprite sprite = new UISprite(new Rect(xPos, yPos, info.frame.width, info.frame.height), depth, info.uvRect);
        addSprite(sprite);
        return sprite;
    }
}

public class UI : MonoBehaviour
{
    private static UI _instance;
    public int layer;
    public Material material;

    public static UI instance {
        get {
            if (_instance == null) {
                _instance = new GameObject("UI").AddComponent<UI>();
            }
            return _instance;
        }
    }

    public bool isHD {
        get { return Mathf.Max(Screen.width, Screen.height) >= 960; }
    }

    void Awake() {
        if (_instance == null) {
            _instance = this;
        }
    }
}
