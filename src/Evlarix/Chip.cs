// Named by a using directive only (RogueLevel/SurgeryRoom.cs); nothing is declared in it.
namespace Evlarix.Chip
{
}
