// The game's particle emitter set up from a resource (see GUIParticleIO): bursts of particles for a while, then completes.
using UnityEngine;

public class GUIConfigurableEmitter : GUIParticleEmitter
{
	public class Range
	{
		public float min, max;

		public Range(float min, float max)
		{
			this.min = min;
			this.max = max;
		}

		public float random()
		{
			return Random.Range(min, max);
		}
	}

	public string name;
	public Texture2D image;
	// Particles per burst, milliseconds between bursts (0: a single burst) and how long bursts go on.
	public Range spawnCount = new Range(1, 1);
	public Range spawnInterval = new Range(0, 0);
	public float length = 1000f;
	// Each particle: life in ms, size in pixels, speed in pixels a second, direction in degrees (0 right, 90 down),
	// start offset from the system's position.
	public Range initialLife = new Range(1000, 1000);
	public Range initialSize = new Range(8, 8);
	public Range speed = new Range(0, 0);
	public Range angle = new Range(0, 360);
	public Range xOffset = new Range(0, 0);
	public Range yOffset = new Range(0, 0);
	// Pixels a second squared, downwards.
	public float gravity = 0f;
	// The colour goes from startColor to endColor over a particle's life.
	public Color startColor = Color.white;
	public Color endColor = Color.white;
	public bool additive = false;

	bool enabled = true;
	bool wrappedUp = false;
	float elapsed;
	float nextSpawn;

	public GUIConfigurableEmitter(string name)
	{
		this.name = name;
	}

	public void update(GUIParticleSystem system, int delta)
	{
		if (isCompleted())
			return;
		elapsed += delta;
		nextSpawn -= delta;
		if (nextSpawn > 0)
			return;
		int count = (int)spawnCount.random();
		for (int i = 0; i < count; i++)
		{
			GUIParticle p = system.getNewParticle(this, initialLife.random());
			float a = angle.random() * Mathf.PI / 180f;
			float s = speed.random();
			p.x = xOffset.random();
			p.y = yOffset.random();
			p.vx = Mathf.Cos(a) * s;
			p.vy = Mathf.Sin(a) * s;
			p.size = initialSize.random();
			p.color = startColor;
		}
		nextSpawn = spawnInterval.random();
		if (nextSpawn <= 0)
			wrappedUp = true;
	}

	public bool isCompleted()
	{
		return wrappedUp || elapsed >= length;
	}

	// Stops emitting; the particles out live on.
	public void isWrapUp()
	{
		wrappedUp = true;
	}

	public void updateParticle(GUIParticle particle, int delta)
	{
		particle.vy += gravity * delta / 1000f;
		float t = particle.originalLife > 0 ? 1f - particle.life / particle.originalLife : 1f;
		particle.color = new Color(Mathf.Lerp(startColor.r, endColor.r, t), Mathf.Lerp(startColor.g, endColor.g, t),
			Mathf.Lerp(startColor.b, endColor.b, t), Mathf.Lerp(startColor.a, endColor.a, t));
	}

	public bool isEnabled() { return enabled; }
	public void setEnabled(bool enabled) { this.enabled = enabled; }
	public bool isAdditive() { return additive; }
	public Texture2D getImage() { return image; }
	// Particles are drawn upright with the image, not turned along their path nor as points.
	public bool isOriented() { return false; }
	public bool isPoints(GUIParticleSystem system) { return false; }

	public void resetState()
	{
		elapsed = 0;
		nextSpawn = 0;
		wrappedUp = false;
		enabled = true;
	}
}
