/*
 * Builds a container sized to one background sprite, which it adds as its child.
 */
using UnityEngine;

public class UIBackgroundLayout : UIAbstractContainer {
    public UIBackgroundLayout(UIToolkit manager, string filename) : base(UILayoutType.BackgroundLayout) {
        UISprite bg = manager.addSprite(filename, 0, 0, 2);
        base.addChild(bg);
        this._width = bg.width;
        this._height = bg.height;
    }
}
