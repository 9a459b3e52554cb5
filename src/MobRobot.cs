/*
 * Runs a robot mob that starts inactive and neutral and is switched on by an activator chip.
 * Activation spends durability from the chip's Armor component, which acts as the battery. It then
 * binds the robot as a pet of the new master, joins the master's camp, and sets stats and sprite
 * from a type rolled when the ID is created. While active, each turn compares the time elapsed
 * since activation with LifeTime, keeps the robot's camp matched to its master, applies area
 * effects for the assist types and refreshes the energy bar. When time runs out, Deactiveate drops
 * the chip and returns the robot to a passive neutral state.
 */
using Boomlagoon.JSON;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class MobRobot : RangedMob
{
    /// <summary>
    /// chooseRandomType passes five weights, so its result only covers the first five values; count
    /// is never rolled there.
    /// </summary>
    public enum RobotType
    {
        melee,
        ranged,
        assistBuff,
        assistDebuff,
        assistHPSpeed,
        count
    };
    /// <summary>
    /// Measured in the same units as myTime. Activate overwrites it with the hero or NPC lifetime
    /// depending on who the master is.
    /// </summary>
    protected int LifeTime = Design.HERO_ROBOT_LIFE_TIME;
    /// <summary>
    /// The myTime value at activation. Elapsed time is myTime minus this, and it drives both the
    /// expiry check and the energy bar.
    /// </summary>
    private int activateTime;
    private bool activated;
    private Sprite inactiveStateSprite;
    private Sprite meleeEnemySprite, meleeAllySprite;
    private Sprite rangedEnemySprite, rangedAllySprite;
    private Sprite assistEnemySprite, assistAllySprite;
    private RobotType robotType;

    protected override void Awake()
    {
        base.Awake();
        inactiveStateSprite = Resources.Load<Sprite>("Zombie/npc/robot__04_neutral");
        meleeEnemySprite = Resources.Load<Sprite>("Zombie/npc/robot__01_enemy");
        meleeAllySprite = Resources.Load<Sprite>("Zombie/npc/robot__01_ourarmy");
        rangedEnemySprite = Resources.Load<Sprite>("Zombie/npc/robot__02_enemy");
        rangedAllySprite = Resources.Load<Sprite>("Zombie/npc/robot__02_ourarmy");
        assistEnemySprite = Resources.Load<Sprite>("Zombie/npc/robot__03_enemy");
        assistAllySprite = Resources.Load<Sprite>("Zombie/npc/robot__03_ourarmy");

        // A fresh robot is inactive, so its HP bar starts hidden until Activate shows it.
        charHUD.hideHPBar();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void CreateID()
    {
        base.CreateID();
        // The type is rolled only when the ID is created. A loaded robot gets its type back from
        // the save instead.
        chooseRandomType();
    }

    public override bool initDesign(ActorDesign design)
    {
        if (!base.initDesign(design))
        {
            return false;
        }
        var d = design as MobDesign;
        if (d == null) { }
        return true;
    }

    /// <summary>
    /// Walks the bag from the end, so indexes stay valid if dropping an item removes it from
    /// bagItems. Only items carrying an ActivatorChip are dropped, at the robot's cell.
    /// </summary>
    protected void dropChip(bool showEffects)
    {
        for (int i = bagItems.Count - 1; i >= 0; i--)
        {
            var item = bagItems[i];
            if (item.GetComponent<ActivatorChip>() != null)
            {
                item.dropAround(pos, false, showEffects);
                if (showEffects)
                {
                    world.playItemDropSound(item);
                }
            }
        }
    }

    public void Deactiveate(bool showEffects)
    {
        // Clearing the flag first makes doTurn skip the lifetime and aura work from then on.
        this.activated = false;
        dropChip(showEffects);
        unPet();
        setCamp(Camp.NeutralFriendly);
        // Restores the design's translated name in place of the type name set on activation.
        displayName = Design.T(design.name);
        baseMoveSpeedRate = -1;
        state = MobAiState.Passive;
        charSpriteRenderer.sprite = inactiveStateSprite;
        charHUD.hideHPBar();
        charHUD.hideEnergyBar();
        if (showEffects == true)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("powerdown");
        }
        // Deactivation uses up the robot's turn.
        spendTime(Design.TICK);
        endMyTurn();
    }

    /// <summary>
    /// Returns true only when the chip's battery could pay the activation cost. A chip that cannot
    /// pay leaves the robot deactivated and returns false.
    /// </summary>
    public bool Activate(Character newMaster, ActivatorChip activatorChip, float attributeRate=1.0f)
    {
        if (activatorChip == null)
        {
            UnityEngine.Debug.Log("There is no activator.");
            return false;
        }

        // Any chip already in the bag is removed and destroyed before the new one is charged, so
        // the robot holds at most the new chip after this. The loop runs backward because removal
        // shrinks bagItems.
        for (int i = bagItems.Count - 1; i >= 0; i--)
        {
            var item = bagItems[i];
            if (item.GetComponent<ActivatorChip>() != null)
            {
                removeItemFromBag(item);
                item.DestroyGO();
            }
        }
            
        var battery = activatorChip.GetComponent<Armor>();

        if (battery.decreaseDurability(Design.DurabilityLoss_Activate))
        {
            this.activated = true;
            this.activateTime = myTime;
            // Hero masters and other masters get different lifetimes.
            this.LifeTime = (newMaster is Hero) ? Design.HERO_ROBOT_LIFE_TIME : Design.NPC_ROBOT_LIFE_TIME;
            pet(newMaster);
            setCamp(newMaster.Camp);
            baseMoveSpeedRate = 1.5f;
            // Stats scale from the master's stats, so this must run after pet and setCamp, and the
            // sprite choice inside it must see the new camp.
            setAttributesByType(newMaster, attributeRate);
            charHUD.showHPBar();
            updateHPBar();
            charHUD.showEnergyBar();
            updateEnergyBar();
            // The new chip's own object goes into the bag. Its ActivatorChip component lets
            // dropChip and the next Activate find it.
            addItemToBag(battery, false);
            // The effect and sound play only when the robot's cell is visible, but activation
            // itself happens either way.
            if (world.Visible(getPos()))
            {
                world.effects.robotActivate(transform);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("powerup");
            }
            return true;
        }
        Deactiveate(true);
        return false;
    }

    protected virtual void updateEnergyBar()
    {
        // Remaining time over total lifetime. Example: LifeTime 10000, activated at myTime 2000,
        // now 5000, gives a bar of 7000 out of 10000.
        var val = (float)(LifeTime - (myTime - activateTime));
        var maxVal = (float)LifeTime;
        charHUD.updateEnergyBar(val, maxVal, CharHUD.EnergyBarColor);
    }

    /// <summary>
    /// Overrides the lifetime until the next Activate resets it by master type.
    /// </summary>
    public void setLifeTime(int miliseconds)
    {
        LifeTime = miliseconds;
    }

    public override void updateAttrackTypes()
    {
        base.updateAttrackTypes();
        attractableType = AttractType.Light | AttractType.Energy | AttractType.Sound;
    }

    protected void chooseRandomType()
    {
        // Weights are in enum order, so melee and ranged are each three times as likely as any one
        // assist type.
        robotType = (RobotType)RandomExt.chances(33f, 33f, 11f, 11f, 11f); 
    }

    protected void setAttributesByType(Character newMaster, float attributeRate)
    {
        switch (robotType)
        {
            case RobotType.melee:
            default:
                // Example with rate 1, master base max HP 100 and attack bonus 10: melee gets 80
                // HP and attack max(2, 2) = 2; ranged gets 10 HP and attack 5; assist gets 25 HP
                // and attack max(1, 1) = 1.
                setBaseMaxHP(Mathf.RoundToInt(attributeRate * newMaster.getBaseMaxHP() * 0.8f));
                attackBonus = Mathf.Max(2, Mathf.RoundToInt(attributeRate * newMaster.getAttackBonus() * 0.2f));
                attackRange = 1;
                displayName = "α-GO";
                break;
            case RobotType.ranged:
                setBaseMaxHP(Mathf.RoundToInt(attributeRate * newMaster.getBaseMaxHP() * 0.1f));
                attackBonus = Mathf.Max(2, Mathf.RoundToInt(attributeRate * newMaster.getAttackBonus() * 0.5f));
                attackRange = 3;
                displayName = "β-GO";
                break;
            // All three assist types share stats and sprite; they differ only in their per-turn
            // effect in doTurn.
            case RobotType.assistBuff:
            case RobotType.assistDebuff:
            case RobotType.assistHPSpeed:
                setBaseMaxHP(Mathf.RoundToInt(attributeRate * newMaster.getBaseMaxHP() * 0.25f));
                attackBonus = Mathf.Max(1, Mathf.RoundToInt(attributeRate * newMaster.getAttackBonus() * 0.1f));
                attackRange = 2;
                displayName = "γ-GO";
                break;
        }
        setSpriteByType();
    }

    protected void setSpriteByType()
    {
        // Allied means sharing the hero's camp, not the master's. A robot whose master sides
        // against the hero shows the enemy sprite.
        var allied = (Camp == world.getHero().Camp);
        switch (robotType)
        {
            case RobotType.melee:
            default:
                charSpriteRenderer.sprite = (allied) ? meleeAllySprite : meleeEnemySprite;
                break;
            case RobotType.ranged:
                charSpriteRenderer.sprite = (allied) ? rangedAllySprite : rangedEnemySprite;
                break;
            case RobotType.assistBuff:
            case RobotType.assistDebuff:
            case RobotType.assistHPSpeed:
                charSpriteRenderer.sprite = (allied) ? assistAllySprite : assistEnemySprite;
                break;
        }
    }

    public override bool doTurn()
    {
        if (!base.doTurn())
        {
            return false;
        }
        // An inactive robot skips the lifetime check and area effects.
        if (activated == false)
        {
            return base.doTurn();
        }
        // Lifetime is checked before effects, so an expired robot does no aura work on its last
        // turn.
        if (myTime - activateTime >= LifeTime)
        {
            Deactiveate(true);
        }
        else
        {
            // Copies the master's camp every turn, so the robot follows any camp change of its
            // master.
            if (world && Master.Ref() != null)
            {
                setCamp(Master.Ref().Camp);
            }
            switch (robotType)
            {
                case RobotType.assistBuff:
                    // Every Character in the square area of viewDistance that shares the robot's
                    // camp gets an attack buff of +0.15 and an AC buff of +2, renewed each turn.
                    var targetsInAreaBuff = world.findObjsInArea(pos, viewDistance, Bomb.ExplodeShape.Square);
                    foreach (var target in targetsInAreaBuff)
                    {
                        if ((target is Character) && ((target as Character).Camp == Camp))
                        {
                            var targetChar = target as Character;
                            var buffAttack = targetChar.addBuff(Buff.BuffType.Attack) as BuffAttack;
                            buffAttack.deltaAttackRate = 0.15f;
                            buffAttack.apply();

                            var buffAC = targetChar.addBuff(Buff.BuffType.AC) as BuffAC;
                            buffAC.deltaAC = 2;
                            buffAC.apply();
                        }
                    }
                    break;
                case RobotType.assistDebuff:
                    // Only Mobs of another camp are hit, so a hostile hero is not debuffed. Each
                    // hit mob gets -0.15 attack and -2 AC.
                    var targetsInAreaDebuff = world.findObjsInArea(pos, viewDistance, Bomb.ExplodeShape.Square);
                    foreach (var target in targetsInAreaDebuff)
                    {
                        if ((target is Mob) && ((target as Mob).Camp != Camp))
                        {
                            var targetChar = target as Mob;
                            var buffAttack = targetChar.addBuff(Buff.BuffType.Attack) as BuffAttack;
                            buffAttack.deltaAttackRate = -0.15f;
                            buffAttack.apply();

                            var buffAC = targetChar.addBuff(Buff.BuffType.AC) as BuffAC;
                            buffAC.deltaAC = -2;
                            buffAC.apply();
                        }
                    }
                    break;
                case RobotType.assistHPSpeed:
                    // Same-camp characters in range are healed by 1% of their max HP each turn.
                    // Example: MaxHP 200 gives 2 per turn.
                    var targetsInAreaSpeed = world.findObjsInArea(pos, viewDistance, Bomb.ExplodeShape.Square);
                    foreach (var target in targetsInAreaSpeed)
                    {
                        if ((target is Character) && ((target as Character).Camp == Camp))
                        {
                            var targetChar = target as Character;
                            var buffHp = targetChar.addBuff(Buff.BuffType.HP) as BuffHP;
                            buffHp.deltaHP = targetChar.MaxHP * 0.01f;
                            buffHp.apply();
                        }
                    }
                    // A second area query slows every Mob of another camp by a speed rate of -0.3.
                    var mobTargetsInAreaSpeed = world.findObjsInArea(pos, viewDistance, Bomb.ExplodeShape.Square);
                    foreach (var target in mobTargetsInAreaSpeed)
                    {
                        if ((target is Mob) && ((target as Mob).Camp != Camp))
                        {
                            var targetChar = target as Mob;
                            var buffSpeed = targetChar.addBuff(Buff.BuffType.Speed) as BuffSpeed;
                            buffSpeed.deltaSpeedRate = -0.3f;
                            buffSpeed.apply();
                        }
                    }
                    break;
            }

            // The bar is refreshed only on turns when the robot is still active.
            updateEnergyBar();
        }
        return base.doTurn();
    }

    /// <summary>
    /// Fields follow base data in a fixed order that load reads back identically.
    /// </summary>
    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(LifeTime);
        writer.Write(activateTime);
        writer.Write(activated);
        writer.Write(robotType);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        LifeTime = reader.Read<int>();
        activateTime = reader.Read<int>();
        activated = reader.Read<bool>();
        robotType = reader.Read<RobotType>();
        // Only active robots restore the type sprite and both bars. Inactive ones keep the state
        // set up in Awake.
        if (activated)
        {
            setSpriteByType();

            charHUD.showHPBar();
            updateHPBar();
            charHUD.showEnergyBar();
            updateEnergyBar();
        }
    }
}
