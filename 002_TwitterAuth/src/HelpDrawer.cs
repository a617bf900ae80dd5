/*
 * Draws a resizable help window from one panel texture, loaded on first use and kept in a static
 * field. A center region cut from the texture is tiled over the interior. Border pieces are then
 * copied from the texture's edges onto the window's edges, after the center so they lie on top.
 * Both drawing steps return at once unless the current GUI event is Repaint.
 */
using UnityEngine;
using System;

public class HelpDrawer {
    public static Texture helpPanel;
    public static void DrawHelpWindow(Rect rc){
        if (helpPanel == null)
            helpPanel = Core.loadTexture("GUI/panels/helpPanel");

        // Truncates position and size to whole pixels, so the integer tile sizes computed later
        // line up with the rect.
        rc = new Rect((int)rc.x, (int)rc.y, (int)rc.width, (int)rc.height);

        float lm = 7;
        float tm = 7;
        float rm = 7;
        float bm = 7;

        // Pixel region of the texture, measured from its top-left, that serves as the interior
        // tile.
        Rect centerPixel = new Rect(32, 34, 181, 172);

        // Arguments bind by position to (lm, tm, rm, bm); every margin is 7, so each side gets 7.
        DrawWindowCenter(helpPanel, rc, rm, lm, bm, tm, centerPixel, true);

        float l_w = 30f;
        float r_w = 30f;
        float b_h = 16f;
        

        float t_h = 16f;

        // Binds by position to (lw, th, rw, bh), giving lw = 16, th = 30, rw = 16 and bh = 30.
        DrawWindowBorder(helpPanel, rc, t_h, l_w, b_h, r_w);
    }

    /// <summary>
    /// Shrinks rc by the margins. When tiling, it uses the rounded number of tiles that fit, at
    /// least one per axis, and widens each tile to ceil(inner / count) so the tiles cover the area.
    /// It then shifts the start back by half the overshoot. For an inner width of 387 and a
    /// 181-pixel tile: round(2.14) = 2 tiles of ceil(193.5) = 194, the overshoot term is 388 - 387
    /// + 1 = 2, and lm moves back 1 pixel.
    /// </summary>
    static void DrawWindowCenter(Texture tex, Rect rc, float lm, float tm, float rm,float bm, Rect centerPixels, bool tile)
	{
		if (!Event.current.type.Equals(EventType.Repaint)) return;

		int elementWidth = (int)centerPixels.width;
		int elementHeigth = (int)centerPixels.height;

        Rect centerElement = Functions.PixelsToUV(centerPixels, tex);
        Rect windowRectWithoutChromeHeigth = new Rect(rc.x + lm, rc.y + tm, rc.width - lm - rm, rc.height - tm - bm);

		if (tile)
		{
			int tileXCount = (int)Mathf.Round(windowRectWithoutChromeHeigth.width / elementWidth);
			int tileYCount = (int)Mathf.Round(windowRectWithoutChromeHeigth.height / elementHeigth);

			if (tileXCount < 1)	tileXCount = 1;
			if (tileYCount < 1)	tileYCount = 1;

			elementWidth = (int)Mathf.Ceil(windowRectWithoutChromeHeigth.width / tileXCount);
			elementHeigth = (int)Mathf.Ceil(windowRectWithoutChromeHeigth.height / tileYCount);

			lm -= (elementWidth * tileXCount - (int)windowRectWithoutChromeHeigth.width + 1) / 2;
			tm -= (elementHeigth * tileYCount - (int)windowRectWithoutChromeHeigth.height + 1) / 2;

            windowRectWithoutChromeHeigth = new Rect(rc.x + lm, rc.y + tm, elementWidth * tileXCount, elementHeigth * tileYCount);

			for (int i = 0; i < tileXCount; i++)
			{
				for (int j = 0; j < tileYCount; j++)
				{
					Rect rcChild = new Rect(windowRectWithoutChromeHeigth.x + i * elementWidth, windowRectWithoutChromeHeigth.y + j * elementHeigth, elementWidth, elementHeigth);
                    // The source rect is in UV, and the zero borders make each tile a plain
                    // stretch of that region.
                    Graphics.DrawTexture(rcChild, tex, centerElement, 0, 0, 0, 0);
				}
			}
		}
		else
		{                        
			Graphics.DrawTexture(windowRectWithoutChromeHeigth, tex, centerElement, 0, 0, 0, 0);
		}
	}

