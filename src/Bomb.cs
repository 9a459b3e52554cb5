/*
 * Throwable, stackable bomb item whose design data chooses how it is set off. A throw that ends in
 * an interaction plants it. Then, by the trigger string, it explodes at once ("drop"), when it
 * lands on a cell holding another character ("hit"), or after a delay in world time ("timing");
 * for the delay it joins the turn manager and ticks in doTurn. A non-hero stepping on any planted
 * bomb also sets it off. Exploding runs doExplosion, which subclasses override, and then removes
 * and destroys the object.
 */
using System;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class BombDesign : ItemDesign
{
    public string damage;
    public int range;
    public string shape;
    public int time;
    public string trigger;
    public string effect;
    public string sound;
}

public class Bomb : Item, IStackable
{
    public enum BombState
    {
        Idle,
        Planted,
        Exploded
    }

    public enum ExplodeShape
    {
        Square,
        Cross
    }

    public enum EffectType
    {
        None,
        Explosion,
        HolyExplosion,
        Liquid,
        Hit,
        Bloodlust,
        Fire,
        CampExplosion
    }

    protected DamageFormular damageFormular;
    protected int time;
    protected int plantTime;
    protected BombDesign bombDesign;
    private EffectType effectType;

    private BombState state;
    private AudioSource beepSoundSource;

    private Sequence flickSeq;

    public override bool initDesign(ActorDesign design)
    {
        base.initDesign(design);
        this.bombDesign = design as BombDesign;
        // The design's damage string becomes a formula here. Explosions roll damage from it and
        // getFullDesc shows its description.
        this.damageFormular = new DamageFormular(this.bombDesign.damage);
        this.time = this.bombDesign.time;
        // Effect strings with no case here leave effectType unchanged, which is None for a fresh
        // bomb.
        switch (this.bombDesign.effect)
        {
            case "explosion":
                effectType = EffectType.Explosion;
                break;
            case "holy_explosion":
                effectType = EffectType.HolyExplosion;
                break;
            case "liquid":
                effectType = EffectType.Liquid;
                break;
            case "hit":
                effectType = EffectType.Hit;
                break;
            case "fire":
                effectType = EffectType.Fire;
                break;
        }
        return true;
    }

    /// <summary>
    /// Any shape string other than "cross", including null, falls through the default label to
    /// Square.
    /// </summary>
    protected ExplodeShape getShape()
    {
        switch (bombDesign.shape)
        {
            default:
            case "square":
                return ExplodeShape.Square;
            case "cross":
                return ExplodeShape.Cross;
        }
    }

    public override string getFullDesc()
    {
        return GLog.format(Design.T("DAMAGE") + ": " + damageFormular.getDesc(), GLog.TextStyle.Important) + "\n" + base.getFullDesc();
    }

    public override bool doTurn()
    {
        var r = base.doTurn();
        if (!r) return false;
        spendTime(Design.TICK);
        // Only timing bombs explode here. With plantTime 1000 and time 3000, the first turn whose
        // myTime reaches 4000 sets it off. Every path ends the turn.
        if (bombDesign.trigger == "timing" && myTime >= plantTime + time)
        {
            explode();
            endMyTurn();
            return true;
        }
        else
        {
            endMyTurn();
        }
        return r;
    }

    protected override void onThrowComplete(Actor who, bool interact)
    {
        base.onThrowComplete(who, interact);
        // The base throw handling may already have destroyed the bomb, so planting stops here.
        if (hasDestroyed) return;
        if (interact)
        {
            // This is set for every trigger. A "hit" bomb that lands with no other character on
            // its cell therefore stays planted and can still go off when stepped on.
            state = BombState.Planted;
            if (bombDesign.trigger == "timing")
            {
                world.turnManager.addUnit(this, true);
                // plantTime is the world time at planting, and doTurn measures the fuse from it.
                plantTime = world.turnManager.getWorldTime();
                playPlantedAnim();
            }
            else if (bombDesign.trigger == "drop")
            {
                explode();
            }
            else if (bombDesign.trigger == "trample")
            {
                playPlantedAnim();
            }
            else if (bombDesign.trigger == "hit")
            {
                // Explodes only if a character other than the thrower occupies the landing cell.
                var a = world.findActor(pos);
                if (a != null && a is Character && a != who)
                {
                    explode();
                }
            }
        }
    }

    protected virtual void doExplosion(EffectType effectType)
    {
        // Default explosion: damage is rolled once and handed to the world along with the range,
        // shape and effect type.
        world.onExplosion(this, pos, bombDesign.range, getShape(), damageFormular.rollBombDamage(), effectType);        
    }

    protected virtual void explode()
    {
        doExplosion(effectType);
        // Only timing bombs were added to the turn manager, so only they are removed.
        if (bombDesign.trigger == "timing")
            world.turnManager.removeUnit(this);        
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(this.bombDesign.sound);
        state = BombState.Exploded;
        world.removeItem(this);
        DestroyGO();
    }

    protected void playPlantedAnim()
    {
        // Loops two 0.1-second fades, to half opacity and back, with no end (-1 loops) until the
        // sequence is killed on pickup or trample.
        flickSeq = DOTween.Sequence();
        flickSeq.Append(spriteRenderer.DOFade(0.5f, 0.1f));
        flickSeq.Append(spriteRenderer.DOFade(1, 0.1f));
        flickSeq.SetLoops(-1);

        // The beep source is kept so that pickup and stepping can stop it.
        beepSoundSource = SingletonMonoBehaviour<AudioManager>.Instance.PlaySEonObject(this.gameObject, "Beep_GrenadeBombTimer1");
    }

    public override void onPickup(Character owner)
    {
        base.onPickup(owner);
        if (beepSoundSource)
            beepSoundSource.Stop();
        // A planted bomb picked up again is defused: it would otherwise go off inside the bag.
        if (state == BombState.Planted)
        {
            if (flickSeq != null) flickSeq.Kill();
            if (bombDesign.trigger == "timing") world.turnManager.removeUnit(this);
            state = BombState.Idle;
        }
    }

    public override void stepOnByChar(Character ch)
    {
        base.stepOnByChar(ch);
        // The beep stops even when a hero steps on the bomb, though the bomb stays planted.
        if (beepSoundSource)
            beepSoundSource.Stop();
        if (state == BombState.Planted)
        {
            // A hero never sets off a planted bomb by stepping on it.
            if (ch is Hero) return;
            flickSeq.Kill();
            explode();
            // Extra effects are picked by the GameObject name, not the design: "Trap" stuns, and
            // "Glue" halves speed for 8000.
            if (name == "Trap")
            {
                var buff = ch.addBuff(Buff.BuffType.Stun);
                buff.apply();
            }
            else if (name == "Glue")
            {
                var buff = ch.addBuff(Buff.BuffType.Speed) as BuffSpeed;
                buff.deltaSpeedRate = -0.5f;
                buff.duration = 8000;
                buff.apply();
            }
        }
    }

    public override void save(ES2Writer writer)
    {
        base.save (writer);
        // load reads these fields back in this same order after the base data, so a change to one
        // side needs the same change to the other.
        writer.Write(time);
        writer.Write(plantTime);
        writer.Write(state);
        writer.Write(effectType);
    }

    public override void load(ES2Reader reader)
    {
        base.load (reader);
        time = reader.Read<int>();
        plantTime = reader.Read<int>();
        state = reader.Read<BombState>();
        effectType = reader.Read<EffectType>();
    }
    
}
