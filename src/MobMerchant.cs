/*
 * Runs a merchant that drops nothing and may be a kidnap victim. Past depth 1, a merchant is
 * kidnapped with a 20% chance when its ID is created. The first action it takes with the hero
 * beside it then spawns hostile mobs around it, once. Both flags are saved, and loaded for data
 * version 5 or later.
 */
using UnityEngine;

public class MobMerchant : Mob {
    protected bool isKidnapped;
    protected bool isBanditsSpawned;

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }

    public override void CreateID() {
        base.CreateID();
        // At depth 1 it is never kidnapped.
        isKidnapped = world.Depth > 1 && RandomExt.Float() < 0.2f;
        isBanditsSpawned = false;
    }

    /// <summary>
    /// Overridden empty, so it never drops anything.
    /// </summary>
    protected override void dropItems(bool hasFlesh) {
    }

    protected override void doAction() {
        base.doAction();
        if (isKidnapped && !isBanditsSpawned && world.isHeroAdjacent(pos)) {
            int spawnNum = 0;
            for (int i = 0; i < Level.NEIGHBOURS4.Length; i++) {
                LevelCell spawnCell = world.getLevel().map[pos + Level.NEIGHBOURS4[i]];
                // Bandits fill each passable orthogonal neighbour that no one stands on, so up to
                // 4 appear.
                if (spawnCell.passable && spawnCell.index != world.getHero().getPos() && world.findActor(spawnCell.index) == null) {
                    // A Player-side merchant draws a "Bandit", any other an "Infection Stealer";
                    // each spawned mob hunts and targets the merchant.
                    string banditName = camp == Camp.Player ? "Bandit" : "Infection Stealer";
                    Mob mob = world.createMob(banditName, spawnCell.index, true);
                    mob.state = MobAiState.Hunting;
                    mob.setEnemy(this, true);
                    spawnNum++;
                }
            }
            AudioManager.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
            // Set after the loop, so the ambush happens once even if no cell was free; the log
            // then reports 0.
            isBanditsSpawned = true;
            GLog.n(string.Format(I2.Loc.ScriptLocalization.BanditsAppear, spawnNum));
        }
    }

	public override void load(ES2Reader reader) {
        base.load(reader);
        // Older saves keep whatever flag values were set before load.
        if (GameRunData.LoadingDataVer >= 5) {
            isKidnapped = reader.Read<bool>();
            isBanditsSpawned = reader.Read<bool>();
        }
    }

	public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(isKidnapped);
        writer.Write(isBanditsSpawned);
    }
}
