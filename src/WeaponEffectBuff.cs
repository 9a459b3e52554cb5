/*
 * Base for effects that set a timed buff. It adds an int duration, saved and loaded right after
 * chance.
 */
using UnityEngine;

public class WeaponEffectBuff : WeaponEffect
{
    [SerializeField]
    protected int duration;
    
    public WeaponEffectBuff() { }
    
    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(duration);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        duration = reader.Read<int>();
    }
}
