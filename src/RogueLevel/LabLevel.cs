namespace RogueLevel
{
	/// <summary>
	/// The base at depth 0: the lab (PreLabRoom) with its devices and supply chests, and a hall on
	/// its right holding the exit. The hero starts in the middle row of the lab, left of the door.
	/// </summary>
	public class LabLevel : RegularLevel
	{
		protected override int standardRoomsValue()
		{
			return 0;
		}

		protected override int specialRoomsNum()
		{
			return 0;
		}

		public override void create(World w)
		{
			PreLabRoom lab = new PreLabRoom();
			lab.set(1, 1, 8, 7);
			EmptyRoom hall = new EmptyRoom();
			hall.set(8, 2, 14, 6);
			Door door = new Door(8, 4);
			lab.connected[hall] = door;
			hall.connected[lab] = door;
			rooms.Clear();
			rooms.Add(lab);
			rooms.Add(hall);
			buildMap();

			entrance = point2Cell(3, 4);
			exit = point2Cell(13, 4);
			setCellType(exit, Tiles.EXIT, false);

			w.createComputer(point2Cell(3, 2));
			w.createComputerZombieHolo(point2Cell(5, 2));
			w.createGeneReinitializer(point2Cell(4, 6));
			w.createChestECS(point2Cell(6, 6), ChestSize.BaseSupply);
			w.createChestECS(point2Cell(2, 6), ChestSize.BaseSupplyMid);
		}

		public override void createMobs(World w)
		{
		}

		public override void createItems(World w)
		{
		}
	}
}
