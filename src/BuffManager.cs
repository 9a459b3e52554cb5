/*
 * Gives a Character timed status effects: a factory maps each BuffType to a subclass, and each
 * subclass sets a default duration and type in its constructor. setupFromBuffDesc can replace
 * those defaults and read one parameter, and apply stamps the start time and usually shows a HUD
 * icon. Each later check call returns true once the buff has run its duration, while effect is a
 * per-tick hook and onDestroy does cleanup. Time always comes from owner.getMyTime(). Save writes
 * duration and start time, and subclasses append their own fields that load must read back in the
 * same order.
 */
using UnityEngine;

/// <summary>
/// Base timed effect: by itself it only expires after duration units of owner time; subclasses add
/// icons, parameters and visuals.
/// </summary>
public class Buff {
	public enum BuffType
	{
		Stun,
		Freeze,
		AC,
		Speed,
		Attack,
		HP,
		Infect,
		CanInfect,
		FireDebuff,
		PoisonDebuff,
		CorrosionDebuff,
	}
	/// <summary>
	/// Set to a default by subclass constructors, replaced by setupFromBuffDesc, and scaled by
	/// debuff resistance in stun and freeze.
	/// </summary>
	public int duration;
	protected string desc;
	/// <summary>
	/// Set only in apply; until then it is 0, so check would measure from owner time zero.
	/// </summary>
	public int startTime;
	public Character owner;
	protected BuffType buffType;

	public Buff(Character _owner){
		owner = _owner;
	}
	
	/// <summary>
	/// Every enum member has a case, so the null return and error log only happen for an int cast
	/// outside the enum; the buff returned still carries constructor defaults and has not been
	/// applied.
	/// </summary>
	static public Buff createBuff(Character _owner, BuffType t) {
		Buff b;
		switch (t) {
		case BuffType.Stun:		b = new BuffStun(_owner);		break;
		case BuffType.Freeze:	b = new BuffFreeze(_owner);		break;
		case BuffType.AC:		b = new BuffAC(_owner);			break;
		case BuffType.Speed:	b = new BuffSpeed(_owner);		break;
		case BuffType.Attack:	b = new BuffAttack(_owner);		break;
		case BuffType.HP:		b = new BuffHP(_owner);			break;
		case BuffType.Infect:	b = new BuffInfected(_owner);	break;
		case BuffType.CanInfect:	b = new BuffCanInfect(_owner);						break;
		case BuffType.FireDebuff:	b = new DebuffFire(_owner);			break;
		case BuffType.PoisonDebuff:	b = new DebuffPoison(_owner);		break;
		case BuffType.CorrosionDebuff:	b = new DebuffCorrosion(_owner);	break;
		default:
			b = null;
			Debug.LogError("can't create Buff of type: "+t);
			break;
		}
		return b;
	}
	public BuffType getBuffType(){
		return buffType;
	}
	/// <summary>
	/// Overrides the constructor's duration and type; subclasses call this first, then read
	/// desc.param1 into their own parameter.
	/// </summary>
	public virtual void setupFromBuffDesc(BuffDesc desc){
		this.duration = desc.duration;
		this.buffType = desc.buffType;
	}
	/// <summary>
	/// Backdates the start by one Design.TICK so the tick in which the buff lands already counts
	/// toward duration; it must run before check, which measures from startTime.
	/// </summary>
	public virtual void apply() {
		startTime = owner.getMyTime()-Design.TICK;
	}
	public virtual void onDestroy(){
	}
	/// <summary>
	/// True once elapsed owner time reaches duration, e.g. startTime 1000 and duration 3000 expire
	/// at time 4000; subclasses hide icons and visuals on that same call.
	/// </summary>
	public virtual bool check(){
		return (owner.getMyTime() - startTime >= duration);
	}
	public virtual void effect(){

	}
	
	/// <summary>
	/// The buff type is not written, so the reader must rebuild the right subclass before load, and
	/// load reads fields in this exact order.
	/// </summary>
	public virtual void save(ES2Writer writer)
    {
        writer.Write(this.duration);
        writer.Write(this.startTime);
    }

    public virtual void load(ES2Reader reader)
    {
		this.duration= reader.Read<int>();
		this.startTime= reader.Read<int>();
    }

}

public class BuffStun : Buff {
	public BuffStun(Character _owner):base(_owner){
		duration = 3000;
		buffType = BuffType.Stun;
	}

