// Stand-in for the sprite UI toolkit's bitmap text: UIText, UITextStyle and UITextInstance (no glyphs drawn).
using System.Collections.Generic;
using UnityEngine;

// A bitmap font. With no glyph table, every character is half the line height wide.
public class UIText
{
    public string fontName;
    public string textureFilename;
    public float lineHeight = 24f;

    public UIText(string fontName, string textureFilename) {
        this.fontName = fontName;
        this.textureFilename = textureFilename;
    }
}

public class UITextStyle
{
    public UIText font;
    public Color color = Color.white;
    public float scale = 1f;
    public float lineHeight;
    public UITextLineWrapMode wrapMode;
    public UITextAlignMode alignMode;
    public UITextVerticalAlignMode verticalAlignMode;
    private TextAnchor _alignment = TextAnchor.UpperLeft;

    public UITextStyle(UIText font) {
        this.font = font;
        lineHeight = font.lineHeight;
    }

    public UITextStyle(UITextStyle style) {
        font = style.font;
        color = style.color;
        scale = style.scale;
        lineHeight = style.lineHeight;
        wrapMode = style.wrapMode;
        _alignment = style._alignment;
        alignMode = style.alignMode;
        verticalAlignMode = style.verticalAlignMode;
    }

    // Sets the horizontal and vertical align modes too.
    public TextAnchor alignment {
        get { return _alignment; }
        set {
            _alignment = value;
            string name = value.ToString();
            alignMode = name.EndsWith("Center") ? UITextAlignMode.Center : name.EndsWith("Right") ? UITextAlignMode.Right : UITextAlignMode.Left;
            verticalAlignMode = name.StartsWith("Middle") ? UITextVerticalAlignMode.Middle : name.StartsWith("Lower") ? UITextVerticalAlignMode.Bottom : UITextVerticalAlignMode.Top;
        }
    }

    public Vector2 sizeForText(string text, float maxWidth) {
        return measure(text, maxWidth, 1f);
    }

    internal Vector2 measure(string text, float maxWidth, float textScale) {
        float charWidth = lineHeight * 0.5f * scale * textScale;
        List<string> lines = wrap(text, maxWidth, charWidth);
        int longest = 0;
        foreach (string line in lines) {
            longest = Mathf.Max(longest, line.Length);
        }
        return new Vector2(longest * charWidth, lines.Count * lineHeight * scale * textScale);
    }

    // Breaks text into lines no wider than maxWidth: at spaces, or inside a word longer than a line.
    // NoWrap keeps each line whole and ClipByChar cuts it at maxWidth.
    private List<string> wrap(string text, float maxWidth, float charWidth) {
        List<string> lines = new List<string>();
        foreach (string paragraph in (text ?? string.Empty).Replace("\r", string.Empty).Split('\n')) {
            int max = charWidth > 0 ? Mathf.Max(1, (int)(maxWidth / charWidth)) : int.MaxValue;
            if (wrapMode == UITextLineWrapMode.NoWrap || maxWidth <= 0 || paragraph.Length <= max) {
                lines.Add(paragraph);
            } else if (wrapMode == UITextLineWrapMode.ClipByChar) {
                lines.Add(paragraph.Substring(0, max));
            } else {
                string rest = paragraph;
                while (rest.Length > max) {
                    int cut = rest.LastIndexOf(' ', max);
                    if (cut <= 0) {
                        cut = max;
                    }
                    lines.Add(rest.Substring(0, cut).TrimEnd());
                    rest = rest.Substring(cut).TrimStart();
                }
                lines.Add(rest);
            }
        }
        return lines;
    }

    // (x, y) is the point the text aligns to, in y-down pixels; width is the wrap width.
    public UITextInstance addTextInstance(UIToolkit manager, string text, float x, float y, float width, int depth) {
        return new UITextInstance(manager, this, text, x, y, width, depth);
    }
}

// A laid-out text: its frame is the measured text block, placed by the style's alignment around
// the point it was created at; changing text or textScale keeps that point.
public class UITextInstance : UIObject
{
    public UISpriteManager manager;
    public List<UISprite> textSprites = new List<UISprite>();
    public Color color;
    private UITextStyle _style;
    private string _text;
    private float _textScale = 1f;
    private float _wrapWidth;
    private Vector2 _size;

    public UITextInstance(UISpriteManager manager, UITextStyle style, string text, float x, float y, float wrapWidth, int depth) {
        this.manager = manager;
        _style = new UITextStyle(style);
        color = style.color;
        _wrapWidth = wrapWidth;
        _text = text ?? string.Empty;
        _size = _style.measure(_text, _wrapWidth, _textScale);
        _position = new Vector3(x - alignOffset().x, -(y - alignOffset().y), depth);
        manager.addElement(this);
    }

    public string text {
        get { return _text; }
        set {
            _text = value ?? string.Empty;
            remeasure();
        }
    }

    public float textScale {
        get { return _textScale; }
        set {
            _textScale = value;
            remeasure();
        }
    }

    public override float width { get { return _size.x; } }
    public override float height { get { return _size.y; } }

    // Left edge of the text.
    public float xPos { get { return _position.x; } }

    private Vector2 alignOffset() {
        float x = _style.alignMode == UITextAlignMode.Center ? _size.x / 2 : _style.alignMode == UITextAlignMode.Right ? _size.x : 0;
        float y = _style.verticalAlignMode == UITextVerticalAlignMode.Middle ? _size.y / 2 : _style.verticalAlignMode == UITextVerticalAlignMode.Bottom ? _size.y : 0;
        return new Vector2(x, y);
    }

    // Keeps the align point, and moves the anchor offsets a container places the text by along.
    private void remeasure() {
        Vector2 before = alignOffset();
        _size = _style.measure(_text, _wrapWidth, _textScale);
        Vector2 shift = before - alignOffset();
        _position = new Vector3(_position.x + shift.x, _position.y - shift.y, _position.z);
        UIAnchorInfo info = anchorInfo;
        info.OffsetX += shift.x;
        info.OffsetY -= shift.y;
        anchorInfo = info;
    }

    public void clear() {
        text = string.Empty;
    }

    public override void destroy() {
        if (manager != null) {
            manager.removeElement(this);
        }
        base.destroy();
    }
}
