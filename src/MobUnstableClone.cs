using UnityEngine;
using DG.Tweening;
using I2.Loc;

/// <summary>
/// Clone that chases a fixed enemy and can blow itself up, damaging the area around it.
/// </summary>
public class MobUnstableClone : Mob
{
    public MobUnstableClone () {
    }

    /// <summary>
    /// Keeps the current enemy instead of reselecting, so the clone never switches targets.
    /// </summary>
    protected override Character chooseEnemy ()
    {
        // Clone always follow the moster trying to kill
        return enemy;
    }

    public void selfExplode (float damage) {

        // DOTween
        transform.DOComplete (true);

        // Damage is dealt only when the 0.2s scale tween completes, not at the time of the call.
        transform.DOScale(3f, 0.2f).OnComplete(()=> {
            onExplosionComplete(damage);
        });

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("fireBall");

        // log
        GLog.n(string.Format(ScriptLocalization.TriggerExplosionCauseDamage, Design.T(displayName), string.Empty + Mathf.RoundToInt( damage)));
    }

    void onExplosionComplete(float damage) {
        world.onExplosion(this, pos, 10, Bomb.ExplodeShape.Square, damage, Bomb.EffectType.CampExplosion);
        // since self explode would look like attack, add ai to ensure it will die after one turn
        endMyTurn();
        die(this);
    }
}
