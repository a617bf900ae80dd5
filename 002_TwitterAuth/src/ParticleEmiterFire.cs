using UnityEngine;

public class ParticleEmiterFire : MonoBehaviour { 

    private double startFireTime;
    private ParticleEmitter pe;
    private bool isActive;

    public FireWorkType type;

    // Use this for set type of the ParticleEmiter
    public void setType(FireWorkType _type)
    { 
        type = _type;
    }

    // Use this for get type of the ParticleEmiter
    public FireWorkType getType() { return type; }
 
    void Start()
    {
        pe = (ParticleEmitter)this.GetComponent("EllipsoidParticleEmitter"); 
        // Automatic emission is turned off, so particles appear only as the bursts from Emit.
        pe.emit = false; 
        shot();
    }

    /* Particle active */
    public void shot()
    {
        startFireTime = Core.getTime();
        SoundManagerController.PlaySound(SoundType.onFireworks);
        pe.Emit();
        isActive = true;
    }

    //notes: dont destroy self because then the Start will never be executed again
    public void stop()
    {
        if (pe == null)
        {
            pe = (ParticleEmitter)this.GetComponent("EllipsoidParticleEmitter");
        }
        ParticleController.destroyFireWork(this.gameObject);
        isActive = false;

        // The emitter is parked far outside the particle camera's view.
        this.transform.position = new Vector3(10000, 0, 0);
    }
       
    void Update()
    {
        if (!isActive) return;
        // After 1000 units of Core.getTime, the emitter goes back to the pool for reuse.
        if (startFireTime + 1000 < Core.getTime())
        {
            ParticleController.destroyFireWork(this.gameObject);
            isActive = false;
        }
    }
}
