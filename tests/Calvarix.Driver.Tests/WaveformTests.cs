/*
 * Walks through each task of Waveform<T>: the constructors and Configure overloads that set start
 * time, interval, trigger time and capacity; writing and reading elements; reading integer data
 * through Scale and Offset; transforming floating data in place; keeping valid points within the
 * capacity; and deriving timing from the valid points. S and Trig are shared with
 * WaveformRuleTests. The timing test shows that StartTime reads 0 and TriggerTime reads NotATime
 * until at least one point is valid.
 */
namespace Calvarix.Driver.Tests
{
    /// <summary>
    /// One test per task Waveform&lt;T&gt; does, plus a ScaleData regression.
    /// </summary>
    public class WaveformTests
    {
        internal static PrecisionTimeSpan S(double seconds) => new PrecisionTimeSpan(seconds);
        internal static readonly PrecisionDateTime Trig = new PrecisionDateTime(new DateTime(2026, 12, 18, 10, 0, 0));

        [Fact]
        public void Each_constructor_sets_the_timing_and_capacity_it_is_given()
        {
            // Start 1 s, interval 0.5 s, trigger Trig, capacity 4 and three valid points.
            var full = new Waveform<int>(S(1), S(0.5), Trig, 4) { ValidPointCount = 3 };
            // The copy made from full has capacity 3, which is full's valid point count rather
            // than its capacity of 4.
            var made = new (Waveform<int> w, double start, bool trig, long capacity)[]
            {
                (full, 1, true, 4),
                (new Waveform<int>(full), 1, true, 3),
                (new Waveform<int>(S(1), S(0.5), Trig), 1, true, 0),
                (new Waveform<int>(S(1), S(0.5)), 1, false, 0),
                (new Waveform<int>(S(0.5)), 0, false, 0),
                (new Waveform<int>(S(1), S(0.5), 4), 1, false, 4),
                (new Waveform<int>(S(0.5), 4), 0, false, 4),
            };
            foreach (var (w, start, trig, capacity) in made)
            {
                Assert.Equal(capacity, w.Capacity);
                // Capacity and one valid point are set first, because start time and trigger are
                // reported only once a point is valid.
                w.Capacity = 4;
                w.ValidPointCount = 1;
                // Constructors without a start time start at 0, and those without a trigger report
                // NotATime.
                Assert.Equal((start, 0.5), (w.StartTime.TotalSeconds, w.IntervalPerPoint.TotalSeconds));
                Assert.Equal(trig ? Trig : PrecisionDateTime.NotATime, w.TriggerTime);
            }
        }

        [Fact]
        public void Each_Configure_overload_sets_what_it_names_and_keeps_the_count_it_omits()
        {
            var w = new Waveform<int>(S(1), 4);
            // Each call starts from the previous state. Overloads that omit a count keep the 3,
            // those that omit a trigger reset it to NotATime, and those that omit a start reset it
            // to 0.
            w.Configure(S(2), S(0.25), 3);
            Has(w, 2, 0.25, 3, PrecisionDateTime.NotATime);
            w.Configure(S(3), S(0.5), Trig);
            Has(w, 3, 0.5, 3, Trig);
            w.Configure(S(4), S(1));
            Has(w, 4, 1, 3, PrecisionDateTime.NotATime);
            w.Configure(S(0.25));
            Has(w, 0, 0.25, 3, PrecisionDateTime.NotATime);
            w.Configure(S(5), S(2), 2, Trig);
            Has(w, 5, 2, 2, Trig);
            w.Configure(S(0.5), 1);
            Has(w, 0, 0.5, 1, PrecisionDateTime.NotATime);
        }

        private static void Has(Waveform<int> w, double start, double interval, long count, PrecisionDateTime trig)
        {
            Assert.Equal((start, interval, count), (w.StartTime.TotalSeconds, w.IntervalPerPoint.TotalSeconds, w.ValidPointCount));
            Assert.Equal(trig, w.TriggerTime);
        }

        [Fact]
        public void PutElements_grows_the_array_and_the_readers_return_what_was_put()
        {
            var w = new Waveform<short>(S(1));
            w.PutElements(new short[] { 1, 2 });
            // Writing at index 3 grows the array to 4.
            w.PutElements(3, new short[] { 4 });
            // The segment takes offset 1 and count 2 of {9, 8, 7}, so 8 and 7 land at indices 1
            // and 2.
            w.PutElements(1, new ArraySegment<short>(new short[] { 9, 8, 7 }, 1, 2));
            Assert.Equal(4, w.Capacity);
            Assert.Equal(new short[] { 1, 8, 7, 4 }, w.GetAllElements());
            Assert.Equal(new short[] { 8, 7 }, w.GetElements(1, 2));
            w[3] = 5;
            Assert.Equal(7, w[2]);
            // A write that runs past the end grows the array again, here to 5.
            w.PutElements(3, new ArraySegment<short>(new short[] { 6, 3 }));
            Assert.Equal(new short[] { 1, 8, 7, 6, 3 }, w.Data);
            // Assigning Data replaces the array, and the capacity follows its length.
            w.Data = new short[] { 2 };
            Assert.Equal(1, w.Capacity);
        }

