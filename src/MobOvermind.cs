/*
 * Runs a ranged boss with the large HUD that, on its first Start, puts an egg powerup set to its
 * own camp on every NativeFloor cell of its room. Half of its hits also stun the target for 3000.
 */
using I2.Loc;
using UnityEngine;

public class MobOvermind : RangedMobBoss
{
    private bool hasSpawnedEggs;

    protected override void Awake()
    {
        base.Awake();
        this.setHUDforHighBoss64();
    }

    protected override void Start()
    {
        base.Start();

        // The flag is saved and loaded, so once set the eggs are not spawned again.
        if (!this.hasSpawnedEggs)
        {
            this.hasSpawnedEggs = true;
            var level = this.world.getLevel() as RogueLevel.RegularLevel;
            // The lookup expects the boss to stand inside a room; only cells typed NativeFloor get
            // eggs.
            var room = level.getRoomForPoint(level.cell2Point(this.pos));
            var points = room.getPoints();
            foreach (var p in points)
            {
                var cell = World.instance.getLevel().point2Cell(p);
                var ct = level.getCellType(cell);
                if (ct == RogueLevel.CellType.NativeFloor)
                {
                    var egg = World.instance.createItemInCell(Design.ItemEggName, cell) as EggPowerup;
                    egg.SetCamp(this.camp);
                }
            }
        }
    }

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss joker");
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);

        if (RandomExt.Float() < 0.5f)
        {
            var buff = enemy.addBuff(Buff.BuffType.Stun) as BuffStun;
            buff.duration = 3000;
            buff.apply();
        }
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);

        writer.Write(this.hasSpawnedEggs);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);

        this.hasSpawnedEggs = reader.Read<bool>();
    }
}
