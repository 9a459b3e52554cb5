/*
 * A gene pickup that a hero collects by stepping on it. Using it adds its amount, set through
 * SetGenePoints, to the persistent run data as talent points and plays a buff sound.
 */
using UnityEngine;

public class GenePowerup : PowerupItem {
    public GenePowerup(){}

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public void SetGenePoints(int points)
    {
        amount = points;
    }

    public override void stepOnByChar(Character ch)
    {
        base.stepOnByChar(ch);

        if (ch is Hero)
        {
            ch.pickUpPowerup(this);
        }
    }

    public override bool use(Actor src, Actor target, int num = 1)
    {
        // Ignores the caller's num and passes the full stored amount as the count to consume, so
        // the whole stack is spent in one use.
        return base.use(src, target, amount);
    }

    protected override void powerUpChar(Character ch)
    {
        SingletonPersistMonoBehaviour<GameRunData>.Instance.AddTalentPoints(this.amount);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("buff");
    }
}
