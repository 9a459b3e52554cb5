/*
 * A weapon type with no behaviour of its own: its Start, Update, throwMe and onThrowComplete
 * overrides only pass through to the base class.
 */
using UnityEngine;

public class MeleeWeapon :Weapon {
    public MeleeWeapon()
    {
    }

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
    public override void throwMe(int from, int to){
        base.throwMe(from, to);
    }

    protected override void onThrowComplete(Actor who, bool interact){
        if (interact)
        {

        }

        base.onThrowComplete(who, interact);
    }
}
