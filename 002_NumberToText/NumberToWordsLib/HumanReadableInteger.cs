namespace NumberToWordsLib
{
    /// <summary>The languages a number can be written in.</summary>
    public enum Language
    {
        English,
        German
    }

    /// <summary>Writes whole numbers out in words.</summary>
    public static class HumanReadableInteger
    {
        private static readonly string[] EnglishSmall = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten",
            "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };
        private static readonly string[] EnglishTens = { "", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };
        // Short scale: each name is a thousand times the one before.
        private static readonly string[] EnglishScales = { "", " thousand", " million", " billion", " trillion", " quadrillion", " quintillion" };
        private static readonly string[] GermanSmall = { "null", "eins", "zwei", "drei", "vier", "fünf", "sechs", "sieben", "acht", "neun", "zehn",
            "elf", "zwölf", "dreizehn", "vierzehn", "fünfzehn", "sechzehn", "siebzehn", "achtzehn", "neunzehn" };
        private static readonly string[] GermanTens = { "", "", "zwanzig", "dreißig", "vierzig", "fünfzig", "sechzig", "siebzig", "achtzig", "neunzig" };
        // Long scale: Million 10^6, Milliarde 10^9, Billion 10^12, Billiarde 10^15, Trillion 10^18.
        private static readonly string[] GermanScales = { "Million", "Milliarde", "Billion", "Billiarde", "Trillion" };

        /// <summary>Returns the number written out in words in the language (English by default).</summary>
        public static string NumberToText(long number, Language language = Language.English)
        {
            // Negated as -(number + 1) + 1 so that long.MinValue does not overflow.
            ulong magnitude = number < 0 ? (ulong)(-(number + 1)) + 1 : (ulong)number;
            string text = number == 0 ? (language == Language.German ? "null" : "zero")
                : language == Language.German ? German(magnitude) : English(magnitude);
            return number < 0 ? "minus " + text : text;
        }

        private static string English(ulong n)
        {
            string text = "";
            for (int scale = 0; n > 0; scale++, n /= 1000)
            {
                int group = (int)(n % 1000);
                if (group > 0)
                    text = EnglishBelowThousand(group) + EnglishScales[scale] + (text.Length > 0 ? " " + text : "");
            }
            return text;
        }

        private static string EnglishBelowThousand(int n)
        {
            string text = n >= 100 ? EnglishSmall[n / 100] + " hundred" : "";
            n %= 100;
            if (n == 0)
                return text;
            string rest = n < 20 ? EnglishSmall[n] : EnglishTens[n / 10] + (n % 10 > 0 ? "-" + EnglishSmall[n % 10] : "");
            return text.Length > 0 ? text + " " + rest : rest;
        }

        // Below a million in one word; each Million, Milliarde... is a word of its own, with "eine" before the singular.
        private static string German(ulong n)
        {
            string text = GermanBelowMillion((int)(n % 1000000), "eins");
            n /= 1000000;
            for (int scale = 0; n > 0; scale++, n /= 1000)
            {
                int count = (int)(n % 1000);
                if (count == 0)
                    continue;
                string name = GermanScales[scale];
                if (count > 1)
                    name += name.EndsWith("e") ? "n" : "en";
                text = GermanBelowMillion(count, "eine") + " " + name + (text.Length > 0 ? " " + text : "");
            }
            return text;
        }

        // A final one is written as lastOne; one before -hundert and -tausend as "ein".
        private static string GermanBelowMillion(int n, string lastOne)
        {
            return (n >= 1000 ? GermanBelowThousand(n / 1000, "ein") + "tausend" : "") + GermanBelowThousand(n % 1000, lastOne);
        }

        private static string GermanBelowThousand(int n, string lastOne)
        {
            string text = n >= 100 ? (n / 100 == 1 ? "ein" : GermanSmall[n / 100]) + "hundert" : "";
            n %= 100;
            if (n == 1)
                return text + lastOne;
            if (n < 20)
                return n == 0 ? text : text + GermanSmall[n];
            int unit = n % 10;
            return text + (unit == 0 ? "" : (unit == 1 ? "ein" : GermanSmall[unit]) + "und") + GermanTens[n / 10];
        }
    }
}
