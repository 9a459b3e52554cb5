
/// <summary>
/// Tunes MobRogueZ with the same speed burst every fifth hunting action. Below half maximum HP it
/// also adds an attack buff of +0.2 lasting 3000 on hunting actions whose shared counter is a
/// multiple of five. The base doAction increments that counter first, so both buffs land on the
/// same action.
/// </summary>
public class MobRogue009 : MobRogueZ
{
    protected override void Awake()
    {
        base.Awake();
        TurnsToAddBuff = 5;
        bgmFile = "boss ninja";
    }

    protected override void doAction()
    {
        base.doAction();
        if(state == MobAiState.Hunting && hp < MaxHP * 0.5f)
        {
            if(turnCounter % TurnsToAddBuff == 0)
            {
                var buff = addBuff(Buff.BuffType.Attack) as BuffAttack;
                buff.deltaAttackRate = 0.2f;
                buff.duration = 3000;
                buff.apply();
            }
        }
    }

    protected override void addBuffSeveralTurns()
    {
        var buff = addBuff(Buff.BuffType.Speed) as BuffSpeed;
        buff.deltaSpeedRate = 1.0f;
        buff.duration = 3000;
        buff.apply();
    }
}
