/*
 * Contract for GUI particle emitters: a particle system drives each emitter through update and
 * updateParticle with a time delta, then asks about completion, enablement, texture and drawing
 * flags.
 */
using UnityEngine;

public interface GUIParticleEmitter
{
    void update(GUIParticleSystem system, int delta);

    /** Particle emitter finished emitting
     */
    bool isCompleted();
    
    void isWrapUp();

    /** Update particle.
     */
    void updateParticle(GUIParticle particle, int delta);

    bool isEnabled();
    void setEnabled(bool enabled);
    bool isAdditive();
    Texture2D getImage();

    /** Path oriented particles.
     */
    bool isOriented();

    bool isPoints(GUIParticleSystem system);

    void resetState();
}
