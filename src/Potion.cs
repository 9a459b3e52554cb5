/*
 * A stackable potion that can be used from the bag, with its effect named by its PotionDesign.
 * number holds the design's param1 magnitude, and param2 gives buff durations. use applies the
 * effect to the target, plays the design's sound and then consumes one through the base use.
 * Throwing the potion at an actor takes it out of the world and uses it on that actor. number is
 * saved after the base item data.
 */
using UnityEngine;
using I2.Loc;
using ES2Types;

public class Potion : Item, IStackable, ICanUseFromBag {

	public float number;

	// Use this for initialization
	public Potion () {}

    public override bool initDesign(ActorDesign design){
        base.initDesign(design);

        var potionDesign = design as PotionDesign;

        // param1 is used as a flat HP amount, a fraction of max HP, an attack or speed rate,
        // armour points or an infection change, depending on the effect.
        this.number = potionDesign.param1;

        return true;
    }

    protected override void onThrowComplete(Actor who, bool interact){
        base.onThrowComplete(who, interact);
    }

    public override void onThrowTo(Actor src, Actor target)
    {
        base.onThrowTo(src, target);
        world.removeItem(this);
        use(src, target);
    }

    public override void stepOnByChar(Character ch){
        base.stepOnByChar(ch);
    }

    public override bool use(Actor src, Actor target, int num = 1){
        var potionDesign = design as PotionDesign;

		if (target != null){
			world.effects.drinkItemEffect(target.transform);
		}

		string effectStr = potionDesign.effect;
        // "randomAtkAcSpd" resolves to the attack, speed or ac effect; the default label sends any
        // other roll to attack.
        if (potionDesign.effect == "randomAtkAcSpd"){
            switch(RandomExt.IntRange(1, 3)){
                default:
                case 1: // attack
                    effectStr = "attack";
                    break;
                    case 2: //speed
                    effectStr = "speed";
                    break;
                    case 3: //ac
                    effectStr = "ac";
                    break;
            }
        }

		switch (effectStr)
		{
			case "hp":
            case "hp%":
				if (target != null && target is Character)
				{
					float hp = 0;
					if (effectStr == "hp")
					{
						hp = this.number;
					}
					else if (effectStr == "hp%")
					{
						hp = (target as Character).MaxHP * this.number;
					}

					// A positive param2 routes the healing through an HP buff whose duration is
					// param2 rounded; otherwise the HP is added at once.
					if (potionDesign.param2 > 0)
					{
						var b = (target as Character).addBuff(Buff.BuffType.HP) as BuffHP;
						b.deltaHP = hp;
                        b.duration = Mathf.RoundToInt(potionDesign.param2);
						b.apply();
					}
					else
					{
						(target as Character).addHP(Mathf.RoundToInt(hp));
					}
				}
				break;
            case "randomHP%":
                if (target != null && target is Character)
                {
                    var a = (target as Character).MaxHP * this.number;
                    // The roll lies between minus half and all of the scaled amount: with 100 max
                    // HP and number 0.2, that is -10 to 20. A roll of zero or more heals, a
                    // negative roll deals bleeding damage, and both come to at least 2.
                    var ra = RandomExt.Float(-a / 2.0f, a);
                    if (ra >= 0)
                    {
						(target as Character).addHP(Mathf.Max(2, ra));
                    }
                    else
                    {
                        (target as Character).damage(new Damage(Mathf.Max(2, -ra), false, Damage.DamageType.Bleeding), this);
						SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("human_unhealth");
                    }
                }
                break;
			case "infection":
				if (target != null)
				{
					if (target is Hero)
					{
                        // For the hero, a positive number first runs addHPByEatBrain. Its returned
                        // line is spoken only when changeInfection returns false.
                        string r = null;
                        if (this.number > 0){
                            r = (target as Hero).addHPByEatBrain();
                        }

                        if (!(target as Hero).changeInfection(this.number) && r != null)
                        {
                            world.effects.speak(target.transform, r, true, 2);
                        }
					}
					else if ((target is MobBoss) || (target is RangedMobBoss))
					{
						(target as Mob).speakBubble(SpeakContent.TurnForm);
                    }
					else if (target is Mob)
					{
						// && binds tighter than ||, so this reads as a negative number on an
						// undead mob or a positive number on a human mob. Either case turns the
						// mob's form and may give it a random quest.
						if (this.number < 0 && (target as Mob).Camp == Camp.Undead || this.number > 0 && (target as Mob).Camp == Camp.Human)
						{
							var m = (target as Mob).turnForm(true);
							if (m && world.tryAssignRandomQuest(m))
							{
								m.speakBubble(SpeakContent.TurnFormAndHasQuest);
							}
						}
                        else if (this.number > 0 && (target as Mob).Camp == Camp.Undead){
                            (target as Mob).addHPByEatBrain();
                        }
					}
				}
				break;
			case "attack":
				if (target != null && target is Character)
				{
					var b = (target as Character).addBuff(Buff.BuffType.Attack) as BuffAttack;
					b.deltaAttackRate = this.number;
					b.duration = Mathf.RoundToInt(potionDesign.param2);
					b.apply();
				}
				break;
			case "speed":
				if (target != null && target is Character)
				{
					var b = (target as Character).addBuff(Buff.BuffType.Speed) as BuffSpeed;
					b.deltaSpeedRate = this.number;
                    b.duration = Mathf.RoundToInt(potionDesign.param2);
					b.apply();
				}
				break;
			case "ac":
				if (target != null && target is Character)
				{
					var b = (target as Character).addBuff(Buff.BuffType.AC) as BuffAC;
					b.deltaAC = Mathf.RoundToInt(this.number);
					b.duration = Mathf.RoundToInt(potionDesign.param2);
					b.apply();
				}
				break;
            case "stats":
                if (target != null && target is Hero) {
                    // p picks a stat slot with weights 20:10:10:10:3:1, and g is a 70% chance that
                    // the change is a gain rather than a loss. Slot 0 changes by 5 plus a roll on
                    // a gain or 2 plus a roll on a loss. Slots 1 to 3 change by 1 plus a weighted
                    // pick, slot 4 by a multiple of 0.04, and slot 5 by one point.
                    var p = RandomExt.chances(new float[] {20f, 10f, 10f, 10f, 3f, 1f} );
                    var g = RandomExt.Float() < 0.7f;

                    var amount = 0.0f;

                    if (p == 0){
                        if (g){
                            amount = (5 + RandomExt.IntRange(0, 15));
                        }else{
                            amount = (2 + RandomExt.IntRange(0, 8));
                        }
                    }
                    else if (p <= 3){
                        amount = (1 + RandomExt.chances(new float[] {60f, 30f, 10f, 1f} ));
                    }
                    else if (p == 4){
                        amount = (0.04f * (1 + RandomExt.chances(new float[] {20f, 30f, 40f, 30f, 10f} )));
                    }
                    else if (p == 5){
                        // one stat point
                        amount = 1;
                    }

                    (target as Hero).itemChangeStatPoint(p, g ? amount : -amount);
                }
                break;
		}

		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(potionDesign.sound);
		// The base use gets the default num of 1, so exactly one potion leaves the stack whatever
		// num the caller passed.
		return base.use(src, target);

	}

    #region Save and Load
    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(number);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        // Read after the base data, matching the order in save.
        number = reader.Read<float>();
    }
    #endregion
}
