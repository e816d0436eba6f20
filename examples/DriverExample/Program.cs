using System;
using Calvarix.Driver;

namespace DriverExample
{
    /// <summary>
    /// Fills a 16-bit waveform sampled every millisecond, reads it in volts, then rescales it.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var waveform = new Waveform<short>(new PrecisionTimeSpan(0.001), 5);
            waveform.PutElements(new short[] { -20000, -100, 0, 100, 20000 });
            waveform.ValidPointCount = 5;
            waveform.Scale = 0.0005;
            waveform.Offset = 0.25;

            Console.WriteLine("Scale {0} V, offset {1} V, {2} points over {3} s",
                waveform.Scale, waveform.Offset, waveform.ValidPointCount, waveform.TotalTime.TotalSeconds);
            Console.WriteLine("Scaled: " + string.Join(" ", waveform.GetScaled(0, waveform.ValidPointCount)));

            // A finer scale keeps the same volts in bigger raw numbers; the extremes no longer fit.
            long clips = waveform.RescaleData(0.0002, 0);
            Console.WriteLine("RescaleData(0.0002, 0) clipped {0} points", clips);
            Console.WriteLine("Raw:    " + string.Join(" ", waveform.GetAllElements()));
            Console.WriteLine("Scaled: " + string.Join(" ", waveform.GetScaled(0, waveform.ValidPointCount)));
        }
    }
}
