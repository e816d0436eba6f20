/*
 * Keeps the exception message texts in one place as internal string constants, so the wording of
 * each range or type check can be changed here without touching the code that throws.
 */
namespace Calvarix.Driver
{
    /// <summary>
    /// Messages of the exceptions Waveform throws.
    /// </summary>
    internal static class Errors
    {
        /// <summary>
        /// The text forbids only negative values, so a first valid point of zero satisfies this
        /// rule.
        /// </summary>
        internal const string FirstValidPointMustBePositive = "FirstValidPoint cannot be negative.";
        internal const string FirstValidPointMustBeLessThanCapacity = "FirstValidPoint must be less than Capacity.";
        internal const string IntervalPerPointCannotBeZero = "IntervalPerPoint cannot be zero.";
        internal const string MultiplierCannotBeNanOrInf = "The multiplier cannot be NaN or infinity.";
        internal const string NoArrayLargerThan2GBError = "The waveform array cannot be larger than 2 GB.";
        internal const string NotSupportedType = "The operation is not supported for the waveform's data type.";
        internal const string OffsetCannotBeNanOrInf = "The offset cannot be NaN or infinity.";
        /// <summary>
        /// OffsetFixed, ScaleFixed and RescaleNotSupported together state one rule: float and
        /// double waveforms keep offset 0 and scale 1 and cannot be rescaled.
        /// </summary>
        internal const string OffsetFixed = "Offset is fixed at 0 for float and double waveforms.";
        internal const string RescaleNotSupported = "Rescaling is not supported for float and double waveforms.";
        internal const string ScaleCannotBeNanOrInf = "The scale cannot be NaN or infinity.";
        internal const string ScaleFixed = "Scale is fixed at 1 for float and double waveforms.";
        internal const string ValidPointCountCannotBeNegative = "ValidPointCount cannot be negative.";
    }
}
