/*
 * Static shortcuts that return random person names. Each method builds a new PersonNameGenerator
 * with the caller's allowRepetition flag and returns the result of one call on it. The class
 * itself keeps no state between calls. The single-name methods return one string. The
 * multiple-name methods check the count and then pass it on to the generator.
 */
using System;
using System.Collections.Generic;

namespace RandomNameGeneratorLibrary
{
    public static class RandomPersonNameExtensions
    {
        /// <summary>
        /// A fresh generator is made for every call, and allowRepetition goes straight to its
        /// constructor. Its effect is therefore whatever the generator does with it during this one
        /// call.
        /// </summary>
        public static string GenerateRandomFirstName(bool allowRepetition)
        {
            return new PersonNameGenerator(allowRepetition).GenerateRandomFirstName();
        }

        public static string GenerateRandomLastName(bool allowRepetition)
        {
            return new PersonNameGenerator(allowRepetition).GenerateRandomLastName();
        }

        public static string GenerateRandomFemaleFirstName(bool allowRepetition)
        {
            return new PersonNameGenerator(allowRepetition).GenerateRandomFemaleFirstName();
        }

        public static string GenerateRandomMaleFirstName(bool allowRepetition)
        {
            return new PersonNameGenerator(allowRepetition).GenerateRandomMaleFirstName();
        }

        /// <summary>
        /// The first and last name come back as one string, built by the generator.
        /// </summary>
        public static string GenerateRandomFemaleFirstAndLastName(bool allowRepetition)
        {
            return new PersonNameGenerator(allowRepetition).GenerateRandomFemaleFirstAndLastName();
        }

        public static string GenerateRandomMaleFirstAndLastName(bool allowRepetition)
        {
            return new PersonNameGenerator(allowRepetition).GenerateRandomMaleFirstAndLastName();
        }

        public static string GenerateRandomFirstAndLastName(bool allowRepetition)
        {
            return new PersonNameGenerator(allowRepetition).GenerateRandomFirstAndLastName();
        }

        /// <summary>
        /// The count is checked before any generator is created. A negative value throws
        /// ArgumentOutOfRangeException with no parameter name or message. Zero passes the check and
        /// is handed on to the generator.
        /// </summary>
        public static IEnumerable<string> GenerateMultipleFirstAndLastNames(int numberOfNames, bool allowRepetition)
        {
            if (numberOfNames < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return new PersonNameGenerator(allowRepetition).GenerateMultipleFirstAndLastNames(numberOfNames);
        }

        /// <summary>
        /// This and every GenerateMultiple method below repeat the same negative-count check before
        /// delegating.
        /// </summary>
        public static IEnumerable<string> GenerateMultipleLastNames(int numberOfNames, bool allowRepetition)
        {
            if (numberOfNames < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return new PersonNameGenerator(allowRepetition).GenerateMultipleLastNames(numberOfNames);
        }

        public static IEnumerable<string> GenerateMultipleFemaleFirstAndLastNames(int numberOfNames, bool allowRepetition)
        {
            if (numberOfNames < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return new PersonNameGenerator(allowRepetition).GenerateMultipleFemaleFirstAndLastNames(numberOfNames);
        }

        public static IEnumerable<string> GenerateMultipleMaleFirstAndLastNames(int numberOfNames, bool allowRepetition)
        {
            if (numberOfNames < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return new PersonNameGenerator(allowRepetition).GenerateMultipleMaleFirstAndLastNames(numberOfNames);
        }

        public static IEnumerable<string> GenerateMultipleFemaleFirstNames(int numberOfNames, bool allowRepetition)
        {
            if (numberOfNames < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return new PersonNameGenerator(allowRepetition).GenerateMultipleFemaleFirstNames(numberOfNames);
        }

        public static IEnumerable<string> GenerateMultipleMaleFirstNames(int numberOfNames, bool allowRepetition)
        {
            if (numberOfNames < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return new PersonNameGenerator(allowRepetition).GenerateMultipleMaleFirstNames(numberOfNames);
        }
    }
}
