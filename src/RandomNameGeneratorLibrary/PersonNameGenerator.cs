/*
 * Builds random person names from the name lists in Design/RandomNameGeneratorRes: male and female
 * first names and last names, one name a line. Without repetition, a generator hands out each name
 * (or each full name) once; when every name of a list has been handed out, the list starts over.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RandomNameGeneratorLibrary
{
    /// <summary>
    /// Each instance keeps its own used-name sets, so two generators that forbid repetition can
    /// still hand out the same name.
    /// </summary>
    public class PersonNameGenerator : BaseNameGenerator
    {
        const string MaleFirstNameFile = "male_first_names";
        const string FemaleFirstNameFile = "female_first_names";
        const string LastNameFile = "last_names";

        private readonly bool allowRepetition;
        private readonly string[] maleFirstNames;
        private readonly string[] femaleFirstNames;
        private readonly string[] lastNames;

        // Names already handed out, by the list they come from (first names, last names, full names).
        private readonly Dictionary<string, HashSet<string>> usedNames = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// Reads all three lists once. allowRepetition stays fixed for the generator's life.
        /// </summary>
        public PersonNameGenerator(bool allowRepetition)
        {
            this.allowRepetition = allowRepetition;
            maleFirstNames = readNames(MaleFirstNameFile);
            femaleFirstNames = readNames(FemaleFirstNameFile);
            lastNames = readNames(LastNameFile);
        }

        // Empty entries from line breaks and repeated names are left out.
        private static string[] readNames(string fileName)
        {
            // Trimming before Distinct makes "Anna" and " Anna " one name, so the counts passed to
            // pick equal the distinct names. If they were larger, the used set could never reach
            // them, and once every distinct name was taken the draw loop would never end.
            return ReadResourceByLine(fileName).Select(n => n.Trim()).Where(n => n.Length > 0).Distinct().ToArray();
        }

        public string GenerateRandomFirstName()
        {
            // Male or female at even odds, so the name is recorded in the "male" or "female" set
            // rather than a set of its own.
            return randomBool() ? GenerateRandomMaleFirstName() : GenerateRandomFemaleFirstName();
        }

        public string GenerateRandomLastName()
        {
            return pick("last", () => pickFrom(lastNames), lastNames.Length);
        }

        public string GenerateRandomFemaleFirstName()
        {
            return pick("female", () => pickFrom(femaleFirstNames), femaleFirstNames.Length);
        }

        public string GenerateRandomMaleFirstName()
        {
            return pick("male", () => pickFrom(maleFirstNames), maleFirstNames.Length);
        }

        public string GenerateRandomFemaleFirstAndLastName()
        {
            // The full-name set allows first times last combinations. For example, 100 first names
            // and 50 last names give 5000 full names before the set is cleared. This set is apart
            // from the single-name sets, so a full name may reuse a first name already handed out
            // alone.
            return pick("female full", () => pickFrom(femaleFirstNames) + " " + pickFrom(lastNames),
                femaleFirstNames.Length * lastNames.Length);
        }

        public string GenerateRandomMaleFirstAndLastName()
        {
            return pick("male full", () => pickFrom(maleFirstNames) + " " + pickFrom(lastNames),
                maleFirstNames.Length * lastNames.Length);
        }

        public string GenerateRandomFirstAndLastName()
        {
            // Male or female at even odds, each side with its own full-name set.
            return randomBool() ? GenerateRandomMaleFirstAndLastName() : GenerateRandomFemaleFirstAndLastName();
        }

        public IEnumerable<string> GenerateMultipleFirstAndLastNames(int numberOfNames)
        {
            // Every name goes through pick, so without repetition the results stay distinct until
            // their list is used up.
            return generateMultiple(numberOfNames, GenerateRandomFirstAndLastName);
        }

        public IEnumerable<string> GenerateMultipleLastNames(int numberOfNames)
        {
            return generateMultiple(numberOfNames, GenerateRandomLastName);
        }

        public IEnumerable<string> GenerateMultipleFemaleFirstAndLastNames(int numberOfNames)
        {
            return generateMultiple(numberOfNames, GenerateRandomFemaleFirstAndLastName);
        }

        public IEnumerable<string> GenerateMultipleMaleFirstAndLastNames(int numberOfNames)
        {
            return generateMultiple(numberOfNames, GenerateRandomMaleFirstAndLastName);
        }

        public IEnumerable<string> GenerateMultipleFemaleFirstNames(int numberOfNames)
        {
            return generateMultiple(numberOfNames, GenerateRandomFemaleFirstName);
        }

        public IEnumerable<string> GenerateMultipleMaleFirstNames(int numberOfNames)
        {
            return generateMultiple(numberOfNames, GenerateRandomMaleFirstName);
        }

        /// <summary>
        /// A count of zero or less gives an empty list.
        /// </summary>
        private static List<string> generateMultiple(int numberOfNames, System.Func<string> generate)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < numberOfNames; i++)
            {
                names.Add(generate());
            }
            return names;
        }

        // Draws until a name not yet handed out from this list comes up; with repetition allowed the
        // first draw is taken.
        private string pick(string list, System.Func<string> draw, int possibleNames)
        {
            if (allowRepetition)
            {
                return draw();
            }

            HashSet<string> used;
            if (!usedNames.TryGetValue(list, out used))
            {
                used = new HashSet<string>();
                usedNames[list] = used;
            }
            // The set is cleared before drawing. Example: with 3 names all handed out, the fourth
            // call empties the set and may return any of the three.
            if (used.Count >= possibleNames)
            {
                used.Clear();
            }

            string name = draw();
            // Draws again on each hit, which ends because at least one possible name is unused. It
            // gets slower as the set fills: with 99 of 100 used, it takes about 100 draws on
            // average.
            while (used.Contains(name))
            {
                name = draw();
            }
            used.Add(name);
            return name;
        }

        private static string pickFrom(string[] names)
        {
            // The int overload of Random.Range excludes its upper bound, so every index from 0 to
            // Length - 1 can come up.
            return names[Random.Range(0, names.Length)];
        }

        private static bool randomBool()
        {
            // 0 or 1, each with half odds.
            return Random.Range(0, 2) == 0;
        }
    }
}
