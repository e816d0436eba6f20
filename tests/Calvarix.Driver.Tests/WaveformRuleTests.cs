/*
 * Checks the rules Waveform<T> enforces before it does any work: a nonzero interval, a supported
 * element type, valid points inside the capacity, a 2 GB ceiling, finite gains and offsets, and no
 * NaN scan on integer data. Theories then pin the arithmetic of RescaleData and ScaleData,
 * including half-up rounding, clipping to the element type's range and the returned count of
 * clipped points. They also confirm that NaN and infinity are looked for only inside the valid
 * window. S comes from WaveformTests through the static using.
 */
using static Calvarix.Driver.Tests.WaveformTests;

// The analyzer does not see that T is inferred from the typed arrays the theories pass.
#pragma warning disable xUnit1010

namespace Calvarix.Driver.Tests
{
    /// <summary>
    /// The rules and error paths that the tasks of Waveform&lt;T&gt; rest on.
    /// </summary>
    public class WaveformRuleTests
    {
        [Fact]
        public void A_zero_interval_or_an_unsupported_element_type_is_refused()
        {
            Assert.Throws<ArgumentException>(() => new Waveform<int>(PrecisionTimeSpan.Zero, 4));
            // Start 1 s, interval 0.5 s, capacity 4.
            var w = new Waveform<int>(S(1), S(0.5), 4);
            // A failed Configure changes nothing: the interval and the valid count keep their old
            // values.
            Assert.Throws<ArgumentOutOfRangeException>(() => w.Configure(S(2), PrecisionTimeSpan.Zero, 2));
            Assert.Equal((0.5, 0L), (w.IntervalPerPoint.TotalSeconds, w.ValidPointCount));
            // decimal and ushort are refused at construction, while the theories below use byte,
            // sbyte, short, int, long, float and double.
            Assert.Throws<InvalidWaveformDataTypeException>(() => new Waveform<decimal>(S(1)));
            Assert.Throws<InvalidWaveformDataTypeException>(() => new Waveform<ushort>(S(1)));
        }

        [Fact]
        public void Valid_point_limits_and_the_2GB_limit_are_enforced()
        {
            // With capacity 0 even index 0 is out of bounds, since the first valid point must lie
            // below the capacity.
            Assert.Throws<ArgumentException>(() => new Waveform<int>(S(1)).FirstValidPoint = 0);
            // int.MaxValue doubles would need about 16 GB, well past the 2 GB limit.
            Assert.Throws<InsufficientMemoryException>(() => new Waveform<double>(S(1)).Capacity = int.MaxValue);
            var w = new Waveform<int>(S(1), 4);
            // A negative value raises OutOfRangeException, while an index at or past the capacity
            // raises ArgumentException.
            Assert.Throws<OutOfRangeException>(() => w.FirstValidPoint = -1);
            Assert.Throws<ArgumentException>(() => w.FirstValidPoint = 4);
            Assert.Throws<OutOfRangeException>(() => w.ValidPointCount = -1);
            w.FirstValidPoint = 1;
            // With FirstValidPoint 1, four points would run to index 4, one past the last index of
            // capacity 4.
            Assert.Throws<ValidPointCountExceedsCapacityException>(() => w.ValidPointCount = 4);
            Assert.Throws<ArgumentOutOfRangeException>(() => w.Configure(S(2), S(0.5), -1));
            Assert.Throws<ValidPointCountExceedsCapacityException>(() => w.Configure(S(2), S(0.5), 4));
            // Neither failed Configure applied its interval, so it is still the constructor's 1 s.
            Assert.Equal((1.0, 0L), (w.IntervalPerPoint.TotalSeconds, w.ValidPointCount));
        }

        [Fact]
        public void NaN_or_infinite_gains_and_offsets_are_refused()
        {
            var w = new Waveform<int>(S(1));
            // Each refusal names the parameter that was not finite.
            Assert.Equal("newScale", Assert.Throws<ArgumentOutOfRangeException>(() => w.RescaleData(double.NaN, 0)).ParamName);
            Assert.Equal("newOffset", Assert.Throws<ArgumentOutOfRangeException>(() => w.RescaleData(1, double.PositiveInfinity)).ParamName);
            Assert.Equal("multiplier", Assert.Throws<ArgumentOutOfRangeException>(() => w.ScaleData(double.NegativeInfinity, 0)).ParamName);
            Assert.Equal("offset", Assert.Throws<ArgumentOutOfRangeException>(() => w.ScaleData(1, double.NaN)).ParamName);
            // The Scale and Offset setters refuse the same values with OutOfRangeException.
            Assert.Throws<OutOfRangeException>(() => w.Scale = double.NaN);
            Assert.Throws<OutOfRangeException>(() => w.Offset = double.PositiveInfinity);
        }

        [Fact]
        public void Integer_data_refuses_the_NaN_and_infinity_checks_and_GetScaled_past_the_end()
        {
            var w = new Waveform<long>(S(1), 2);
            // Integer elements cannot hold NaN or infinity, so the scans are not supported rather
            // than returning false.
            Assert.Throws<OperationNotSupportedException>(() => w.ContainsInvalidElement);
            Assert.Throws<OperationNotSupportedException>(() => w.ContainsOutOfRangeElement);
            // Index 1 plus 2 points ends past capacity 2, and the exception names index.
            Assert.Equal("index", Assert.Throws<ArgumentOutOfRangeException>(() => w.GetScaled(1, 2)).ParamName);
        }

