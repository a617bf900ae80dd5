// The game's GUI particle: place relative to its system and speed in GUI pixels, life in milliseconds, size and colour.
using UnityEngine;

public class GUIParticle
{
	public GUIParticleEmitter emitter;
	public float x, y;
	public float vx, vy;
	public float life, originalLife;
	public float size;
	public Color color = Color.white;

	public void update(int delta)
	{
		life -= delta;
		x += vx * delta / 1000f;
		y += vy * delta / 1000f;
	}
}
