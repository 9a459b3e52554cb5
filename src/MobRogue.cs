/// <summary>
/// Runs a ranged boss that is never killed outright. die does not call the base version and turns
/// it into another form instead, as does any action that leaves it below half its maximum HP. Each
/// change plays a rebirth sound and an effect, and sets the new form's boss talk to a fixed ID.
/// </summary>
public class MobRogue : RangedMobBoss
{
    protected override void Start()
    {
        base.Start();
        charHUD.showNamePanel();
    }

    public override void die(BaseObject killer)
    {
        TurnForm();
    }

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss ninja");
    }

    protected override void doAction()
    {
        base.doAction();
        if(hp < MaxHP * 0.5f)
        {
            TurnForm();
        }
    }

    private void TurnForm()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
        var newMob = turnForm(false);
        world.effects.turnFormEffect(newMob.transform);
        (newMob as MobBoss).setBossTalk(8000007);
    }
}
