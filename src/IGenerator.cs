/// <summary>
/// The generation callbacks the level asks the world for; World implements them.
/// </summary>
public interface IGenerator
{
	float[] standardRoomChances();
	float[] connectionRoomChances();
	int mobNumToSpawn();
	int zombieCampChance();
	int humanCampChance();
	Mob spawnMob(MobSpawnList spawnList, int cell, Camp camp, bool hasEffect);
	bool useLinearBuilder();
}