    /// <summary>
    /// The top corners take the left and right halves of the top th rows, with lw- and rw-wide
    /// blocks from the next th rows beneath them; the bottom mirrors this from the last 2*bh rows.
    /// Side columns between 2*th and tex.height - 2*bh stretch to the window height. An 8-pixel
    /// middle strip fills the gap between halves, which is rc.width - tex.width wide, so rc must be
    /// at least as wide as the texture.
    /// </summary>
    static void DrawWindowBorder(Texture tex, Rect rc, float lw, float th, float rw, float bh)
	{
		if (!Event.current.type.Equals(EventType.Repaint)) return;

        Rect rcCenterTopPixels = new Rect(0, 0, tex.width / 2, th);
        Rect rcLeftTopPixels   = new Rect(0, th, lw, th);

        Graphics.DrawTexture(new Rect(rc.xMin + rcCenterTopPixels.x, rc.yMin + rcCenterTopPixels.y, rcCenterTopPixels.width, rcCenterTopPixels.height), tex, Functions.PixelsToUV(rcCenterTopPixels, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMin + rcLeftTopPixels.x, rc.yMin + rcLeftTopPixels.y, rcLeftTopPixels.width, rcLeftTopPixels.height), tex, Functions.PixelsToUV(rcLeftTopPixels, tex), 0, 0, 0, 0);

        Rect rcCenterBottomPixels = new Rect(tex.width / 2, 0, tex.width / 2, th);
        Rect rcRightBottomPixels  = new Rect(tex.width - rw, th, rw, th);
        Graphics.DrawTexture(new Rect(rc.xMax - rcCenterBottomPixels.width, rc.yMin + rcCenterBottomPixels.y, rcCenterBottomPixels.width, rcCenterBottomPixels.height), tex, Functions.PixelsToUV(rcCenterBottomPixels, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMax - rcRightBottomPixels.width, rc.yMin + rcRightBottomPixels.y, rcRightBottomPixels.width, rcRightBottomPixels.height), tex, Functions.PixelsToUV(rcRightBottomPixels, tex), 0, 0, 0, 0);

        Rect rcCenterBottomPixelsBottom = new Rect(0, tex.height - bh, tex.width / 2, bh);
        Rect rcLeftBottomPixels         = new Rect(0, tex.height - 2 * bh, lw, bh);
        Graphics.DrawTexture(new Rect(rc.xMin + rcCenterBottomPixelsBottom.x, rc.yMax - bh, rcCenterBottomPixelsBottom.width, rcCenterBottomPixelsBottom.height), tex, Functions.PixelsToUV(rcCenterBottomPixelsBottom, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMin + rcLeftBottomPixels.x, rc.yMax - 2*bh, rcLeftBottomPixels.width, rcLeftBottomPixels.height), tex, Functions.PixelsToUV(rcLeftBottomPixels, tex), 0, 0, 0, 0);


        Rect rcCenterBottomPixelsRight = new Rect(tex.width / 2, tex.height - bh, tex.width / 2, bh);
        Rect rcRightBottomPixelsRight  = new Rect(tex.width - rw, tex.height - 2 * bh, rw, bh);
        Graphics.DrawTexture(new Rect(rc.xMax - rcCenterBottomPixelsRight.width, rc.yMax - bh, rcCenterBottomPixelsRight.width, rcCenterBottomPixelsRight.height), tex, Functions.PixelsToUV(rcCenterBottomPixelsRight, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMax - rcRightBottomPixelsRight.width, rc.yMax - 2 * bh, rcRightBottomPixelsRight.width, rcRightBottomPixelsRight.height), tex, Functions.PixelsToUV(rcRightBottomPixelsRight, tex), 0, 0, 0, 0);

        Rect rcLeftPixels  = new Rect(0, 2*th, lw,  tex.height - 2 * th - 2 * bh);
        Rect rcRightPixels = new Rect(tex.width - rw, 2*th, rw, tex.height - 2 * th - 2 * bh);
        Graphics.DrawTexture(new Rect(rc.xMin + rcLeftPixels.x, rc.yMin + rcLeftPixels.y, rcLeftPixels.width, rc.height - 2 * th - 2 * bh), tex, Functions.PixelsToUV(rcLeftPixels, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMax - rcRightPixels.width, rc.yMin + rcRightPixels.y, rcRightPixels.width, rc.height - 2 * th - 2 * bh), tex, Functions.PixelsToUV(rcRightPixels, tex), 0, 0, 0, 0);

        Rect halftopSpace    = new Rect(tex.width / 2 - 4, 0, 8, th);
        Rect halfBottomSpace = new Rect(tex.width / 2 - 4, tex.height - bh, 8, bh);
        Graphics.DrawTexture(new Rect(rc.xMin + tex.width / 2, rc.yMin + halftopSpace.y, rc.width - tex.width, halftopSpace.height), tex, Functions.PixelsToUV(halftopSpace, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMin + tex.width / 2, rc.yMax - halfBottomSpace.height, rc.width - tex.width, halfBottomSpace.height), tex, Functions.PixelsToUV(halfBottomSpace, tex), 0, 0, 0, 0);
	}
}
