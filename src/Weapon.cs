/*
 * Equipment with a dice damage formula, attack speed and critical rate taken from its
 * WeaponDesign. generateRandomAttributes can jitter these, and save and load keep them.
 * WeaponEffect components subscribe to OnAttack, which applyAttackDebuff raises, and each adds a
 * line to getFullDesc. A thrown weapon is sold to a friendly merchant, may be swapped for a random
 * beer at a bartender, or attacks an enemy character and loses durability.
 */
using UnityEngine;

public class Weapon : Equipment
{
	protected DamageFormular damageFormular;
	protected float speed;
	protected float critical;
    /// <summary>
    /// Item names, one of which is created when a Beer Bottle is swapped at a bartender.
    /// </summary>
    private string[] Booze = new string[4]
    {
        "Beer",
        "Expired Beer",
        "Stout",
        "Ice Beer"
    };

    /// <summary>
    /// Subscribers return a bool, but applyAttackDebuff discards it.
    /// </summary>
    public delegate bool OnAttackDelegate(Character src, Character dest, Damage damage);

	public event OnAttackDelegate OnAttack;

	public Weapon() {}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override bool initDesign(ActorDesign design)
	{
		if (base.initDesign(design))
		{
			// Reads itemDesign rather than the design argument, relying on base.initDesign to have
			// set it.
			WeaponDesign weapon = itemDesign as WeaponDesign;
			damageFormular = new DamageFormular(weapon.damage);
			speed = weapon.speed;
			critical = weapon.critical;
			return true;
		}
		return false;
	}

	public override void generateRandomAttributes() {
		base.generateRandomAttributes ();
		WeaponDesign weaponDesign = itemDesign as WeaponDesign;
		// A bonus above 2 moves by a random step between -downLess and addMore. Both are fractions
		// of the bonus scaled by RandomExt.Float draws; for example, factors of 0.5 and 0.8 on
		// bonus 4 give a step between -2 and 3.
		if (damageFormular.damageBonus > 2) {
			int downLess = Mathf.RoundToInt(damageFormular.damageBonus * RandomExt.Float (0.5f)) ;
			int addMore = Mathf.RoundToInt(damageFormular.damageBonus * RandomExt.Float (0.8f)) ;
			damageFormular.damageBonus += RandomExt.IntRange(-downLess, addMore);
		}
		//do not allcoate to less than rolls
		if (damageFormular.damageDiceSize > 2 && damageFormular.damageDiceSize > damageFormular.damageRolls) {
			int downLess = Mathf.RoundToInt(damageFormular.damageDiceSize * RandomExt.Float (0.25f)) ;
			int addMore = Mathf.RoundToInt(damageFormular.damageDiceSize * RandomExt.Float (0.3f)) ;
			damageFormular.damageDiceSize += RandomExt.IntRange(-downLess, addMore);
		}
		//do not allcoate to zero rolls
		if (damageFormular.damageRolls > 2 && damageFormular.damageRolls > damageFormular.damageDiceSize) {
			int downLess = Mathf.RoundToInt(damageFormular.damageRolls * RandomExt.Float (0.25f)) ;
			int addMore = Mathf.RoundToInt(damageFormular.damageRolls * RandomExt.Float (0.25f)) ;
			damageFormular.damageRolls += RandomExt.IntRange(-downLess, addMore);
		}
		// Critical becomes the design value times a factor from RandomExt.Float(1f, 2f).
		critical = RandomExt.Float(1f, 2f) * weaponDesign.critical;
		// The bonus is the talent-modified design durability minus the plain one; for example, 100
		// raised to 120 adds 20. The clamp then keeps the result between 1 and the design value.
		int durabilityBonus = Mathf.RoundToInt (GameRunData.Instance.ModifyAttribute (TalentType.WeaponDuration, equipmentDesign.durability)) - equipmentDesign.durability;
		durability += durabilityBonus;
		durability = Mathf.Clamp(durability, 1, equipmentDesign.durability);
	}

