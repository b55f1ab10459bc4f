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

            Object resource = Resources.Load(path);
            TextAsset t = resource as TextAsset;

            string str = t.text;

            // Splits on every line break (\r\n counts once); empty strings stay in the result, for example
            // after a final line break.
            string[] strArr = Regex.Split(str, "\r\n|\n|\r");

            return strArr;
        }
    }
}
