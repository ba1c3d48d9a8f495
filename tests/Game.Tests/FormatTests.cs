/*
 * Parses doubles into BigValue and checks both text forms: in these cases Format shortens to one
 * decimal with a suffix from k to Y only above 1000, and FormatMoreAccurate keeps up to six
 * decimals without trailing zeros.
 */
using Xunit;

public class FormatTests
{
    private static BigValue Big(double value)
    {
        BigValue big = new BigValue();
        big.Parse(value);
        return big;
    }

    [Theory]
    [InlineData(999.4, "999")]
    [InlineData(1000, "1000")]
    [InlineData(1250, "1.2 k")]
    [InlineData(2500000, "2.5 M")]
    [InlineData(3.4e9, "3.4 G")]
    [InlineData(4.5e12, "4.5 T")]
    [InlineData(5.6e15, "5.6 P")]
    [InlineData(6.7e18, "6.7 E")]
    [InlineData(7.8e21, "7.8 Z")]
    [InlineData(8.9e24, "8.9 Y")]
    public void FormatPicksTheSuffixAboveEachThreshold(double value, string expected)
    {
        // 999.4 loses its fraction, and 1000 itself is printed in full.
        Assert.Equal(expected, Big(value).Format());
    }

    [Theory]
    [InlineData(1000, "1000")]
    [InlineData(1234, "1.234 k")]
    [InlineData(1234567, "1.234567 M")]
    [InlineData(2345678901, "2.345679 G")]
    [InlineData(3.5e12, "3.5 T")]
    public void FormatMoreAccurateKeepsSixDigits(double value, string expected)
    {
        Assert.Equal(expected, Big(value).FormatMoreAccurate());
    }
}
