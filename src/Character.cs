using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using I2.Loc;

/// <summary>
/// Base of the hero, mobs and pets: stats, buffs, bag, equipment, combat, movement hooks and their
/// save data. Visual children are found by name in Awake, all optional: "sprite" (SpriteRenderer,
/// the body that flips and shakes), "shadow", and anywhere below the root "body", "hair" and "face"
/// (avatar layers Body, Head and Feet) and "hand1", "hand2" (equipped item sprites).
/// </summary>
public class Character : Actor, IRewardGiver
{
	public enum BodyPart
	{
		Hand1,
		Hand2,
		Body,
		Finger1,
		Finger2,
		Head,
		Feet,
	}

	protected const int MaxBuildPosTry = 30;
	protected const int HologramLifeTime = 20 * Design.TICK;
	protected const int DefaultViewDistance = 8;

	protected int hp;
	protected int maxHP;
	protected int AC;
	protected int LVL = 1;
	protected int EXP;
	protected float debuffResistance;
	protected float baseMoveSpeedRate = 1f;
	protected float baseAttackSpeedRate = 1f;
	protected int viewDistance = DefaultViewDistance;
	protected bool flying;
	protected BioType bioType = BioType.Human;
	protected Camp camp = Camp.Human;
	protected AttractType attractableType;

	protected CharHUD charHUD;
	protected string attackMsg = string.Empty;
	protected Character enemy;
	protected int lastPos = -1;

	protected bool isHologram;
	protected int holoGramTicker;
	protected bool isInvisible;

	protected List<Buff> buffs = new List<Buff>();
	protected List<Item> bagItems = new List<Item>();
	protected Dictionary<BodyPart, Equipment> wearingSlots = newSlots();
	protected List<Skill> skillList = new List<Skill>();

	protected GameObject charSpriteObj;
	protected SpriteRenderer charSpriteRenderer;
	protected Transform spriteTransform;
	protected Vector3 spriteLocalPos;
	protected SpriteRenderer shadowSR;
	protected Dictionary<BodyPart, SpriteRenderer> bodyPartSprites = new Dictionary<BodyPart, SpriteRenderer>();
	protected Dictionary<BodyPart, SpriteRenderer> equipSprites = new Dictionary<BodyPart, SpriteRenderer>();

	bool flippedX;
	// Set by move and cleared by endMyTurn: a move that completes while still set (an off-screen
	// mob moves at once) ends the turn in onMoveComplete.
	bool moveEndsTurn;

	static Dictionary<BodyPart, Equipment> newSlots()
	{
		var slots = new Dictionary<BodyPart, Equipment>();
		foreach (BodyPart p in Enum.GetValues(typeof(BodyPart)))
		{
			slots[p] = null;
		}
		return slots;
	}

#region properties and init

	public int HP { get { return hp; } }

	/// <summary>
	/// Base max HP plus the max HP effects of the worn equipment.
	/// </summary>
	public int MaxHP
	{
		get
		{
			int delta = 0;
			float rate = 0;
			foreach (Component c in getEffectsInEquipments<ArmorEffectMaxHP>())
			{
				ArmorEffectMaxHP e = c as ArmorEffectMaxHP;
				delta += e.DeltaMaxHP;
				rate += e.DeltaMaxHPPercentage;
			}
			return Mathf.RoundToInt(maxHP * (1f + rate)) + delta;
		}
	}

	public virtual Camp Camp { get { return camp; } }

	public int Stealth
	{
		get
		{
			int s = 0;
			foreach (Component c in getEffectsInEquipments<ArmorEffectStealth>())
			{
				s += (c as ArmorEffectStealth).DeltaStealth;
			}
			return s;
		}
	}

	public int LastPos { get { return lastPos >= 0 ? lastPos : pos; } }

	public bool IsHologram { get { return isHologram; } }

	public AttractType AttractableType { get { return attractableType; } }

	public SpriteRenderer bodySR { get { return partSprite(BodyPart.Body); } }
	public SpriteRenderer hairSR { get { return partSprite(BodyPart.Head); } }
	public SpriteRenderer faceSR { get { return partSprite(BodyPart.Feet); } }

