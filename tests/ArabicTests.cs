/*
 * Checks ArabicFixer.Fix against the exact strings it returns. Letters take joined presentation
 * forms and come out in reversed visual order, and lam-alef pairs merge. Switches keep or drop
 * diacritics, combine shadda and swap digits.
 */
using System;
using ArabicSupport;
using Xunit;

public class ArabicTests
{
    [Fact]
    public void Word_TakesContextualForms_InVisualOrder()
    {
        // meem initial, reh final (joins only before), hah initial, beh medial, alef final
        Assert.Equal("\uFE8E\uFE92\uFEA3\uFEAE\uFEE3", ArabicFixer.Fix("مرحبا", false, false));
        // hamza joins neither side; a Latin run stays left to right
        Assert.Equal("abc 12 \uFE80\uFE8F", ArabicFixer.Fix("بء 12 abc", false, false));
        // With the third switch on, an all-Latin line keeps its Latin digits; only the Arabic line
        // further down gets Arabic-Indic ones.
        Assert.Equal("abc 123", ArabicFixer.Fix("abc 123", false, true));
    }

    [Fact]
    public void LamAlef_BecomesOneLigature_IsolatedOrFinal()
    {
        Assert.Equal("\uFEFB", ArabicFixer.Fix("لا", false, false));
        Assert.Equal("\uFEF8\uFEB3", ArabicFixer.Fix("سلأ", false, false));
    }

    [Fact]
    public void MixedLine_KeepsLatinWordsAndShapesArabicRuns()
    {
        // The two-argument form leaves two spaces between Hello and the shaped word.
        Assert.Equal("Hello  \uFE8E\uFE92\uFEA3\uFEAE\uFEE3", ArabicFixer.Fix("Hello مرحبا", false));
    }

    [Fact]
    public void Switches_Tashkeel_CombinedShadda_HinduNumbers()
    {
        Assert.Equal("\uFE8F", ArabicFixer.Fix("بَ", false, false));
        Assert.Equal("\uFE8F\u064E", ArabicFixer.Fix("بَ", true, false));
        Assert.Equal("\uFEDE\uFEDF\u064E", ArabicFixer.Fix("لَل", true, false, false));
        Assert.Equal("\uFE8F\uFC60", ArabicFixer.Fix("بَّ", true, true, false));
        Assert.Equal("\uFE8F\u064E\u0651", ArabicFixer.Fix("بَّ", true, false, false));
        Assert.Equal("١٢ \uFE8F", ArabicFixer.Fix("ب 12", false, true));
    }

    [Fact]
    public void SeveralLines_EachShapedOnItsOwn()
    {
        // A bare line feed and a CR LF pair both split lines, and the result joins the lines with
        // Environment.NewLine.
        Assert.Equal("\uFE8F" + Environment.NewLine + "\uFEFB", ArabicFixer.Fix("ب\nلا"));
        Assert.Equal("\uFE8F" + Environment.NewLine + "\uFEFB", ArabicFixer.Fix("ب\r\nلا"));
    }
}
