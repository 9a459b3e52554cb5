using UnityEngine;
using System.IO;
using DG.Tweening;
using I2.Loc;

/// <summary>
/// Mob that attacks from range with a bullet and backs away when its enemy is too close.
/// </summary>
public class RangedMob : Mob
{
    protected int attackRange;

    GameObject bulletPrefab;

    // lots of fire animation (the same sprite as melee none-attack animation) are short and a little too late in effect-per-frame. 
    // use more obvious but simple animation to handle this instead
    Vector3 upOffset = new Vector3(0f, 0.16f, 0f);

    int bossTalkID_obsolete = -1;

    public RangedMob () {
    }

    protected override void Awake()
    {
        base.Awake ();
    }

    protected override void Start ()
    {
        base.Start ();

    }

    protected override void Update ()
    {
        base.Update ();
    }

    public override bool initDesign(ActorDesign design) {
        if (!base.initDesign(design))
            return false;
        
        if (design is MobDesign) {
            MobDesign mobDesign = design as MobDesign;

            // Ranged attack: sprites
            attackRange = mobDesign.attackRange;

            // Ranged attack: bullet
            bulletPrefab = Resources.Load("Prefabs/Bullets/" + mobDesign.bullet) as GameObject;
        } 

        return true;
    }

    protected override bool doAttack(Character enemy)
    {
        attackMsg = ScriptLocalization.MobAttackMsg;
        attackMsg = attackMsg.Replace("{MOB}", Design.T(displayName));
        attackMsg = attackMsg.Replace("{TARGET}", Design.T(enemy.displayName));

        spendTime(attackTime());

        // Visibility is captured before firing; the return value reports that the attack was not
        // shown.
        bool visible = world.Visible(this.pos);

        fireBullet(enemy);

        return !visible;
    }
    protected override bool canAttack(Character enemy)
    {
        // Mob-against-mob shots are refused only when neither side is visible.
        if (enemy is Mob && !world.Visible(pos) && !world.Visible(enemy.getPos())) return false;

        return distanceInVisual (enemy) <= attackRange;
    }
   
    /// <summary>
    /// True when the enemy is within half the attack range, e.g. range 5 gives distance 2 or less.
    /// </summary>
    protected virtual bool needToKeepDistance(Character enemy) {
        // If can't move, then don't have to keep distance
        if (moveSpeed() <= 0 || enemy == null)
            return false;
        
        // if the distance between him and the hero is too short, ranged mob will try to move futher 
        return distanceInVisual(enemy) <= attackRange / 2;
    }

    protected override bool aiHunting(bool enemyInFOV, bool justAlerted) {
        enemySeen = enemyInFOV;
        bool needToKeepDistance = this.needToKeepDistance (enemy);

        if (enemyInFOV)
            targetPos = enemy.getPos();
        
        if (attractiveTarget != null)
            targetPos = attractiveTarget.getPos();

        // A guardian outside its target room returns to its previous state and, if the hero is out
        // of sight, gets a 3-turn HP buff of 10% of max HP.
        if (parentAi == MobAiState.Guardian && !isInGuardianTargetsRoom()) {
            popAiState ();
            spendTime (moveTime ());
            endMyTurn ();
            if (!IsHeroInSight()) {
                BuffHP buffHP = addBuff(Buff.BuffType.HP) as BuffHP;
                buffHP.deltaHP = maxHP * 0.1f;
                buffHP.duration = 3;
            }
            return true;
        }

        // Backing off only 60% of the time leaves a chance to shoot at close range.
        if (needToKeepDistance && RandomExt.Float () < 0.6f) {
            if (targetPos != -1 && getFurther (targetPos)) {// e.g. Archer will back off instead of attack when the player is too close, consumes tons of faith.
            } else {
                // With no way to retreat the turn is still used up so the AI cannot stall.
                spendTime(Design.TICK);
                endMyTurn();
            }
            return true;
        }

        if (enemyInFOV && canAttack(enemy)) {
            return doAttack(enemy);
        }

        if (targetPos != -1 && getCloser(targetPos))
            return true;

        // Neither attack nor approach was possible: restore the previous state, or start wandering
        // to a random destination.
        if (parentAi != MobAiState.Passive) {
            popAiState();
        } else {
            state = MobAiState.Wandering;
            roundsInWandering = 0;
            targetPos = world.getLevel().randomDestination();
       }

        // since the mob can't move and attack, need to spend turn 
        spendTime(Design.TICK);
        endMyTurn();
        return true;
    }

    public virtual void fireBullet(Character target) {
        Vector3 spawnPos, targetPos;
        spawnPos = transform.position + upOffset;
        targetPos = target.gameObject.transform.position + upOffset;

        Quaternion rot = Quaternion.LookRotation(Vector3.forward, targetPos - spawnPos);

        GameObject bulletObj = GameObject.Instantiate(bulletPrefab, spawnPos, rot);
        Bullet bullet = bulletObj.GetComponent<Bullet>();

        // Hit and damage are resolved when the linear flight of bullet.flyingTime finishes.
        bulletObj.transform.DOMove(targetPos, bullet.flyingTime).SetEase(Ease.Linear).OnComplete(()=> {
            onHitTarget(bulletObj, target);
        });

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_fire");
    }

    public void onHitTarget(GameObject bullet, Character target) {
        world.effects.hit(bullet.transform.position);
        Destroy(bullet);

        onAttackComplete(null, target);
    }

    public override void save (ES2Writer writer)
    {
        base.save (writer);

        // Field order here must match load.
        writer.Write(attackRange);
        // no longer needed as artifact has been implemented
        // In ver2: for compatibility, has to be written in the data
        writer.Write(bossTalkID_obsolete);
    }

    public override void load (ES2Reader reader)
    {
        base.load (reader);

        attackRange = reader.Read<int> ();

        // for save compatible
        // In ver2: for compatibility, has to be written in the data
        if (GameRunData.LoadingDataVer >= 1) {
            bossTalkID_obsolete = reader.Read<int>();
        }
    }
}