        [Fact]
        public void Integer_data_is_read_through_Scale_and_Offset_and_rescaled_in_place()
        {
            var w = new Waveform<short>(S(1), 2) { ValidPointCount = 2 };
            w.PutElements(new short[] { 10, -3 });
            w.Scale = 2;
            w.Offset = 1;
            // A value reads as raw × Scale + Offset: 10 × 2 + 1 = 21 and -3 × 2 + 1 = -5.
            Assert.Equal(new[] { 21.0, -5.0 }, w.GetScaled(0, 2));
            // On integer data, ScaleData leaves the raw values alone and folds the transform into
            // Scale and Offset: 2 × 3 = 6 and 1 × 3 + 4 = 7.
            Assert.Equal(0, w.ScaleData(3, 4));
            Assert.Equal((6.0, 7.0), (w.Scale, w.Offset));
            // 10 × 6 + 7 = 67 and -3 × 6 + 7 = -11.
            Assert.Equal(new[] { 67.0, -11.0 }, w.GetScaled(0, 2));
            Assert.Equal(new short[] { 10, -3 }, w.Data);
            // raw' = (raw * 6 + 7 - 1) / 4, so 10 gives 16.5, rounded half up to 17.
            Assert.Equal(0, w.RescaleData(4, 1));
            // -3 gives (-18 + 7 - 1) / 4 = -3 exactly, so it stays.
            Assert.Equal(new short[] { 17, -3 }, w.Data);
            // 17 × 4 + 1 = 69.
            Assert.Equal((4.0, 1.0, 69.0), (w.Scale, w.Offset, w.GetScaled(0)));
        }

        [Fact]
        public void Floating_data_is_transformed_by_ScaleData_and_keeps_Scale_and_Offset_fixed()
        {
            var w = new Waveform<double>(S(1));
            w.PutElements(new[] { 1.5, -2.0 });
            // Floating data changes in place: 1.5 × 2 + 1 = 4 and -2 × 2 + 1 = -3.
            Assert.Equal(0, w.ScaleData(2, 1));
            Assert.Equal(new[] { 4.0, -3.0 }, w.GetScaled(0, 2));
            // Scale and Offset are fixed for floating data, and RescaleData is not supported.
            Assert.Throws<InvalidOperationException>(() => w.Scale = 2);
            Assert.Throws<InvalidOperationException>(() => w.Offset = 1);
            Assert.Throws<OperationNotSupportedException>(() => w.RescaleData(2, 1));
        }

        [Fact]
        public void Valid_points_stay_within_the_capacity_and_are_scanned_for_NaN_and_infinity()
        {
            var w = new Waveform<double>(S(1), 10) { FirstValidPoint = 2, ValidPointCount = 5 };
            // 2 + 9 = 11 exceeds capacity 10.
            Assert.Throws<ValidPointCountExceedsCapacityException>(() => w.ValidPointCount = 9);
            w.Capacity = 6;
            // Shrinking to 6 trims the count to 6 - 2 = 4 and keeps the first valid point.
            Assert.Equal((2L, 4L), (w.FirstValidPoint, w.ValidPointCount));
            // Indices 0 to 3 are written. The valid window 2 to 5 sees 0 and infinity but not the
            // NaN at index 1.
            w.PutElements(new[] { 0, double.NaN, 0, double.PositiveInfinity });
            Assert.Equal((false, true), (w.ContainsInvalidElement, w.ContainsOutOfRangeElement));
            w.Capacity = 2;
            // With capacity 2, first valid point 2 no longer fits, so both values reset to 0.
            Assert.Equal((0L, 0L), (w.FirstValidPoint, w.ValidPointCount));
        }

        [Fact]
        public void Timing_is_read_from_the_valid_points()
        {
            var w = new Waveform<int>(S(2), S(0.25), Trig, 5);
            Assert.Equal((0.0, 0.0, 0.0), Times(w));
            Assert.Equal(PrecisionDateTime.NotATime, w.TriggerTime);
            // Five points at 0.25 s span four intervals, so the total is 1 s and the end is 2 + 1
            // = 3 s.
            w.ValidPointCount = 5;
            Assert.Equal((2.0, 1.0, 3.0), Times(w));
            Assert.Equal(Trig, w.TriggerTime);
            w.ValidPointCount = 1;
            // A single point has zero length, so the end equals the start.
            Assert.Equal((2.0, 0.0, 2.0), Times(w));
        }

        /// <summary>
        /// Reading through IWaveform&lt;int&gt; checks that the interface reports the same timing.
        /// </summary>
        private static (double, double, double) Times(IWaveform<int> w) =>
            (w.StartTime.TotalSeconds, w.TotalTime.TotalSeconds, w.EndTime.TotalSeconds);

        [Fact]
        public void ScaleData_counts_a_float_point_clipped_to_infinity_once_as_for_double()
        {
            var f = new Waveform<float>(S(1));
            f.PutElements(new[] { 3e38f });
            var d = new Waveform<double>(S(1));
            d.PutElements(new[] { 3e38 });
            // 3e38 × 1e300 overflows to infinity for both types, and each counts one clip.
            Assert.Equal(1, d.ScaleData(1e300, 0));
            Assert.Equal(1, f.ScaleData(1e300, 0));
            Assert.Equal(float.PositiveInfinity, f[0]);
        }
    }
}
