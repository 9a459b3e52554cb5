/*
 * Hooks the object's Damageable so that heavy damage sounds an alarm and death spawns a squad of
 * police mobs around its cell. Start must run first, because AlertPolice reads the cached
 * BaseObject. save and load do nothing.
 */
using UnityEngine;

public class PoliceAlertor : MonoBehaviour, IComponentSaver
{
    BaseObject baseObject;
	// Use this for initialization
	void Start () {
        baseObject = GetComponent<BaseObject>();
        Damageable wobj = GetComponent<Damageable>(); 
        if (wobj != null)
        {
            wobj.WillDie += AlertPolice;
			wobj.OnDamaged += OnDamage;
        }
	}
	private void OnDamage(float _hp, float _maxHP)
	{
		// This check runs on each hit while HP is below half, for example 49 of 100.
		if (_hp < _maxHP / 2)
		{
			// This skips the call while the alarm already plays, so it does not restart on every
			// hit.
			if (!AudioManager.Instance.IsPlayingSE("alarm"))
			{
				AudioManager.Instance.PlaySE("alarm", false);
			}
		}
	}

    private void AlertPolice()
    {
        int pos = baseObject.getPos();
        string policeObjName = "Police Officer";
        if (baseObject.getWorld().getHero().Camp == Camp.Human)
        {
            policeObjName = "Polize Offizz";
        }

        // Example: a tier of 3 gives 1 + 3/2 + 3 = 1 + 1 + 3 = 5 mobs, because integer division
        // drops the half.
        int count = 1 + Design.CurrentTire() / 2 + Design.CurrentTire();
        for (int i = 0; i < count; ++i)
        {
            baseObject.getWorld().createMob(policeObjName, baseObject.getWorld().getLevel().findPassableCellAround(pos), true);
        }

		AudioManager.Instance.PlaySE("alarm", false);
    }

	public void save(ES2Writer writer)
	{
		
	}

	public void load(ES2Reader reader)
	{

	}
}
