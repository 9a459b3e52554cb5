// Stand-in for RandomNameGeneratorLibrary: first names from Bogus's English name data, drawn with UnityEngine.Random.
using Bogus;
using Bogus.DataSets;

namespace RandomNameGeneratorLibrary
{
	public class PersonNameGenerator
	{
		readonly Name names = new Name("en");

		// What the flag meant is unknown; it is not used.
		public PersonNameGenerator(bool flag)
		{
		}

		public string GenerateRandomMaleFirstName()
		{
			return Next(Name.Gender.Male);
		}

		public string GenerateRandomFemaleFirstName()
		{
			return Next(Name.Gender.Female);
		}

		// Each name is seeded from UnityEngine.Random, so a seeded run repeats its names.
		string Next(Name.Gender gender)
		{
			names.Random = new Randomizer(UnityEngine.Random.Range(0, int.MaxValue));
			return names.FirstName(gender);
		}
	}
}