	public override string getFullDesc()
	{
		string effectDesc = string.Empty;
		WeaponEffect[] weaponEffects = GetComponentsInChildren<WeaponEffect>();
		foreach (WeaponEffect effect in weaponEffects) {
			effectDesc += "\n"+ effect.getFullDesc();
		}
		// Speed is shown as a whole percent and critical with a sign and one decimal, so 0.05
		// shows as "+5.0%".
		return GLog.format(Design.T("DAMAGE") + ": " + damageFormular.getDesc(),GLog.TextStyle.Important)
			+ "\n" + Design.T("ATTACK SPEED") + ":\t" + getSpeed().ToString("P0")
			+ "\n" + Design.T("CRITICAL") + ":\t\t" + getCritical().ToString("+0.0%;-#.#%")
			+ "\n" + Design.T("DURABILITY") + ":\t" + Mathf.RoundToInt(durability) + " / " + (design as WeaponDesign).durability
			+ "\n" + base.getFullDesc()
			+ effectDesc;
	}

	public int getDamageBonus()	{
		return damageFormular.damageBonus;
	}

	public int rollDamage()	{
		return damageFormular.rollDamage();
	}

	public float getSpeed() {
		return speed;
	}
	
	public float getAttackDelay()	{
		// The delay is the reciprocal of speed: 1.25 gives 0.8, and a speed of 0 gives float
		// infinity.
		return (1 / getSpeed());
	}
	
	public float getCritical() {
		return critical;
	}

	public override void onThrowTo(Actor src, Actor target) {
		base.onThrowTo(src, target);


		//to merchant sell to gold
		if (target is MobMerchant && (target as Mob).Camp == world.getHero().Camp) {
            //special case
            if (target is MobBarTender && this.name == "Beer Bottle" && RandomExt.Float() < 0.500) {
                world.removeItem(this);
                DestroyGO();
                Item p = world.createItemInCell(Booze.element(),pos,1);
                p.dropAround(pos,false,true);
                world.effects.speak(target.transform, I2.Loc.ScriptLocalization.YouHadTooMuchBooze);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("buy");
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("fillBooze");
            }
            else {
                world.recycleItemToGold(target as Character, this);
            }
		} else if (target is Character && (target as Character).Camp != world.getHero().Camp){
			// Against a character outside the hero's camp, the hero attacks with this weapon; a
			// failed attack counts as a miss.
			Character ch = target as Character;
			bool hit = true;
			if (world.getHero().attack(this, ch)) {
				world.playHitSound(this,ch);
			} else {
				hit = false;
			}
			// Durability drops on every enemy throw. The bounce and "miss" text appear only when
			// decreaseDurability returns true and the throw missed.
			bool decreaseResult = decreaseDurability (Design.DURABILITY_LOSS_THROW_TO_ACTOR);
			if (decreaseResult && !hit) {
				bounceOnGround ();
				world.effects.popEffectText (new Vector2(target.transform.position.x, target.transform.position.y + 0.16f), "miss", GameColors.uiOrange);
			}
		}
	}

	public void applyAttackDebuff(Character src, Character target, Damage damage) {
		// With no subscribers nothing runs; each effect's result is ignored.
		if (OnAttack != null) {
			OnAttack (src, target, damage);
		}
	}
		
	public override void save (ES2Writer writer)
	{
		base.save (writer);
		// Rolls, die size, bonus, speed and critical are written in the order that load reads
		// them.
		writer.Write (damageFormular.damageRolls);
		writer.Write (damageFormular.damageDiceSize);
		writer.Write (damageFormular.damageBonus);
		writer.Write (speed);
		writer.Write (critical);
	}

	public override void load (ES2Reader reader)
	{
		base.load (reader);
		int damageRolls = reader.Read<int>(); 
		int damageDiceSize = reader.Read<int>(); 
		int damageBonus = reader.Read<int>();
		// The formula is rebuilt from the saved numbers, not the design text, so jittered values
		// survive a reload.
		damageFormular = new DamageFormular (damageRolls, damageDiceSize, damageBonus);
		speed = reader.Read<float>();
		critical = reader.Read<float>();
	}
}
