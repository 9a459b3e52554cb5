using UnityEngine;
using DG.Tweening;

public class MobWorker : Mob
{
    public MobWorker () {
    }

    protected override void Start ()
    {
        base.Start ();

        // 30% of workers get dialogue 1008 on spawn.
        if (RandomExt.Float() < 0.3f)
            assignDialogue(1008); // random spawn a special dialog. it doesn't affect game result
    }
}
