/*
 * Loads a text resource from Design/RandomNameGeneratorRes and splits it into lines for the name
 * generators.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace RandomNameGeneratorLibrary {
    public abstract class BaseNameGenerator {
        public static string[] ReadResourceByLine(string resourceFileName) {

            string path = Path.Combine("Design", Path.Combine("RandomNameGeneratorRes", resourceFileName));

            TextAsset t = Resources.Load(path) as TextAsset;

            // Splits on every line break (\r\n counts once); empty strings stay in the result, for example
            // after a final line break.
            return Regex.Split(t.text, "\r\n|\n|\r");
        }
    }
}
