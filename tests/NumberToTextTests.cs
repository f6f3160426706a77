/*
 * Checks HumanReadableInteger.NumberToText in German, through the De helper, and in its default
 * language, which the English expectations show. Cases cover the German forms of one (eins, ein,
 * eine), singular and plural scale words, teens and tens, zero, negatives and both limits of long.
 * It also runs the NumberToText program's entry point and confirms that it prints nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using NumberToWordsLib;
using Xunit;

public class NumberToTextTests
{
    static string De(long number)
    {
        return HumanReadableInteger.NumberToText(number, Language.German);
    }

    [Fact]
    public void MainRunsAndWritesNothing()
    {
        TextWriter oldOut = Console.Out;
        StringWriter output = new StringWriter();
        try
        {
            Console.SetOut(output);
            Assembly.Load("NumberToText").EntryPoint.Invoke(null, new object[] { new string[0] });
        }
        finally
        {
            Console.SetOut(oldOut);
        }
        // The entry point must write nothing at all to standard output.
        Assert.Equal("", output.ToString());
    }

    [Fact]
    public void MainsCallsGiveTheirWords()
    {
        // 3101010101010 splits into groups 3, 101, 010, 101, 010. Scales from million upward are
        // separate words with spaces, while thousands and below join into one word.
        Assert.Equal("drei Billionen einhunderteine Milliarden zehn Millionen einhunderteintausendzehn", De(3101010101010));
        Assert.Equal("three million", HumanReadableInteger.NumberToText(3000000));
    }

    [Fact]
    public void GermanOneIsEinsEinOrEineAndScalesTakeThePlural()
    {
        Assert.Equal("eins", De(1));
        // A final one is eins, as in 101 and 1001, but it is ein inside a compound such as
        // einundzwanzig or before hundert and tausend.
        Assert.Equal("einhunderteins", De(101));
        Assert.Equal("eintausendeins", De(1001));
        Assert.Equal("einhunderteinundzwanzigtausendeinhundert", De(121100));
        // Before the feminine scale nouns, one becomes eine and the scale stays singular, while
        // 2000000 takes the plural Millionen.
        Assert.Equal("eine Million eins", De(1000001));
        Assert.Equal("zwei Millionen", De(2000000));
        Assert.Equal("eine Milliarde einundzwanzig Millionen", De(1021000000));
        Assert.Equal("eine Billion", De(1000000000000));
        Assert.Equal("einundzwanzig Billiarden", De(21000000000000000));
    }

    [Fact]
    public void TeensAndTens()
    {
        Assert.Equal("elf zwölf sechzehn siebzehn dreißig siebenundneunzig",
            string.Join(" ", new[] { De(11), De(12), De(16), De(17), De(30), De(97) }));
        // In English, tens and units join with a hyphen and no "and" follows hundred, as in one
        // hundred one.
        Assert.Equal("eleven twelve sixteen seventeen thirty ninety-seven one hundred one",
            string.Join(" ", new[] { 11L, 12, 16, 17, 30, 97, 101 }.Select(n => HumanReadableInteger.NumberToText(n))));
    }

    [Fact]
    public void ZeroNegativeAndTheLargestLongs()
    {
        Assert.Equal("null", De(0));
        Assert.Equal("zero", HumanReadableInteger.NumberToText(0));
        Assert.Equal("minus einhundert", De(-100));
        // long.MaxValue is 9223372036854775807.
        Assert.Equal("neun Trillionen zweihundertdreiundzwanzig Billiarden dreihundertzweiundsiebzig Billionen sechsunddreißig Milliarden "
            + "achthundertvierundfünfzig Millionen siebenhundertfünfundsiebzigtausendachthundertsieben", De(long.MaxValue));
        // long.MinValue, -9223372036854775808, has no positive long counterpart, so this checks
        // that its magnitude is still spelled out correctly, ending in eight rather than seven.
        Assert.Equal("minus nine quintillion two hundred twenty-three quadrillion three hundred seventy-two trillion thirty-six billion "
            + "eight hundred fifty-four million seven hundred seventy-five thousand eight hundred eight",
            HumanReadableInteger.NumberToText(long.MinValue));
    }
}
