using WinTerminal.Controls;
using Xunit;

namespace WinTerminal.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// Ввод с русской раскладкой (сканер, клавиатура) становится латиницей, прочие знаки остаются.
        /// </summary>
        [Theory]
        [InlineData("ЙЦУКЕН йцукен", "QWERTY qwerty")]
        [InlineData("Х1ъ-Э,.", "{1]-\"?/")]
        [InlineData("ф", "a")]
        [InlineData("7", "7")]
        [InlineData("", "")]
        [InlineData(null, null)]
        public void GetLatinMapsCyrillicLayoutToLatin(string text, string expected)
        {
            Assert.Equal(expected, text.GetLatin());
        }
    }
}
