/*
 * A summoned ally that joins the hero's camp, lives for a design-set span of world time and then
 * dies. Each turn, doTurn checks that lifespan and then doAction targets the nearest visible
 * enemy, attacking it or spending a tick. If the pet's cell is visible, the attack waits for a
 * bullet or shake tween and resolves in onAttackComplete; off screen it resolves at once. Damage
 * is a weapon roll plus 30% of the hero's attack bonus.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;

public class Pet : Character
{
    public enum PetAI {
        Normal,
        Passive
    }

    // HeroAction state.
    // 1. when it is null, it accepts new action. 
    // 2. when it's not null, it will be executed and wait for animation complete, then set to null.
    // So it will always keep trying to do this action
    protected HeroAction curAction = null;

    PetDesign petDesign;

    protected int attackBonus;

    protected PetAI ai;
    /// <summary>
    /// Values above 1 use visual distance; 1 or less means the target must be adjacent.
    /// </summary>
    protected int attackRange; // Only needed if attackType is Ranged
    protected int duration;
    int startTime;

    // Ranged attack
    protected GameObject bulletPrefab; 

    public Pet()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        name = "Pet";

        // Instantiate an CharHUD object, attaches it to my gameobject
        GameObject hudObj = Instantiate(world.mobHUDPrefab);
        // Get the actual HUD object's script, store it
        charHUD = hudObj.GetComponent<CharHUD>();
        // Set the HUD's parent to my gameobject
        hudObj.transform.SetParent(gameObject.transform);

        // Set initial CharHUD position
        hudObj.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
    }

    //----
    protected override void   Start()
    {
        base.Start();

        // startTime is not saved, so Start is its only source. doTurn compares it with duration:
        // with start 100 and duration 50, the pet dies on its first turn at time 150 or later.
        startTime = world.turnManager.getWorldTime ();
        setCamp (world.getHero ().Camp);
    }

    public override bool initDesign (ActorDesign design) {
        if (!base.initDesign(design))
            return false;

        if (design is PetDesign) {
            petDesign = design as PetDesign;
            attackBonus = petDesign.attackBonus;
            AC = petDesign.AC;

            // Only "normal" is mapped. Any other text leaves ai unchanged, which on a new object
            // is Normal because that is the enum's zero value.
            switch (petDesign.ai) {
            case "normal":
                ai = PetAI.Normal;
                break;
            default:
                break;

            }

            attackRange = petDesign.attackRange;
            duration = petDesign.duration;
            // Resources.Load yields null when no prefab matches. The prefab is only used when
            // attackRange is above 1.
            bulletPrefab = Resources.Load("Prefabs/Bullets/" + petDesign.bullet) as GameObject;
        } else {
            Debug.LogWarning(design.name + " is not PetDesign");
        }

        return true;
    }

    //----
    protected override void Update()
    {
    }

    public override bool doTurn()
    {
        if (!base.doTurn()) {
            return false;
        }

        // Expiry is checked before acting, so the pet takes no action on the turn its time runs
        // out.
        if (startTime + duration <= world.turnManager.getWorldTime()) {
            // Over time, die;
            die(null);
            return false;
        }

        doAction();

        return true;
    }

    protected override void doAction() {
        base.doAction();

        switch (ai) {
        case PetAI.Normal:
            enemy = chooseNearestEnemy();
            // The enemy counts as seen only if it is alive, its cell is in the field of view and
            // it is not invisible. A null enemy gives false.
            bool enemySeen = enemy != null && enemy.isAlive() && world.getLevel().map[enemy.getPos()].fieldOfView && !enemy.IsInvisible();
            aiHunting(enemySeen);
            break;
        case PetAI.Passive:
            spendTime (Design.TICK);
            endMyTurn();
            break;
        }
    }

    protected virtual bool aiHunting(bool enemyInFOV) {
        if (enemyInFOV && canAttack(enemy)) {
            return doAttack(enemy);
        }

        spendTime(Design.TICK);
        endMyTurn();
        return true;
    }

    protected virtual bool canAttack(Character enemy)
    {
        if (attackRange > 1) {
            return distanceInVisual (enemy) <= attackRange;
        } else {
            return world.getLevel().adjacent(pos, enemy.getPos());
        }
    }

    protected override bool doAttack(Character target)
    {
        base.doAttack(target);
        attackMsg = ScriptLocalization.MobAttackMsg;
        attackMsg = attackMsg.Replace ("{MOB}", Design.T(displayName));
        attackMsg = attackMsg.Replace ("{TARGET}", Design.T(target.displayName));

        spendTime (attackTime ());

        bool visible = world.Visible(this.pos);
        // When the pet's cell is visible, damage waits for the bullet or shake tween to end.
        // Otherwise it is applied now and the turn ends without animation.
        if (visible) {
            if (attackRange > 1) {
                fireBullet(target); // ranged attack
            } else {
                // Melee Attack Animation
                transform.DOComplete (true);
                transform.DOShakeScale(Design.CharActionAnimTime, 0.5f, 2, 30, true).OnComplete(()=> {
                    onAttackComplete(null, target);
                });
            }
        } else {
            attack (null, target, false);
            endMyTurn();
        }

        // Returns true when the attack was resolved immediately and false while it still waits on
        // an animation.
        return !visible;
    }

    protected override void move(int cell) {
        // UNUSED Method
    }

    void fireBullet(Character target) {
        GameObject bullet = Instantiate(bulletPrefab);
        bullet.transform.position = transform.position;
        bullet.transform.rotation = Quaternion.LookRotation(Vector3.forward, (target.gameObject.transform.position - bullet.transform.position));

        // The bullet flies in a straight line for 0.2 seconds, then is destroyed and the attack
        // completes.
        bullet.transform.DOMove(target.gameObject.transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(()=> {
            onBulletHitTarget(bullet, target);
        });
    }

    public void onBulletHitTarget(GameObject bullet, Character target) {
        Destroy(bullet);

        onAttackComplete(null, target);
    }

    /// <summary>
    /// Returns null for a null or empty list. Ties keep the first enemy found, since only a
    /// strictly smaller distance replaces it.
    /// </summary>
    Character chooseNearestEnemy () {
        List<Character> enemies = world.findVisibleOpposingCampChars(this);
        if (enemies == null)
            return null;

        Character nearestCharacter = null;
        int closestDistance = int.MaxValue;
        foreach (var e in enemies) {
            int d = distanceInVisual (e);
            if (d < closestDistance) {
                closestDistance = d;
                nearestCharacter = e;
            }
        }

        return nearestCharacter;
    }

    public override void die (BaseObject killer)
    {
        // Handles death without calling the base die. It ends the turn, leaves blood, plays a
        // sound, starts a two-second fade, hides the HUD and destroys the object.
        endMyTurn();
        world.createBlood (transform, bioType);

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("mob_die1");

        charSpriteRenderer.DOFade(0f, 2f);
        charHUD.gameObject.SetActive (false);
        Destroy(gameObject);
    }


    bool actAttack (HeroAction action)
    {
        enemy = action.target as Character;

        // Ranged weapon should be careful with calculating distance since ranged weapon can shot at
        // a distance and no need to be adjacent
        Equipment eq = wearingSlots[BodyPart.Hand1];
        // The pet counts as ranged only if its first-hand slot holds a RangedWeapon. A ranged
        // target must then be within the weapon's range; otherwise it must be adjacent and alive.
        bool isRanged = eq is RangedWeapon;
        bool inRange = (!isRanged && world.getLevel().adjacent(pos, enemy.getPos()) && enemy.isAlive()) ||
            (isRanged && !(distanceInVisual(enemy) > ((eq as RangedWeapon).getRange())));

        if (inRange) {
            spendTime (attackTime ());

            charSpriteObj.transform.DOComplete (true);

            // set proper dir
            setDirToCell(enemy.getPos());

            // A ranged attack hands the shot to the weapon's fireBullet. A melee attack applies
            // damage in onAttackComplete once the shake ends.
            if (isRanged) {
                charSpriteObj.transform.DOShakeScale (Design.CharActionAnimTime, 0.5f, 2, 30, true);
                RangedWeapon rw = eq as RangedWeapon;
                rw.fireBullet (enemy); 
                attackMsg = ScriptLocalization.RangedAttackMsg;
            } else {
                charSpriteObj.transform.DOShakeScale (Design.CharActionAnimTime, 0.5f, 2, 30, true).OnComplete(()=> {
                    onAttackComplete(null, enemy);
                });

                attackMsg = ScriptLocalization.MeleeAttackMsg;        
            }

            attackMsg = attackMsg.Replace ("{ATTACKER}", Design.T(displayName));
            attackMsg = attackMsg.Replace ("{TARGET}", Design.T(enemy.displayName));

            return false;
        } 

        return false;
    }

    protected override void onAttackComplete(Weapon w, BaseObject target)
    {
        attack (w, target);
        // Clearing curAction after the hit lets the pet accept its next action; the base handler
        // runs last.
        curAction = null;

        base.onAttackComplete(w, target);
    }

    public override float getAttackBonus() {
        // Scales the hero's bonus, so a hero bonus of 10 gives 3.0.
        return world.getHero ().getAttackBonus () * 0.3f;
    }

    public override void calcThrowDamage(Weapon throwingWeapon, Damage damage) {
        return ;

    }

    public override void calcDamage(Damage damage) {
        // random([1;0]+weaponrand) + intensity
        //   1. [1, 0] 
        //      insert a [1;0] for un weapon
        //   2. [weaponrand]
        //      Random int in [min;max] of weapon
        int weaponDamage = 1;

        Equipment eq = wearingSlots[BodyPart.Hand1];
        if (eq) {
            Weapon weapon = eq as Weapon;
            weaponDamage += weapon.rollDamage();
        } else {
            // Unity's integer Random.Range excludes the maximum, so this adds 0 and an unarmed pet
            // starts from 1.
            weaponDamage += UnityEngine.Random.Range(0, 1);
        }

        if (weaponDamage < 0) {
            weaponDamage = 0;
            Debug.LogWarning("error calculating weaponDamage");
        }

        float dam = weaponDamage + getAttackBonus();

        Debug.Log(name + " inflicts " + dam + " points: " + getAttackBonus()  + " attack bonus + " + weaponDamage + " weapon damage");

        // The sum is rounded half to even: unarmed with a hero bonus of 5 gives 1 + 1.5 = 2.5,
        // which rounds to 2.
        damage.points = Mathf.RoundToInt(weaponDamage + getAttackBonus());
    }

    // Xml serializable interface
    public override void save(ES2Writer writer)
    {
        // Data's order in ES2 binary file is important
        base.save (writer);

        // Written after the base data in this exact order; load reads the same fields in the same
        // order and types.
        writer.Write (attackBonus);
        writer.Write (ai);
        writer.Write (attackRange);
        writer.Write (duration);
    }

    public override void load(ES2Reader reader)
    {
        // Data's order in binary file is important
        base.load (reader);
        attackBonus = reader.Read<int> ();
        ai = reader.Read<PetAI> ();
        attackRange = reader.Read<int> ();
        // Saves older than version 7 carry no duration, so none is read and the pet keeps the
        // value it already holds.
        if (GameRunData.LoadingDataVer >= 7) {
            duration = reader.Read<int> ();
        }
    }
}