        // Scale 3 rescaled to newScale 2 maps raw to 1.5 * raw - newOffset / 2; the first point
        // lies before FirstValidPoint and stays as it is.
        [Theory]
        [InlineData(new byte[] { 9, 0, 5, 170, 200 }, 2.0, 2.0, new byte[] { 9, 0, 7, 254, 255 }, 2L)]
        [InlineData(new sbyte[] { 9, -87, -85, 3, 100 }, 2.0, 0.0, new sbyte[] { 9, -128, -127, 5, 127 }, 2L)]
        [InlineData(new short[] { 9, -30000, -21845, 3, 30000 }, 2.0, 0.0, new short[] { 9, -32768, -32767, 5, 32767 }, 2L)]
        [InlineData(new int[] { 9, int.MinValue, -1431655765, 3, int.MaxValue }, 2.0, 0.0, new int[] { 9, int.MinValue, -2147483647, 5, int.MaxValue }, 2L)]
        [InlineData(new long[] { 9, long.MinValue, -3, 3, long.MaxValue }, 2.0, 0.0, new long[] { 9, long.MinValue, -4, 5, long.MaxValue }, 2L)]
        [InlineData(new short[] { 9, 5, -5 }, 0.0, 0.0, new short[] { 9, 0, 0 }, 0L)]
        public void RescaleData_rounds_half_up_and_counts_clips_within_the_valid_points<T>(T[] raw, double newScale, double newOffset, T[] expected, long clips) where T : struct
        {
            // Half up rounds ties toward positive infinity. In the sbyte row -85 maps to -127.5
            // and becomes -127, while -87 maps to -130.5 and clips to -128. In the byte row 0 maps
            // to -1 and 200 to 299, both clipped, which gives a count of 2. With newScale 0 the
            // row expects zeros and no clips.
            var w = new Waveform<T>(S(1));
            w.PutElements(raw);
            // Offset stays 0, so each raw value reads as three times itself.
            w.Scale = 3;
            w.FirstValidPoint = 1;
            w.ValidPointCount = raw.Length - 1;
            Assert.Equal(clips, w.RescaleData(newScale, newOffset));
            Assert.Equal(expected, w.Data);
            // After rescaling, Scale and Offset hold the new values.
            Assert.Equal((newScale, newOffset), (w.Scale, w.Offset));
        }

        [Theory]
        [InlineData(new float[] { 3e38f, -3e38f, 1 }, 10.0, 0.0, new float[] { float.PositiveInfinity, float.NegativeInfinity, 10 }, 2L)]
        [InlineData(new double[] { 8.98846567431158E+307 }, 2.0, -1.348269851146737E+308, new double[] { 4.49423283715579E+307 }, 0L)]
        [InlineData(new double[] { 5, 7 }, 0.0, 3.0, new double[] { 3, 3 }, 0L)]
        public void ScaleData_on_floating_data_retries_an_overflow_with_the_offset_folded_in_and_counts_clips<T>(T[] data, double multiplier, double offset, T[] expected, long clips) where T : struct
        {
            // In the double row, 8.988e307 times 2 alone is above double.MaxValue, about
            // 1.798e308, yet adding the offset brings the result to 4.494e307, so no clip is
            // counted. In the float row, 3e38 times 10 leaves float's range in both signs, and
            // both points count.
            var w = new Waveform<T>(S(1));
            w.PutElements(data);
            // For floating data, ScaleData writes the transformed values into the array.
            Assert.Equal(clips, w.ScaleData(multiplier, offset));
            Assert.Equal(expected, w.Data);
        }

        [Theory]
        [InlineData(new double[] { double.NaN, 1, double.PositiveInfinity }, 1L, 1L, false, false)]
        [InlineData(new double[] { 1, double.NaN, double.NegativeInfinity }, 1L, 1L, true, false)]
        [InlineData(new double[] { double.PositiveInfinity, double.NaN }, 0L, 1L, false, true)]
        [InlineData(new float[] { float.NaN, 1, float.NegativeInfinity }, 1L, 1L, false, false)]
        [InlineData(new float[] { 1, float.NaN, float.PositiveInfinity }, 1L, 1L, true, false)]
        [InlineData(new float[] { float.NegativeInfinity, float.NaN }, 0L, 1L, false, true)]
        public void NaN_and_infinity_are_looked_for_only_within_the_valid_points<T>(T[] data, long first, long count, bool nan, bool infinite) where T : struct
        {
            // Only the window from FirstValidPoint for ValidPointCount points is scanned. In the
            // first row that window is just the 1 between a NaN and an infinity, so both flags are
            // false.
            var w = new Waveform<T>(S(1));
            w.PutElements(data);
            w.FirstValidPoint = first;
            w.ValidPointCount = count;
            // ContainsInvalidElement reports NaN, and ContainsOutOfRangeElement reports infinity
            // of either sign.
            Assert.Equal((nan, infinite), (w.ContainsInvalidElement, w.ContainsOutOfRangeElement));
        }
    }
}
