// The game's helpers for sprite UI frames.
using UnityEngine;

public static class UIExtensions
{
	// The frame pulled in by "by" pixels on every side, so the edge texels of its neighbours on the sheet do not bleed in.
	public static UIUVRect Deflate(UIUVRect uv, Vector2 by, Vector2 textureSize)
	{
		float dx = by.x / textureSize.x * Mathf.Sign(uv.uvDimensions.x);
		float dy = by.y / textureSize.y * Mathf.Sign(uv.uvDimensions.y);
		uv.lowerLeftUV = new Vector2(uv.lowerLeftUV.x + dx, uv.lowerLeftUV.y + dy);
		uv.uvDimensions = new Vector2(uv.uvDimensions.x - 2 * dx, uv.uvDimensions.y - 2 * dy);
		return uv;
	}
}
