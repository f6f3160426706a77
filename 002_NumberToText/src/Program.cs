/*
 * Converts two sample integers to words, one in German and one without naming a language.
 */
using NumberToWordsLib;

namespace NumberToText
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            string textA = HumanReadableInteger.NumberToText(3101010101010, Language.German);
            // With no language given, the library's own choice applies.
            string textB = HumanReadableInteger.NumberToText(3000000);
        }
    }
}
