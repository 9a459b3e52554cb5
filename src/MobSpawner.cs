/// <summary>
/// A coffin that never moves and, while alive, raises a Mummy beside itself every 6 to 10 of its
/// turns, as long as fewer than MaxSpawned mummies are about.
/// </summary>
public class MobSpawner : Mob
{
	public const string SpawnMobName = "Mummy";
	public const int MaxSpawned = 4;

	protected int turnsToSpawn = 6;

	public override bool initDesign(ActorDesign design)
	{
		if (!base.initDesign(design)) return false;
		baseMoveSpeedRate = -1;
		return true;
	}

	protected override void doAction()
	{
		if (--turnsToSpawn <= 0)
		{
			turnsToSpawn = RandomExt.IntRange(6, 10);
			if (world.getMobCount(SpawnMobName) < MaxSpawned)
			{
				int cell = world.getLevel().findEmptyCellAround(pos);
				Mob mummy = world.createMob(SpawnMobName, cell, true);
				if (mummy != null)
				{
					mummy.state = MobAiState.Hunting;
					SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
				}
			}
		}
		base.doAction();
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		writer.Write(turnsToSpawn);
	}

	public override void load(ES2Reader reader)
	{
		base.load(reader);
		turnsToSpawn = reader.Read<int>();
	}
}