	/// <summary>
	/// Resistance shortens the stun after base.apply: resistance 0.25 turns 3000 into
	/// RoundToInt(0.75 × 3000) = 2250.
	/// </summary>
	public override void apply(){
		{
			base.apply();
			owner.getHUD().showBuffIcon(buffType,true);
			duration = Mathf.RoundToInt( (1.0f-owner.getDebuffResistance())*duration );
		}
	}
	public override bool check(){
		if(base.check()){
			owner.getHUD().hideBuffIcon(buffType);
			return true;
		}
		return false;
	}
}
public class BuffFreeze : Buff {
	/// <summary>
	/// Visual spawned in apply and trashed on expiry in check or in onDestroy; stays null if apply
	/// never ran.
	/// </summary>
	GameObject  effectObj = null;
	public BuffFreeze(Character _owner):base(_owner) {
		duration = 8000;
		buffType = BuffType.Freeze;
	}
	public override void onDestroy(){
		destroyEffect();
	}
	public override void apply(){
		{
			base.apply();
			owner.getHUD().showBuffIcon(buffType,true);
			duration = Mathf.RoundToInt( (1.0f-owner.getDebuffResistance())*duration );
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("icebolt");
			effectObj = World.instance.effects.freeze(owner.transform);
		}
	}
	/// <summary>
	/// Unity's object truth test skips a null or destroyed effect object.
	/// </summary>
	void destroyEffect(){
		if(effectObj){
			effectObj.GetComponent<TrashSelf>().SelfTrash();
		}
	}
	public override bool check(){
		if(base.check()){
			owner.getHUD().hideBuffIcon(buffType);
			destroyEffect();
			return true;
		}
		return false;
	}
}
public class BuffAC : Buff {
	/// <summary>
	/// Whole-number change rounded from desc.param1; the second showBuffIcon argument is true only
	/// when it is above zero.
	/// </summary>
	public int deltaAC;
	public BuffAC(Character _owner):base(_owner) {
		duration = 5000;
		desc = " is stunned.";
		buffType = BuffType.AC;
	}
	public override void setupFromBuffDesc(BuffDesc desc){
		base.setupFromBuffDesc(desc);
		deltaAC = Mathf.RoundToInt( desc.param1 );
	}
	public override void apply(){
		base.apply();
		owner.getHUD().showBuffIcon(buffType, deltaAC>0);
	}
	public override bool check(){
		if(base.check()){
			owner.getHUD().hideBuffIcon(buffType);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Appends deltaAC after the base fields; load reads it back at the same position as an int.
	/// </summary>
	public override void save(ES2Writer writer)
    {
		base.save(writer);
		writer.Write(this.deltaAC);
	}
	public override void load(ES2Reader reader)
    {
		base.load(reader);
		this.deltaAC = reader.Read<int>();
	}
}
public class BuffSpeed : Buff {
	/// <summary>
	/// Kept only when setupFromBuffDesc is not called; otherwise desc.param1 replaces it.
	/// </summary>
	public float deltaSpeedRate=-0.4f;
	public BuffSpeed(Character _owner):base(_owner) {
		duration = 5000;
		buffType = BuffType.Speed;
	}
	public override void setupFromBuffDesc(BuffDesc desc){
		base.setupFromBuffDesc(desc);
		deltaSpeedRate = desc.param1;
	}
	public override void apply(){
		base.apply();
		owner.getHUD().showBuffIcon(buffType, deltaSpeedRate>0);
	}
	public override bool check(){
		if(base.check()){
			owner.getHUD().hideBuffIcon(buffType);
			return true;
		}
		return false;
	}

	public override void save(ES2Writer writer)
    {
		base.save(writer);
        writer.Write(this.deltaSpeedRate);
    }

	public override void load(ES2Reader reader)
    {
		base.load(reader);
    	deltaSpeedRate = reader.Read<float>();
    }
}
public class BuffAttack : Buff {
	public float deltaAttackRate;
	public BuffAttack(Character _owner):base(_owner) {
		duration = 5000;
		buffType = BuffType.Attack;
	}
	public override void setupFromBuffDesc(BuffDesc desc){
		base.setupFromBuffDesc(desc);
		deltaAttackRate = desc.param1;
	}
	public override void apply(){
		base.apply();
		owner.getHUD().showBuffIcon(buffType, deltaAttackRate>0);
	}
	public override bool check(){
		if(base.check()){
			owner.getHUD().hideBuffIcon(buffType);
			return true;
		}
		return false;
	}

	public override void save(ES2Writer writer)
    {
		base.save(writer);
        writer.Write(this.deltaAttackRate);
    }

	public override void load(ES2Reader reader)
    {
		base.load(reader);
    	deltaAttackRate = reader.Read<float>();
    }
}
public class BuffHP : Buff {
	/// <summary>
	/// Declared float but set from a rounded param1, e.g. 2.6 becomes 3; its sign picks damage or
	/// healing in effect.
	/// </summary>
	public float deltaHP;
	public BuffHP(Character _owner):base(_owner) {
		duration = 10000;
		buffType = BuffType.HP;
	}
	public override void setupFromBuffDesc(BuffDesc desc){
		base.setupFromBuffDesc(desc);
		deltaHP = Mathf.RoundToInt(desc.param1);
	}
	public override void apply(){
		base.apply();
		owner.getHUD().showBuffIcon(buffType, deltaHP>0);
	}
	public override bool check(){
		if(base.check()){
			owner.getHUD().hideBuffIcon(buffType);
			return true;
		}
		return false;
	}
	/// <summary>
	/// A negative deltaHP becomes a positive Damage amount, e.g. -5 deals 5 and plays a hit sound;
	/// zero does nothing. The debuff subclasses inherit this.
	/// </summary>
	public override void effect(){
		base.effect();
		if (deltaHP < 0) {
			owner.damage (new Damage (-deltaHP, false, Damage.DamageType.Attack), null);
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("hit_byMob");
		} else if (deltaHP > 0) {
			owner.addHP (deltaHP);
		}
	}
	public override void save(ES2Writer writer)
    {
		base.save(writer);
        writer.Write(this.deltaHP);
    }

	public override void load(ES2Reader reader)
    {
		base.load(reader);
    	deltaHP = reader.Read<float>();
    }
}
public class BuffInfected : Buff {
	/// <summary>
	/// Holds only the source character's ID so it survives save and load; Ref resolves it, giving
	/// null if that character is not registered.
	/// </summary>
	public ObjRef srcCharRef = new ObjRef();
	public BuffInfected(Character _owner):base(_owner) {
		duration = 6000;
		buffType = BuffType.Infect;
	}
	public override void apply(){
		{
			base.apply();
			owner.getHUD().showBuffIcon(buffType,true);
		}
	}
	public override bool check(){
		if(base.check()){
			owner.getHUD().hideBuffIcon(buffType);
			return true;
		}
		return false;
	}
	public override void save(ES2Writer writer)
    {
        base.save(writer);
        srcCharRef.save(writer);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        srcCharRef.load(reader);
    }
}
public class BuffCanInfect : Buff {
	public ObjRef srcCharRef = new ObjRef();
	public BuffCanInfect(Character _owner):base(_owner) {
		duration = 6000;
		buffType = BuffType.CanInfect;
	}
	public override void apply(){
		{
			base.apply();
			owner.getHUD().showBuffIcon(buffType,true);
		}
	}
	public override bool check(){
		if(base.check()){
			owner.getHUD().hideBuffIcon(buffType);
			// Only when the expiring buff belongs to the current hero is the UI told the hero's
			// form changed.
			if (owner == World.instance.getHero()) {
				World.instance.ui.onHeroFormChanged(owner as Hero);
			}
			return true;
		}
		return false;
	}
	public override void save(ES2Writer writer)
    {
        base.save(writer);
        srcCharRef.save(writer);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        srcCharRef.load(reader);
    }
}


/// <summary>
/// Inherits BuffHP's parameter, per-tick effect, icon handling and 10000 default duration; only the
/// type differs.
/// </summary>
public class DebuffFire : BuffHP {
	public DebuffFire(Character _owner):base(_owner) {
		buffType = BuffType.FireDebuff;
	}
	public override void onDestroy(){
		destroyFireEffect();
	}
	void destroyFireEffect(){

	}
	public override void apply(){
		base.apply();
	}
	/// <summary>
	/// BuffHP.check hides the icon on expiry; while still active, each call spawns another fire
	/// visual at the owner.
	/// </summary>
	public override bool check(){
		if(base.check()){
			destroyFireEffect();
			return true;
		}
		World.instance.effects.fire2(owner.transform);
		return false;
	}
}
public class DebuffCorrosion : BuffHP {
	public DebuffCorrosion(Character _owner):base(_owner) {
		buffType = BuffType.CorrosionDebuff;
	}
	public override void onDestroy(){
		destroyFireEffect();
	}
	void destroyFireEffect(){

	}
	public override void apply(){
		base.apply();
	}
	/// <summary>
	/// While active, each call spawns an acid visual at the owner; expiry goes through
	/// BuffHP.check.
	/// </summary>
	public override bool check(){
		if(base.check()){
			destroyFireEffect();
			return true;
		}
		World.instance.effects.acidDamage(owner.transform);
		return false;
	}
}
public class DebuffPoison : BuffHP {
	public DebuffPoison(Character _owner):base(_owner) {
		buffType = BuffType.PoisonDebuff;
	}
	public override void onDestroy(){
		destroyFireEffect();
	}
	void destroyFireEffect(){

	}
	public override void apply(){
		base.apply();
	}
	/// <summary>
	/// Same pattern as DebuffCorrosion, including the acid visual on each active check.
	/// </summary>
	public override bool check(){
		if(base.check()){
			destroyFireEffect();
			return true;
		}
		World.instance.effects.acidDamage(owner.transform);
		return false;
	}
}
