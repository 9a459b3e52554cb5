// Stand-in for namespaces that src/ imports but never uses (GameSparks, ProCamera2D, Ricimi, Easy Save 2 types); a namespace exists in an assembly only through a type, hence one internal placeholder each.
namespace GameSparks.Core
{
	internal class Placeholder
	{
	}
}

namespace Com.LuisPedroFonseca.ProCamera2D
{
	internal class Placeholder
	{
	}
}

namespace Ricimi
{
	internal class Placeholder
	{
	}
}

namespace ES2Types
{
	internal class Placeholder
	{
	}
}
