
/// <summary>
/// Serves as a boss base that counts its actions while hunting. Each time the counter reaches a
/// multiple of TurnsToAddBuff, it calls the overridable addBuffSeveralTurns, which here grants a
/// speed buff of 1.0 lasting 3000. When it first sees the hero it plays bgmFile, which subclasses
/// can set in Awake. The counter is saved after base data.
/// </summary>
public class MobRogueZ : MobBoss
{
    protected int turnCounter;
    protected int TurnsToAddBuff = 5;
    protected string bgmFile = "boss ninja";

    protected override void Start()
    {
        base.Start();
        charHUD.showNamePanel();
    }

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(bgmFile);
    }

    protected override void doAction()
    {
        base.doAction();
        if(state == MobAiState.Hunting)
        {
            turnCounter++;
            if(turnCounter % TurnsToAddBuff == 0)
            {
                addBuffSeveralTurns();
            }
        }
    }

    protected virtual void addBuffSeveralTurns()
    {
        var buff = addBuff(Buff.BuffType.Speed) as BuffSpeed;
        buff.deltaSpeedRate = 1.0f;
        buff.duration = 3000;
        buff.apply();
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(turnCounter);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        turnCounter = reader.Read<int>();
    }
}
