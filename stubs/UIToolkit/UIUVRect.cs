// Stand-in for the sprite UI toolkit's frame types: UV rects, texture-sheet frames and anchor offsets.
using UnityEngine;

public struct UIUVRect
{
    public Vector2 lowerLeftUV;
    public Vector2 uvDimensions;

    public UIUVRect(Rect pixels, Vector2 textureSize) : this((int)pixels.x, (int)pixels.y, (int)pixels.width, (int)pixels.height, textureSize) {
    }

    // x, y count pixels from the texture's top-left corner; UVs count from its bottom-left.
    public UIUVRect(int x, int y, int w, int h, Vector2 textureSize) {
        lowerLeftUV = new Vector2(x / textureSize.x, 1f - (y + h) / textureSize.y);
        uvDimensions = new Vector2(w / textureSize.x, h / textureSize.y);
    }

    public float getWidth(Vector2 textureSize) {
        return Mathf.Abs(uvDimensions.x) * textureSize.x;
    }

    public float getHeight(Vector2 textureSize) {
        return Mathf.Abs(uvDimensions.y) * textureSize.y;
    }

    public void flipHorizontally() {
        lowerLeftUV.x += uvDimensions.x;
        uvDimensions.x = -uvDimensions.x;
    }

    // Keeps width x height pixels of the frame: its left part when keepLeft, else its right part;
    // the top edge stays in place.
    public UIUVRect rectClippedToBounds(float width, float height, bool keepLeft, Vector2 textureSize) {
        UIUVRect r = this;
        float w = width / textureSize.x * Mathf.Sign(uvDimensions.x);
        if (!keepLeft) {
            r.lowerLeftUV.x = lowerLeftUV.x + uvDimensions.x - w;
        }
        r.uvDimensions.x = w;
        r.lowerLeftUV.y = lowerLeftUV.y + uvDimensions.y - height / textureSize.y;
        r.uvDimensions.y = height / textureSize.y;
        return r;
    }
}

// One named frame of a texture sheet: frame is its pixel rect on the sheet, spriteSourceSize the
// trimmed part inside the untrimmed image of sourceSize.
public class UITextureInfo
{
    public UIUVRect uvRect;
    public Rect frame;
    public Rect spriteSourceSize;
    public Vector2 sourceSize;
}

// Offsets of an object from its container's origin, in position units (y up).
public struct UIAnchorInfo
{
    public float OffsetX;
    public float OffsetY;
}
