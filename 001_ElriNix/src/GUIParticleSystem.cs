// The game's GUI particle system behind the dialogs' fireworks and rain: emitters and particles at a GUI position, advanced in ms, drawn in OnGUI.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIParticleSystem
{
	// Called once the delay is over and the system starts.
	public EventHandler onStarted;

	List<GUIParticleEmitter> emitters = new List<GUIParticleEmitter>();
	List<GUIParticle> particles = new List<GUIParticle>();
	float x, y;
	float delay;
	bool started = false;
	bool removeCompletedEmitters = true;

	public void addEmitter(GUIParticleEmitter emitter) { emitters.Add(emitter); }
	public GUIParticleEmitter getEmitter(int index) { return emitters[index]; }

	public void setPosition(float x, float y)
	{
		this.x = x;
		this.y = y;
	}
	public float getPositionX() { return x; }
	public float getPositionY() { return y; }

	// Seconds to wait before the system starts.
	public void setDelay(float delay) { this.delay = delay; }
	public bool isWaiting() { return !started; }
	public void setRemoveCompletedEmitters(bool remove) { removeCompletedEmitters = remove; }

	// Back to the start: no particles, emitters from the beginning, waiting again.
	public void reset()
	{
		particles.Clear();
		foreach (GUIParticleEmitter e in emitters)
			e.resetState();
		started = false;
	}

	public bool isCompleted()
	{
		if (!started || particles.Count > 0)
			return false;
		foreach (GUIParticleEmitter e in emitters)
			if (!e.isCompleted())
				return false;
		return true;
	}

	public GUIParticle getNewParticle(GUIParticleEmitter emitter, float life)
	{
		GUIParticle p = new GUIParticle();
		p.emitter = emitter;
		p.life = life;
		p.originalLife = life;
		particles.Add(p);
		return p;
	}

	public void update(int delta)
	{
		if (!started)
		{
			delay -= delta / 1000f;
			if (delay > 0)
				return;
			started = true;
			if (onStarted != null)
				onStarted(this, EventArgs.Empty);
		}
		for (int i = emitters.Count - 1; i >= 0; i--)
		{
			if (emitters[i].isEnabled())
				emitters[i].update(this, delta);
			if (removeCompletedEmitters && emitters[i].isCompleted())
				emitters.RemoveAt(i);
		}
		for (int i = particles.Count - 1; i >= 0; i--)
		{
			GUIParticle p = particles[i];
			p.update(delta);
			if (p.life <= 0)
				particles.RemoveAt(i);
			else
				p.emitter.updateParticle(p, delta);
		}
	}

	public void render()
	{
		Color old = GUI.color;
		foreach (GUIParticle p in particles)
		{
			Texture2D image = p.emitter.getImage();
			if (image == null)
				continue;
			GUI.color = p.color;
			GUI.DrawTexture(new Rect(x + p.x - p.size / 2, y + p.y - p.size / 2, p.size, p.size), image);
		}
		GUI.color = old;
	}
}
