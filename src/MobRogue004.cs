/// <summary>
/// Runs a ranged boss that counts its actions only once its HP is below 70% of maximum. On every
/// sixth counted action it gives itself a speed buff of rate 1.5 lasting 4000. Each attack debuff
/// it applies also has a 20% chance to stun the hero for 1000, whichever enemy was hit.
/// </summary>
public class MobRogue004 : RangedMobBoss
{
    private int turnCounter;
    private const int TurnsPerDesision = 6;

    protected override void Start()
    {
        base.Start();
        charHUD.showNamePanel();
    }

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss ninja");
    }

    protected override void doAction()
    {
        base.doAction();
        if(hp < MaxHP * 0.7f)
        {
            turnCounter++;
            if(turnCounter % TurnsPerDesision == 0)
            {
                var buff = addBuff(Buff.BuffType.Speed) as BuffSpeed;
                buff.deltaSpeedRate = 1.5f;
                buff.duration = 4000;
                buff.apply();
            }
        }
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);
        if(RandomExt.Float() < 0.2f)
        {
            var buff = world.getHero().addBuff(Buff.BuffType.Stun) as BuffStun;
            buff.duration = 1000;
            buff.apply();
        }
    }
}
