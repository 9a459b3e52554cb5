/// <summary>
/// The generation callbacks the level asks the world for; World implements them.
/// </summary>
public interface IGenerator
{
	float[] standardRoomChances();
}
