/*
 * An egg pickup on the map: when a hero steps on it, the hero picks it up, and the pickup hatches
 * a Larva mob in the egg's cell. The Larva joins the camp given through SetCamp and starts out
 * hunting. The hasCreated flag stops a second powerUpChar call from hatching again. The camp is
 * written on save, and it is read back on load only when the save data version is at least 1.
 */
using UnityEngine;
using System;
using ES2Types;
using I2.Loc;

public class EggPowerup : PowerupItem {
    public bool hasCreated = false;
    Camp camp;
	// Use this for initialization
	public EggPowerup () {}

	// Use this for initialization
	protected override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}

    public void SetCamp(Camp c){
        camp = c;
    }

    public override void stepOnByChar(Character ch){
        base.stepOnByChar(ch);

        if (ch is Hero){
            ch.pickUpPowerup(this);
        }
    }

    protected override void powerUpChar(Character ch){
        if (hasCreated){
            return;
        }
        // Set before the Larva is created, so any later call stops at the guard above.
        hasCreated = true;
        var larva = world.createMob("Larva", pos, false);
        larva.setCamp(camp);
        larva.state = MobAiState.Hunting;
        GLog.i(string.Format(ScriptLocalization.AMobOutOfEgg, Design.T("Larva")));
        // Random.Range with int arguments excludes its upper bound, so this plays either
        // "eggBurst0" or "eggBurst1".
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("eggBurst" + UnityEngine.Random.Range(0, 2));
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
    }

    #region Save and Load

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(camp);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        // Saves older than version 1 hold no camp value, so nothing is read for them and camp
        // keeps its default value.
        if (GameRunData.LoadingDataVer >= 1){
            camp = reader.Read<Camp>();
        }
    }
    #endregion
}