	SpriteRenderer partSprite(BodyPart p)
	{
		SpriteRenderer sr;
		return bodyPartSprites.TryGetValue(p, out sr) ? sr : null;
	}

	protected override void Awake()
	{
		base.Awake();

		Transform s = transform.Find("sprite");
		if (s != null)
		{
			charSpriteObj = s.gameObject;
			spriteTransform = s;
			spriteLocalPos = s.localPosition;
			charSpriteRenderer = s.GetComponent<SpriteRenderer>();
		}
		Transform sh = transform.Find("shadow");
		if (sh != null)
		{
			shadowSR = sh.GetComponent<SpriteRenderer>();
		}

		addRenderer(bodyPartSprites, BodyPart.Body, "body");
		addRenderer(bodyPartSprites, BodyPart.Head, "hair");
		addRenderer(bodyPartSprites, BodyPart.Feet, "face");
		addRenderer(equipSprites, BodyPart.Hand1, "hand1");
		addRenderer(equipSprites, BodyPart.Hand2, "hand2");
	}

	void addRenderer(Dictionary<BodyPart, SpriteRenderer> dict, BodyPart part, string childName)
	{
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
		{
			if (sr.name == childName)
			{
				dict[part] = sr;
				return;
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		updateAttrackTypes();
		updateHPBar();
	}

	/// <summary>
	/// Stats from a CharDesign; the sprite from any design.
	/// </summary>
	public override bool initDesign(ActorDesign d)
	{
		if (!base.initDesign(d)) return false;

		CharDesign cd = d as CharDesign;
		if (cd != null)
		{
			if (cd.lvl > 0) LVL = cd.lvl;
			if (cd.hp > 0)
			{
				maxHP = cd.hp;
				hp = cd.hp;
			}
			AC = cd.AC;
			BioType b;
			bioType = Enum.TryParse(cd.bioType, out b) ? b : BioType.Human;
			if (cd.viewDistance > 0) viewDistance = cd.viewDistance;
			baseMoveSpeedRate = cd.moveSpeed != 0 ? cd.moveSpeed : 1f;
			baseAttackSpeedRate = cd.attackSpeed > 0 ? cd.attackSpeed : 1f;
			flying = cd.flying;
		}
		if (charSpriteRenderer != null && !string.IsNullOrEmpty(d.sprite))
		{
			charSpriteRenderer.sprite = Resources.Load<Sprite>(d.sprite);
		}
		updateHPBar();
		return true;
	}

	public virtual void setCamp(Camp newCamp)
	{
		camp = newCamp;
		updateHPBar();
		updateAttrackTypes();
	}

	public virtual bool isAllyOfHero()
	{
		return false;
	}

	public CharHUD getHUD()
	{
		return charHUD;
	}

	/// <summary>
	/// Colours follow the hero's camp; before the hero exists, the own camp stands in for it.
	/// </summary>
	public void updateHPBar()
	{
		if (charHUD == null) return;
		Hero hero = world.getHero();
		charHUD.updateHPBar(hp, MaxHP, hero != null ? hero.Camp : Camp, Camp, isAllyOfHero());
	}

	/// <summary>
	/// Lifts the HUD above a 64 px tall boss sprite.
	/// </summary>
	protected void setHUDforHighBoss64()
	{
		if (charHUD == null) return;
		charHUD.transform.localPosition = new Vector3(0, 0.32f, 0);
	}

	/// <summary>
	/// Zombies are lured by light and sound; other camps by nothing.
	/// </summary>
	public virtual void updateAttrackTypes()
	{
		attractableType = camp == Camp.Zombie ? (AttractType.Light | AttractType.Sound) : AttractType.None;
	}

	public float getDebuffResistance()
	{
		return debuffResistance;
	}

	public bool isFlying()
	{
		return flying;
	}

	public virtual int getViewDistance()
	{
		int d = viewDistance;
		foreach (Component c in getEffectsInEquipments<ArmorEffectCharViewDistance>())
		{
			d += (c as ArmorEffectCharViewDistance).DeltaDistance;
		}
		return d;
	}

	public void addSkill(Skill skill)
	{
		skillList.Add(skill);
	}
#endregion

#region life and death

	public bool isAlive()
	{
		return hp > 0;
	}

	public bool isDead()
	{
		return hp <= 0;
	}

	/// <summary>
	/// Sets the base max HP and pulls hp down to the new MaxHP; it never heals.
	/// </summary>
	public void setBaseMaxHP(int v)
	{
		maxHP = v;
		if (hp > MaxHP) hp = MaxHP;
		updateHPBar();
	}

	public int getBaseMaxHP()
	{
		return maxHP;
	}

	/// <summary>
	/// Capped at MaxHP; a negative amount lowers hp without killing.
	/// </summary>
	public virtual void addHP(float amount)
	{
		int before = hp;
		hp = Mathf.Min(MaxHP, hp + Mathf.RoundToInt(amount));
		updateHPBar();
		if (hp > before)
		{
			world.effects.popEffectText(new Vector2(transform.position.x, transform.position.y + 0.16f), "+" + (hp - before), Color.green);
		}
	}

	public virtual void eatAddHP(float rate)
	{
		addHP(MaxHP * rate);
	}

	/// <summary>
	/// Heals a fifth of MaxHP; the hero answers with a remark instead of null.
	/// </summary>
	public virtual string addHPByEatBrain()
	{
		addHP(MaxHP * 0.2f);
		return null;
	}

	/// <summary>
	/// Returns true when this hit killed the character. Worn equipment wears, and armor that reflects
	/// poison poisons a character attacker.
	/// </summary>
	public virtual bool damage(Damage dmg, BaseObject src)
	{
		if (isDead()) return false;

		int points = Mathf.RoundToInt(dmg.points);
		hp = Mathf.Max(0, hp - points);
		if (isInvisible) reveal();
		updateHPBar();
		if (points > 0)
		{
			world.effects.popEffectText(new Vector2(transform.position.x, transform.position.y + 0.16f), "-" + points, dmg.critical ? Color.yellow : Color.red);
			if (world.bloodAnimPrefabs != null && world.bloodAnimPrefabs.Length > 0)
			{
				world.createBloodAnim(this);
			}
		}

		foreach (Equipment e in wearingSlots.Values.ToList())
		{
			if (e != null) e.OnOwnerDamage(src, dmg);
		}

		Character attacker = src as Character;
		if (attacker != null && attacker != this && attacker.isAlive())
		{
			reflectPoison(attacker);
		}

		if (hp <= 0)
		{
			die(src);
			return isDead();
		}
		return false;
	}

	void reflectPoison(Character attacker)
	{
		foreach (Component c in getEffectsInEquipments<ArmorEffectReflectPoisonDebuff>())
		{
			ArmorEffectReflectPoisonDebuff e = c as ArmorEffectReflectPoisonDebuff;
			if (e.DeltaHPRate <= 0) continue;
			DebuffPoison poison = attacker.addBuff(Buff.BuffType.PoisonDebuff) as DebuffPoison;
			if (poison == null) continue;
			// A per-turn loss of DeltaHPRate of the attacker's max HP, at least 1.
			poison.deltaHP = -Mathf.Max(1, Mathf.RoundToInt(attacker.MaxHP * e.DeltaHPRate));
			poison.duration = e.Duration;
			poison.apply();
		}
	}

	/// <summary>
	/// Blood, sound and a log line, then the object leaves the world.
	/// </summary>
	public override void die(BaseObject killer)
	{
		world.createBlood(transform, bioType);
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die1");
		GLog.i(string.Format(Design.T("{0} died."), Design.T(displayName)));
		base.die(killer);
	}
#endregion

#region turns

	/// <summary>
	/// Updates this character's field of view, ticks the buffs once, ends a hologram whose time is
	/// up, and makes a stunned or frozen character lose the turn. False means the turn is over.
	/// </summary>
	public override bool doTurn()
	{
		if (!base.doTurn()) return false;

		world.getLevel().updateFieldOfView(this);

		foreach (Buff b in buffs.ToArray())
		{
			b.effect();
			// A buff that killed its owner has ended the turn.
			if (!isDoingMyTurn) return false;
			if (b.check())
			{
				buffs.Remove(b);
			}
		}

		if (isHologram && holoGramTicker <= 0)
		{
			die(null);
			return false;
		}

		if (findBuff(Buff.BuffType.Stun) != null || findBuff(Buff.BuffType.Freeze) != null)
		{
			spendTime(Design.TICK);
			endMyTurn();
			return false;
		}
		return true;
	}

	protected virtual void doAction()
	{
	}

	public override void spendTime(int time)
	{
		base.spendTime(time);
		if (isHologram)
		{
			holoGramTicker -= time;
		}
	}

	protected override void endMyTurn()
	{
		moveEndsTurn = false;
		base.endMyTurn();
	}
#endregion

#region buffs

	/// <summary>
	/// Creates the buff and replaces one of the same type; the caller sets it up and applies it.
	/// </summary>
	public virtual Buff addBuff(Buff.BuffType type)
	{
		Buff b = Buff.createBuff(this, type);
		if (b == null) return null;
		removeBuff(type);
		buffs.Add(b);
		return b;
	}

	public Buff findBuff(Buff.BuffType type)
	{
		foreach (Buff b in buffs)
		{
			if (b.getBuffType() == type) return b;
		}
		return null;
	}

	protected void removeBuff(Buff.BuffType type)
	{
		foreach (Buff b in buffs.ToArray())
		{
			if (b.getBuffType() != type) continue;
			buffs.Remove(b);
			b.onDestroy();
			if (charHUD != null) charHUD.hideBuffIcon(type);
		}
	}

	protected void infect(Character src)
	{
		BuffInfected b = addBuff(Buff.BuffType.Infect) as BuffInfected;
		if (b == null) return;
		b.srcCharRef.Set(src);
		b.apply();
	}

	static bool isPositive(Buff b)
	{
		if (b is BuffAC) return (b as BuffAC).deltaAC > 0;
		if (b is BuffSpeed) return (b as BuffSpeed).deltaSpeedRate > 0;
		if (b is BuffAttack) return (b as BuffAttack).deltaAttackRate > 0;
		if (b is BuffHP) return (b as BuffHP).deltaHP > 0;
		return true;
	}
#endregion

#region combat

	public virtual float getAttackBonus()
	{
		return 0;
	}

	public virtual void calcDamage(Damage dmg)
	{
		dmg.points = getAttackBonus();
	}

	public virtual void calcThrowDamage(Weapon w, Damage dmg)
	{
		dmg.points = getAttackBonus();
	}

	/// <summary>
	/// (AC + armor AC + AC buffs) scaled by the armor AC percentages.
	/// </summary>
	public virtual int getArmorClass()
	{
		int ac = AC;
		float rate = 0;
		foreach (Component c in getEffectsInEquipments<ArmorEffectAC>())
		{
			ArmorEffectAC e = c as ArmorEffectAC;
			ac += e.DeltaAC;
			rate += e.DeltaACPercentage;
		}
		foreach (Buff b in buffs)
		{
			if (b is BuffAC) ac += (b as BuffAC).deltaAC;
		}
		return Mathf.RoundToInt(ac * (1f + rate));
	}

	public virtual float attackSpeed()
	{
		float s = baseAttackSpeedRate;
		foreach (Component c in getEffectsInEquipments<ArmorEffectAttackSpeed>())
		{
			s += (c as ArmorEffectAttackSpeed).DeltaRate;
		}
		return s;
	}

	protected int attackTime()
	{
		float s = attackSpeed();
		return s > 0 ? Mathf.RoundToInt(Design.TIME_TO_ATTACK / s) : Design.TIME_TO_ATTACK;
	}

	protected int distanceInVisual(BaseObject o)
	{
		return world.getLevel().distance(pos, o.getPos());
	}

	/// <summary>
	/// The shared step before an attack: target and face it. Returns whether the turn already
	/// ended.
	/// </summary>
	protected virtual bool doAttack(Character target)
	{
		enemy = target;
		setDirToCell(target.getPos());
		return false;
	}

	protected virtual void applyAttackDebuff(Character target, Damage dmg)
	{
		Weapon w = wearingSlots[BodyPart.Hand1] as Weapon;
		if (w != null)
		{
			w.applyAttackDebuff(this, target, dmg);
		}
	}

	/// <summary>
	/// Resolves one hit with w (null for bare hands; a weapon not in Hand1 is being thrown). Against
	/// a character the hit chance is 75%, +2.5% per point of attack bonus over the target's AC, kept
	/// in 20-95%. Returns whether it hit. A worn weapon wears by DURABILITY_LOSS_ATTACK.
	/// </summary>
	public bool attack(Weapon w, BaseObject target, bool showEffects = true)
	{
		if (target == null) return false;
		bool thrown = w != null && wearingSlots[BodyPart.Hand1] != w;
		Damage dmg = new Damage(0, false, Damage.DamageType.Attack);

		Character ch = target as Character;
		if (ch == null)
		{
			Damageable d = target.GetComponent<Damageable>();
			if (d == null) return false;
			if (thrown) calcThrowDamage(w, dmg);
			else calcDamage(dmg);
			d.Damage(dmg);
			if (!thrown) wearWeapon(w);
			return true;
		}
		if (ch.isDead()) return false;
		if (isInvisible) reveal();

		string msg = attackMsg;
		if (thrown)
		{
			msg = ScriptLocalization.RangedAttackMsg.Replace("{ATTACKER}", Design.T(displayName)).Replace("{TARGET}", Design.T(ch.displayName));
		}

		float hitChance = Mathf.Clamp(0.75f + 0.025f * (getAttackBonus() - ch.getArmorClass()), 0.2f, 0.95f);
		if (RandomExt.Float() >= hitChance)
		{
			if (!string.IsNullOrEmpty(msg)) GLog.i(msg + " " + Design.T("(miss)"));
			if (showEffects && !thrown)
			{
				world.effects.popEffectText(new Vector2(ch.transform.position.x, ch.transform.position.y + 0.16f), "miss", Color.white);
			}
			return false;
		}

		if (thrown) calcThrowDamage(w, dmg);
		else calcDamage(dmg);
		applyAttackDebuff(ch, dmg);
		if (findBuff(Buff.BuffType.CanInfect) != null && ch is Mob && ch.Camp == Camp.Human)
		{
			(ch as Mob).infect(this);
		}

		if (!string.IsNullOrEmpty(msg))
		{
			string line = msg + " (" + Mathf.RoundToInt(dmg.points) + (dmg.critical ? "!)" : ")");
			if (ch is Hero) GLog.n(line);
			else GLog.i(line);
		}
		ch.damage(dmg, this);
		if (!thrown) wearWeapon(w);
		return true;
	}

	void wearWeapon(Weapon w)
	{
		if (w != null)
		{
			w.decreaseDurability(Design.DURABILITY_LOSS_ATTACK);
		}
	}

	protected virtual void onAttackComplete(Weapon w, BaseObject target)
	{
		endMyTurn();
	}

	public void onRangedWeaponHitTarget(RangedWeapon w, BaseObject target)
	{
		onAttackComplete(w, target);
	}
#endregion

#region movement and facing

	/// <summary>
	/// Called before the subclass sets the new cell.
	/// </summary>
	protected virtual void move(int step)
	{
		lastPos = pos;
		moveEndsTurn = true;
	}

	/// <summary>
	/// The cell reacts to the arrival. The turn ends here only if the move has not ended it yet.
	/// </summary>
	protected virtual void onMoveComplete(int fromPos)
	{
		world.onCharMoveToCell(this, fromPos, pos);
		if (moveEndsTurn)
		{
			endMyTurn();
		}
	}

	/// <summary>
	/// Base rate plus speed buffs; 0 or less means the character cannot move.
	/// </summary>
	public virtual float moveSpeed()
	{
		float s = baseMoveSpeedRate;
		foreach (Buff b in buffs)
		{
			if (b is BuffSpeed) s += (b as BuffSpeed).deltaSpeedRate;
		}
		return s;
	}

	protected int moveTime()
	{
		float s = moveSpeed();
		return s > 0 ? Mathf.RoundToInt(Design.TIME_TO_MOVE / s) : Design.TIME_TO_MOVE;
	}

	protected void setDirToCell(int cell)
	{
		Level level = world.getLevel();
		int dx = level.getCellX(cell) - level.getCellX(pos);
		if (dx != 0) setFlipX(dx < 0);
	}

	protected void setDirToPostion(Vector3 worldPos)
	{
		float dx = worldPos.x - transform.position.x;
		if (Mathf.Abs(dx) > 0.001f) setFlipX(dx < 0);
	}

	protected bool dirFlippedX()
	{
		return flippedX;
	}

	void setFlipX(bool flip)
	{
		flippedX = flip;
		if (charSpriteObj == null) return;
		charSpriteObj.transform.localScale = new Vector3(flip ? -1f : 1f, 1f, 1f);
	}
#endregion

#region bag

	public List<Item> getBagItems()
	{
		return bagItems;
	}

	/// <summary>
	/// A stackable item merges into one of the same name; otherwise it needs a free slot. An accepted
	/// item leaves the ground.
	/// </summary>
	public virtual bool addItemToBag(Item item, bool isPickingUp)
	{
		if (item is IStackable)
		{
			Item same = bagItems.Find(i => i != item && i.name == item.name);
			if (same != null)
			{
				world.removeItem(item);
				item.onPickup(this);
				same.addAmount(item.Amount);
				logPickup(item, isPickingUp);
				item.DestroyGO();
				return true;
			}
		}
		if (bagItems.Count >= Design.BagCapacity)
		{
			if (isPickingUp && this is Hero) GLog.w(Design.T("Your bag is full."));
			return false;
		}
		world.removeItem(item);
		bagItems.Add(item);
		item.onPickup(this);
		logPickup(item, isPickingUp);
		return true;
	}

	void logPickup(Item item, bool isPickingUp)
	{
		if (!isPickingUp) return;
		string amount = item.Amount > 1 ? " x" + item.Amount : string.Empty;
		GLog.i(string.Format(Design.T("{0} picked up {1}."), Design.T(displayName), Design.T(item.displayName) + amount));
	}

	/// <summary>
	/// Keeps the owner: callers still use it after this.
	/// </summary>
	public virtual bool removeItemFromBag(Item item)
	{
		return bagItems.Remove(item);
	}

	public Item findItemInBag(string itemName)
	{
		return bagItems.Find(i => i.name == itemName);
	}

	protected bool isItemInBag(Item item)
	{
		return bagItems.Contains(item);
	}

	/// <summary>
	/// By type priority, then name; off while Design.EnableBagSorting is false.
	/// </summary>
	public void sortBagItems()
	{
		if (!Design.EnableBagSorting) return;
		List<Item> sorted = bagItems.OrderBy(i => i.getTypePriority()).ThenBy(i => i.name, StringComparer.Ordinal).ToList();
		bagItems.Clear();
		bagItems.AddRange(sorted);
	}

	/// <summary>
	/// Takes everything in the cell; returns how many items were taken.
	/// </summary>
	protected int pickUpItems(int cell)
	{
		List<Item> items = world.getItemsAtPos(cell);
		if (items == null) return 0;
		int count = 0;
		foreach (Item item in items)
		{
			if (item is PowerupItem)
			{
				pickUpPowerup(item as PowerupItem);
				count++;
			}
			else if (addItemToBag(item, true))
			{
				count++;
			}
		}
		return count;
	}

	public void pickUpPowerup(PowerupItem p)
	{
		world.onPowerupPickUp(this, p);
	}
#endregion

#region equipment

	public Equipment GetEquipment(BodyPart part)
	{
		return wearingSlots[part];
	}

	protected List<Component> getEffectsInEquipments<T>() where T : Component
	{
		List<Component> effects = new List<Component>();
		foreach (Equipment e in wearingSlots.Values)
		{
			if (e != null) effects.AddRange(e.GetComponentsInChildren<T>(true));
		}
		return effects;
	}

	/// <summary>
	/// Puts e on its body part; what was there goes to the bag. Costs TIME_TO_EQUIPMENT and ends the
	/// turn.
	/// </summary>
	public virtual bool changeEquipment(Equipment e, bool isFromBag = true)
	{
		BodyPart part = e.getBodyPart();
		Equipment old = wearingSlots[part];
		if (old == e) return false;

		if (isFromBag) removeItemFromBag(e);
		if (old != null) bagItems.Add(old);
		wearOn(e);
		if (this is Hero) world.updateHeroBagSlots();
		updateHPBar();

		spendTime(Design.TIME_TO_EQUIPMENT);
		endMyTurn();
		return true;
	}

	void wearOn(Equipment e)
	{
		BodyPart part = e.getBodyPart();
		wearingSlots[part] = e;
		if (equipSprites.ContainsKey(part))
		{
			equipSprites[part].sprite = Resources.Load<Sprite>(e.getEquippedSpriteName());
		}
		if (this is Hero) world.onPutOnEquipment(e, part);
	}

	/// <summary>
	/// Fails when the bag is full; otherwise the item goes to the bag, at the cost of
	/// TIME_TO_EQUIPMENT and the turn.
	/// </summary>
	public virtual bool takeOffEquipment(Equipment e)
	{
		if (bagItems.Count >= Design.BagCapacity)
		{
			if (this is Hero) GLog.w(Design.T("Your bag is full."));
			return false;
		}
		removeEquipmentFromBody(e);
		bagItems.Add(e);
		if (this is Hero) world.updateHeroBagSlots();
		updateHPBar();

		spendTime(Design.TIME_TO_EQUIPMENT);
		endMyTurn();
		return true;
	}

	public void removeEquipmentFromBody(Equipment e)
	{
		BodyPart part = e.getBodyPart();
		if (wearingSlots[part] != e) return;
		wearingSlots[part] = null;
		if (equipSprites.ContainsKey(part))
		{
			equipSprites[part].sprite = null;
		}
		if (this is Hero) world.onTakeOffEquipment(part);
	}

	public virtual float getDurabilityDropRate(Equipment e)
	{
		float r = 1f;
		foreach (Component c in getEffectsInEquipments<ArmorEffectDurabilityDropRate>())
		{
			r += (c as ArmorEffectDurabilityDropRate).DeltaRate;
		}
		return Mathf.Max(0, r);
	}
#endregion

#region actions

	protected void doEat(InteractableEatable e)
	{
		setDirToPostion(e.transform.position);
		e.Interact(this);
		if (spriteTransform != null && world.Visible(pos))
		{
			spriteTransform.DOComplete(true);
			spriteTransform.DOShakeScale(Design.CharActionAnimTime, 0.5f, 2, 30, true);
		}
		spendTime(Design.TIME_TO_USE_ITEM);
		endMyTurn();
	}

	public virtual void onThrowComplete(Item item)
	{
		spendTime(Design.TIME_TO_THROW);
		endMyTurn();
	}

	public virtual void onCastComplete(Wand wand, int cell)
	{
		spendTime(Design.TIME_TO_USE_ITEM);
		endMyTurn();
	}

	public void speakBubble(SpeakContent content)
	{
		if (content == SpeakContent.TurnForm)
		{
			world.effects.speak(transform, Design.T("That stuff doesn't work on me!"), true);
		}
		else
		{
			world.effects.speak(transform, Design.T("Thank you for saving me! Can you help me with something?"));
		}
	}
#endregion

#region hologram, invisibility, quests

	/// <summary>
	/// A tinted copy that fights for the hero and vanishes after HologramLifeTime.
	/// </summary>
	public virtual void makeHologramFrom(Character src)
	{
		isHologram = true;
		holoGramTicker = HologramLifeTime;
		Hero hero = world.getHero();
		if (hero != null) setCamp(hero.Camp);
		if (charSpriteRenderer != null) charSpriteRenderer.color = new Color(0.5f, 1f, 1f, 0.7f);
	}

	/// <summary>
	/// Stays hidden until it attacks or is hurt.
	/// </summary>
	protected void invisible()
	{
		isInvisible = true;
		if (charSpriteRenderer != null) charSpriteRenderer.color = new Color(1f, 1f, 1f, 0.3f);
	}

	void reveal()
	{
		isInvisible = false;
		if (charSpriteRenderer != null) charSpriteRenderer.color = Color.white;
	}

	public virtual bool IsInvisible()
	{
		return isInvisible;
	}

	public virtual void onQuestStarted()
	{
	}

	public virtual void onQuestComplete()
	{
	}

	/// <summary>
	/// A plain escort (quest 1007) is done once it stands on its target cell (Mob.aiConvoy).
	/// </summary>
	public virtual bool isProtectionComplete()
	{
		Mob m = this as Mob;
		return m != null && m.questTargetPos >= 0 && pos == m.questTargetPos;
	}
#endregion

#region save and load

	/// <summary>
	/// After the base data: stats, camp, rates, hologram and facing state, buffs, bag, equipment per
	/// body part, and skills. load reads the same order.
	/// </summary>
	public override void save(ES2Writer writer)
	{
		base.save(writer);

		writer.Write(hp);
		writer.Write(maxHP);
		writer.Write(AC);
		writer.Write(LVL);
		writer.Write(EXP);
		writer.Write(camp);
		writer.Write(baseMoveSpeedRate);
		writer.Write(baseAttackSpeedRate);
		writer.Write(viewDistance);
		writer.Write(debuffResistance);
		writer.Write(isHologram);
		writer.Write(holoGramTicker);
		writer.Write(isInvisible);
		writer.Write(lastPos);
		writer.Write(flippedX);

		writer.Write(buffs.Count);
		foreach (Buff b in buffs)
		{
			writer.Write(b.getBuffType());
			b.save(writer);
		}

		writer.Write(bagItems.Count);
		foreach (Item item in bagItems)
		{
			writer.Write(item.name);
			item.save(writer);
		}

		foreach (BodyPart part in Enum.GetValues(typeof(BodyPart)))
		{
			Equipment e = wearingSlots[part];
			writer.Write(e != null);
			if (e != null)
			{
				writer.Write(e.name);
				e.save(writer);
			}
		}

		writer.Write(skillList.Count);
		foreach (Skill s in skillList)
		{
			writer.Write(s.GetType().AssemblyQualifiedName);
			s.save(writer);
		}
	}

	/// <summary>
	/// Buffs come back without apply (which would restart them); items and equipment without time
	/// cost or equip events.
	/// </summary>
	public override void load(ES2Reader reader)
	{
		base.load(reader);

		hp = reader.Read<int>();
		maxHP = reader.Read<int>();
		AC = reader.Read<int>();
		LVL = reader.Read<int>();
		EXP = reader.Read<int>();
		camp = reader.Read<Camp>();
		baseMoveSpeedRate = reader.Read<float>();
		baseAttackSpeedRate = reader.Read<float>();
		viewDistance = reader.Read<int>();
		debuffResistance = reader.Read<float>();
		isHologram = reader.Read<bool>();
		holoGramTicker = reader.Read<int>();
		if (reader.Read<bool>()) invisible();
		lastPos = reader.Read<int>();
		setFlipX(reader.Read<bool>());

		buffs.Clear();
		int buffCount = reader.Read<int>();
		for (int i = 0; i < buffCount; i++)
		{
			Buff b = Buff.createBuff(this, reader.Read<Buff.BuffType>());
			b.load(reader);
			buffs.Add(b);
			if (charHUD != null) charHUD.showBuffIcon(b.getBuffType(), isPositive(b));
		}

		bagItems.Clear();
		int itemCount = reader.Read<int>();
		for (int i = 0; i < itemCount; i++)
		{
			Item item = world.initItem(reader.Read<string>(), 1);
			item.load(reader);
			bagItems.Add(item);
			item.onPickup(this);
		}

		wearingSlots = newSlots();
		foreach (BodyPart part in Enum.GetValues(typeof(BodyPart)))
		{
			if (!reader.Read<bool>()) continue;
			Equipment e = world.initItem(reader.Read<string>(), 1) as Equipment;
			e.load(reader);
			e.onPickup(this);
			wearOn(e);
		}

		skillList.Clear();
		int skillCount = reader.Read<int>();
		for (int i = 0; i < skillCount; i++)
		{
			Skill s = Activator.CreateInstance(Type.GetType(reader.Read<string>())) as Skill;
			s.setup(this);
			s.load(reader);
			skillList.Add(s);
		}

		updateAttrackTypes();
		updateHPBar();
	}
#endregion
}
