/// <summary>
/// Builds a configurable emitter from a name.
/// </summary>
public interface GUIConfigurableEmitterFactory
{
    /** Create emitter for configurable... */

    GUIConfigurableEmitter createEmitter(string name);
}
