/*
 * Holds samples in a primitive array of T, with timing (start time, interval per point, trigger
 * time) and a valid-point window, FirstValidPoint plus ValidPointCount, inside Capacity. All
 * constructors chain into the four-argument one, which checks T, sizes the array, then sets the
 * timing with an empty window. Integer samples are raw codes that GetScaled reads back as
 * raw*Scale+Offset; float and double keep Scale 1 and Offset 0 and hold final values. RescaleData
 * recodes integer samples for a new gain, ScaleData changes the gain or the float values, and
 * shrinking Capacity trims the window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Calvarix.Driver
{
    /// <summary>
    /// Represents a waveform of generic type.  The generic parameter can be any primitive data type (int,double,long,...)
    /// </summary>
    public class Waveform<T> : IMemoryWaveform<T> where T : struct
    {
        #region fields 

        /// <summary>
        /// Backing array. It is null until a nonzero Capacity, Data or PutElements supplies one,
        /// and null again whenever Capacity is set to 0. Its length matches _capacity after either
        /// setter.
        /// </summary>
        private T[] _data;	
        private long _capacity;
        /// <summary>
        /// Zero-based index of the first valid point, that contains intended return value of the operation
        /// </summary>
        private long _firstValidPoint;
        private PrecisionTimeSpan _intervalPerPoint;
        private double _offset;
        private double _scale;
        private PrecisionTimeSpan _startTime;
        private PrecisionDateTime _triggerTime;
        private long _validPointCount;
        /// <summary>
        /// _typeCode and _typeSizeInBytes are fixed in the constructor; the byte size lets the
        /// Capacity setter reject arrays over int.MaxValue bytes.
        /// </summary>
        private TypeCode _typeCode;
        private int _typeSizeInBytes;

        #endregion

        #region constructors 
        /// <summary>
        /// Takes only the source's timing, and uses its ValidPointCount as the new capacity;
        /// samples, Scale and Offset are not carried over and the new window starts empty. A
        /// Waveform source with no valid points gives start time zero, trigger NotATime and
        /// capacity 0, since its getters report those when empty.
        /// </summary>
        public Waveform(IWaveform<T> waveform)
            : this(waveform.StartTime, waveform.IntervalPerPoint, waveform.TriggerTime, waveform.ValidPointCount)
        { }

        public Waveform(PrecisionTimeSpan startTime,
                        PrecisionTimeSpan intervalPerPoint,
                        PrecisionDateTime triggerTime)
            : this(startTime, intervalPerPoint, triggerTime, 0)
        { }


        public Waveform(PrecisionTimeSpan startTime,
                                     PrecisionTimeSpan intervalPerPoint)
            : this(startTime, intervalPerPoint, PrecisionDateTime.NotATime, 0)
        { }


        /// <summary>
        /// Starts at time zero with no trigger time and capacity 0, so Data stays null until
        /// Capacity, Data or PutElements sets an array.
        /// </summary>
        public Waveform(PrecisionTimeSpan intervalPerPoint)
            : this(PrecisionTimeSpan.Zero, intervalPerPoint, PrecisionDateTime.NotATime, 0)
        { }

        public Waveform(PrecisionTimeSpan startTime,
                        PrecisionTimeSpan intervalPerPoint,
                        PrecisionDateTime triggerTime,
                        long capacity)
        {
            // Checked here ahead of Configure, so a zero interval at construction raises
            // ArgumentException, while a later Configure call raises ArgumentOutOfRangeException.
            if (intervalPerPoint == PrecisionTimeSpan.Zero)
            {
                throw new ArgumentException(Errors.IntervalPerPointCannotBeZero, "intervalPerPoint");
            }
            
            // Only the seven primitive types below are accepted; any other struct, such as ushort,
            // decimal, bool or a user struct (TypeCode.Object), throws
            // InvalidWaveformDataTypeException. The type tests in the other members rely on this.
            _typeCode = Type.GetTypeCode(typeof(T));

            switch(_typeCode)
            {
                case TypeCode.Byte:
                    _typeSizeInBytes = sizeof(byte);
                    break;
                case TypeCode.SByte:
                    _typeSizeInBytes = sizeof(sbyte);
                    break;
                case TypeCode.Int16:
                    _typeSizeInBytes = sizeof(short);
                    break;
                case TypeCode.Int32:
                    _typeSizeInBytes = sizeof(int);
                    break;
                case TypeCode.Int64:
                    _typeSizeInBytes = sizeof(long);
                    break;
                case TypeCode.Single:
                    _typeSizeInBytes = sizeof(float);
                    break;
                case TypeCode.Double:
                    _typeSizeInBytes = sizeof(double);
                    break;
                default:
                    throw new InvalidWaveformDataTypeException();
            }
			
			// Unit gain and zero offset make GetScaled return raw values until a caller changes
			// them.
			_offset = 0;
            _scale = 1;
           
            // Must follow the switch, because the setter multiplies by _typeSizeInBytes, which
            // would still be 0 before it. Capacity 0 matches the initial _capacity, so the setter
            // does nothing and _data stays null.
            Capacity = capacity;

           // A count of 0 always passes the capacity check because _firstValidPoint is still 0, so
           // construction never fails there.
           Configure(startTime, intervalPerPoint, 0, triggerTime);
        }

        public Waveform(PrecisionTimeSpan startTime,
                                     PrecisionTimeSpan intervalPerPoint,
                                     long capacity)
            : this(startTime, intervalPerPoint, PrecisionDateTime.NotATime, capacity)
        { }


        public Waveform(PrecisionTimeSpan intervalPerPoint, long capacity)
            : this(PrecisionTimeSpan.Zero, intervalPerPoint, PrecisionDateTime.NotATime, capacity)
        { }
        #endregion

        #region methods
        /// <summary>
        /// Rescales/level shifts double data into the data type of the class T
        /// </summary>
        /// <param name="newScale">New scale (gain), this cannot be NaN or Inf</param>
        /// <param name="newOffset">New offset, this cannot be NaN or Inf</param>
        /// <returns>Count of clipped (coerced) points</returns>
        public long RescaleData(double newScale, double newOffset)
        {
            // Both values are checked before anything changes, so a rejected call leaves samples,
            // Scale and Offset untouched.
            if (double.IsNaN(newScale) || double.IsInfinity(newScale))
                throw new ArgumentOutOfRangeException("newScale", Errors.ScaleCannotBeNanOrInf);

            if (double.IsNaN(newOffset) || double.IsInfinity(newOffset))
                throw new ArgumentOutOfRangeException("newOffset", Errors.OffsetCannotBeNanOrInf);
            
            double newValue = 0;
            // Each valid raw value r becomes r*Scale/newScale + (Offset-newOffset)/newScale, which
            // keeps r*Scale+Offset unchanged. Example: byte 100 with Scale 0.5 and Offset 0,
            // rescaled to 0.25 and 10, gives factors 2 and -40, so 160; and 160*0.25+10 = 50 =
            // 100*0.5. With newScale 0 these factors are infinite or NaN but are never used.
            double scaleConversionFactor = Scale / newScale;
            double offsetConversionFactor = (Offset - newOffset) / newScale;
            long numberOfClips = 0;

            // Float and double are refused here, before any sample is touched; the factors
            // computed above are then discarded.
            if (typeof(T) == typeof(double) || typeof(T) == typeof(float))
                throw new OperationNotSupportedException(Errors.RescaleNotSupported, "Rescale");

            if (typeof(T) == typeof(byte))
            {
                // The cast through object only retypes the generic array, so the writes below go
                // into _data itself.
                byte[] array = (byte[]) (object) Data;
                // Assumption rescaling must be performed only on valid points         
                for (long validPoint = FirstValidPoint; validPoint < FirstValidPoint + 
                                                        ValidPointCount; validPoint++)
                {
                    // A zero scale writes 0 to every valid point and counts no clips.
                    if (newScale == 0)
                        array[validPoint] = 0;
                    else
                    {
                        newValue = array[validPoint] * scaleConversionFactor +
                                    offsetConversionFactor;
                        // There are two bands at each limit: a result that would round past 255
                        // clips and is counted, while one that rounds to 255 anyway is clamped
                        // without counting. Example: 256 gives 255 and one clip, 255.3 gives 255
                        // and none; at the low end, -3 counts but -0.2 just becomes 0.
                        if (double.IsPositiveInfinity(newValue) || newValue > 255.4999999999999)
                        {
                            array[validPoint] = 255;
                            numberOfClips++;
                        }
                        else if (newValue > 255)
                        {
                            array[validPoint] = 255;
                        }
                        else if (double.IsNegativeInfinity(newValue) || (newValue < -0.5))
                        {
                            array[validPoint] = 0;
                            numberOfClips++;
                        }
                        else if (newValue < 0)
                        {
                            array[validPoint] = 0;
                        }
                        else
                        {
                            // Floor(x + 0.5) rounds halves upward: 2.5 becomes 3 and 2.4 becomes
                            // 2.
                            array[validPoint] = System.Convert.ToByte(Math.Floor(newValue + 0.5));
                        }
                    }
                }
            }
            else if (typeof(T) == typeof(sbyte))
            {
                // Same bands as the byte branch, with limits 127 and -128; the lower counted edge
                // is -128.5.
                sbyte[] array = (sbyte[])(object)Data;

                // Assumption rescaling must be performed only on valid points
                for (long validPoint = FirstValidPoint; validPoint < FirstValidPoint +
                                                        ValidPointCount; validPoint++)
                {
                    if (newScale == 0)
                        array[validPoint] = 0;
                    else
                    {
                        newValue = array[validPoint] * scaleConversionFactor +
                                    offsetConversionFactor;
                        if (double.IsPositiveInfinity(newValue) || newValue > 127.4999999999999)
                        {
                            array[validPoint] = 127;
                            numberOfClips++;
                        }
                        else if (newValue > 127)
                        {
                            array[validPoint] = 127;
                        }
                        else if (double.IsNegativeInfinity(newValue) || (newValue < -128.5))
                        {
                            array[validPoint] = -128;
                            numberOfClips++;
                        }
                        else if (newValue < -128)
                        {
                            array[validPoint] = -128;
                        }
                        else
                        {
                            // Halves round toward positive infinity here too, so -2.5 becomes -2
                            // and -2.6 becomes -3.
                            array[validPoint] = System.Convert.ToSByte(Math.Floor(newValue + 0.5));
                        }
                    }
                }
            }
            else if(typeof(T) == typeof(short))
            {
                // Same scheme with the Int16 limits 32767 and -32768.
                short[] array = (short[])(object) Data;

                // Assumption rescaling must be performed only on valid points
                for (long validPoint = FirstValidPoint; validPoint < FirstValidPoint +
                                                        ValidPointCount; validPoint++)
                {
                    if (newScale == 0)
                        array[validPoint] = 0;
                    else
                    {

                        newValue = array[validPoint] * scaleConversionFactor +
                                    offsetConversionFactor;
                        if (double.IsPositiveInfinity(newValue) || newValue > 32767.4999999999999)
                        {
                            array[validPoint] = 32767;
                            numberOfClips++;
                        }
                        else if (newValue > 32767)
                        {
                            array[validPoint] = 32767;
                        }
                        else if (double.IsNegativeInfinity(newValue) || newValue < -32768.5)
                        {
                            array[validPoint] = -32768;
                            numberOfClips++;
                        }
                        else if (newValue < -32768)
                        {
                            array[validPoint] = -32768;
                        }
                        else
                        {
                            array[validPoint] = System.Convert.ToInt16(Math.Floor(newValue + 0.5));
                        }
                    }
                }
            }
            else if (typeof(T) == typeof(int))
            {
                // Same scheme with the Int32 limits; int.MinValue - 0.5 is computed in double as
                // -2147483648.5.
                int[] array = (int[])(object)Data;

                // Assumption rescaling must be performed only on valid points
                for (long validPoint = FirstValidPoint; validPoint < FirstValidPoint +
                                                        ValidPointCount; validPoint++)
                {
                    if (newScale == 0)
                        array[validPoint] = 0;
                    else
                    {  
                        newValue = array[validPoint] * scaleConversionFactor +
                                    offsetConversionFactor;
                        if (double.IsPositiveInfinity(newValue) || newValue > 2147483647.49999999999)
                        {
                            array[validPoint] = int.MaxValue;
                            numberOfClips++;
                        }
                        else if (newValue > int.MaxValue)
                        {
                            array[validPoint] = int.MaxValue;
                        }
                        else if (double.IsNegativeInfinity(newValue) || newValue < int.MinValue - 0.5)
                        {
                            array[validPoint] = int.MinValue;
                            numberOfClips++;
                        }
                        else if (newValue < int.MinValue)
                        {
                            array[validPoint] = int.MinValue;
                        }
                        else
                        {
                            array[validPoint] = System.Convert.ToInt32(Math.Floor(newValue + 0.5));
                        }
                    }
                }
            }
            else if (typeof(T) == typeof(long))
            {
                // Salient information about int64
                // Value              Precision   Range
                // long.MaxValue      19   	    ±9,223,372,036,854,775,807
                // long.MinValue      19   	    ±9,223,372,036,854,775,808
                // Using decimal for int64 Calculations and clipping. 
                decimal int64MaxValue = System.Convert.ToDecimal(9.223372036854776E18);
                // These thresholds come from double literals at or just beyond long's range. So
                // results only slightly past long.MaxValue or long.MinValue are clamped without
                // counting, and larger excesses count as clips.
                decimal int64MinValue = System.Convert.ToDecimal(-9.223372036854776E18);
                decimal decimalOldValue;
                decimal decimalNewValue;
                decimal decimalScaleConversionFactor;
                decimal decimalOffsetConversionFactor;
                long[] array = (long[])(object)Data;

                // Assumption rescaling must be performed only on valid points
                for (long validPoint = FirstValidPoint; validPoint < FirstValidPoint +
                                                        ValidPointCount; validPoint++)
                {
                    if (newScale == 0)
                        array[validPoint] = 0;
                    else
                    {
                        decimalOldValue = System.Convert.ToDecimal(array[validPoint]);
                        // Decimal keeps all 19 digits of a long, which double cannot.
                        // Convert.ToDecimal throws OverflowException when a factor lies beyond
                        // decimal's range of about 7.9e28, for instance Scale 1 rescaled to
                        // newScale 1e-30, and the product below can overflow decimal the same way.
                        // Samples already rewritten then stay changed while Scale and Offset keep
                        // their old values.
                        decimalScaleConversionFactor = System.Convert.ToDecimal(scaleConversionFactor);
                        decimalOffsetConversionFactor = System.Convert.ToDecimal(offsetConversionFactor);

                        decimalNewValue = decimalOldValue * decimalScaleConversionFactor +
                                    decimalOffsetConversionFactor;
                        if (decimalNewValue > int64MaxValue)
                        {
                            array[validPoint] = long.MaxValue;
                            numberOfClips++;
                        }
                        else if (decimalNewValue > long.MaxValue)
                        {
                            array[validPoint] = long.MaxValue;
                        }
                        else if (decimalNewValue < int64MinValue)
                        {
                            array[validPoint] = long.MinValue;
                            numberOfClips++;
                        }
                        else if (decimalNewValue < long.MinValue)
                        {
                            array[validPoint] = long.MinValue;
                        }
                        else
                        {
                            // Math.Floor here is the decimal overload, so large values are rounded
                            // exactly before the conversion to long.
                            array[validPoint] = System.Convert.ToInt64(Math.Floor(decimalNewValue + 0.5m));
                        }
                    }
                }

            }
            // Reached only for the five integer types. Scale and Offset change for the whole
            // waveform, though only points in the window were recoded. The Scale setter accepts 0,
            // after which GetScaled reports Offset for every point.
            Scale = newScale;
            Offset = newOffset;
            return numberOfClips;
        }

        /// <summary>
        /// This method ScaleData applies the offset and Scale(Gain) and returns the count of clipped (coerced) points
        /// </summary>
        /// <param name="multiplier"></param>
        /// <param name="offset"></param>
        /// <returns>Count of clipped (coerced) points.</returns>
        public long ScaleData(double multiplier, double offset)
        {
            // As in RescaleData, both inputs are validated before any change.
            if (double.IsNaN(multiplier) || double.IsInfinity(multiplier))
                throw new ArgumentOutOfRangeException("multiplier", Errors.MultiplierCannotBeNanOrInf);

            if (double.IsNaN(offset) || double.IsInfinity(offset))
                throw new ArgumentOutOfRangeException("offset", Errors.OffsetCannotBeNanOrInf);
            
            double newValue;
            long numberOfClips = 0;

            // Integer data is not touched: only the stored gain and offset are combined, so
            // GetScaled applies the change and no clipping can occur here. For example Scale 2,
            // Offset 1 with multiplier 3, offset 4 becomes Scale 6, Offset 1*3 + 4 = 7.
            if (typeof(T) == typeof(byte) || typeof(T) == typeof(sbyte) || 
                typeof(T) == typeof(short) || typeof(T) == typeof(int) || 
                typeof(T) == typeof(long))
            {
                Scale *= multiplier;
                Offset = Offset * multiplier + offset;
            }
            else if (typeof(T) == typeof(float))
            {
                // Float and double data hold final values, so their samples are rewritten instead.
                // This covers the whole array, not just the valid window, and Scale and Offset
                // stay 1 and 0. With capacity 0, Data is null and Data.Length throws
                // NullReferenceException.
                float[] array = (float[])(object)Data;

                for (int index = 0; index < Data.Length; index++)
                {
                    // A zero multiplier sets every sample to offset.
                    if (multiplier == 0)
                        newValue = offset;
                    else
                    {
                        newValue = array[index] * multiplier + offset;
                    }

                    // The product is formed in double, so it reaches infinity only with a very
                    // large multiplier or offset, or a stored infinity. The factored form is then
                    // tried, and a result that is still infinite counts as a clip and is stored as
                    // that infinity. Example: 3e38 times 1e300 overflows either way and counts
                    // once.
                    if (double.IsInfinity(newValue) == true)
                    {
                        newValue = (array[index] + offset / multiplier) * multiplier;
                        if (double.IsNegativeInfinity(newValue))
                        {
                            numberOfClips++;
                        }
                        else if (double.IsPositiveInfinity(newValue))
                        {
                            numberOfClips++;
                        }
                    }

                    // Finite results outside float's range are set to the matching infinity and
                    // counted, so 1e39 is stored as positive infinity and reported once.
                    if (double.IsFinite(newValue) && newValue < float.MinValue)
                    {
                        newValue = double.NegativeInfinity;
                        numberOfClips++;
                    }
                    else if (double.IsFinite(newValue) && newValue > float.MaxValue)
                    {
                        newValue = double.PositiveInfinity;
                        numberOfClips++;
                    }

                    array[index] = System.Convert.ToSingle(newValue);
                }
            }
            else if (typeof(T) == typeof(double))
            {
                // Same rewrite for double, without the float range step; with a zero multiplier
                // the infinity check is skipped.
                double[] array = (double[])(object)Data;

                for (int index = 0; index < Data.Length; index++)
                {
                    if (multiplier == 0)
                        newValue = offset;
                    else
                    {
                        newValue = array[index] * multiplier + offset;

                        if (double.IsInfinity(newValue) == true)
                        {
                            newValue = (array[index] + offset / multiplier) * multiplier;
                            if (double.IsInfinity(newValue))
                            {
                                numberOfClips++;
                                // Each clip also writes a line to the console.
                                Console.WriteLine("   newValue is infinity, numberOfClips = {0}", numberOfClips);
                            }
                        }
                    }
                    array[index] = newValue;
                }
            }
            // For integer types this is always 0.
            return numberOfClips;
        }
        #endregion

        #region IMemoryWaveform<T> Members

        /// <summary>
        /// The getter returns _data itself, which is null at capacity 0. The setter stores the
        /// caller's array itself, not a copy, so later writes through either reference are shared;
        /// Capacity follows its length, while FirstValidPoint and ValidPointCount keep their
        /// values. Null is rejected.
        /// </summary>
        public T[] Data
        {
            get
            {
                return _data;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _capacity = value.Length;
                _data = value;
            }
        }

        #endregion

        #region IWaveform<T> Members

        /// <summary>
        /// Indexes the whole array from 0, not from FirstValidPoint, with no window check; an index
        /// past the array throws IndexOutOfRangeException.
        /// </summary>
        public T this[long index]
        {
            get
            {
                return _data[index];
            }
            set
            {
                _data[index] = value;
            }
        }

        /// <summary>
        /// The size of the waveform array.  Changing Capacity changes ValidPointCount to be less
        /// than or equal to the new capacity.
        /// </summary>
        public long Capacity
        {
            get { return _capacity; }
            set
            {
                if (value != _capacity)
                {
                    if (value == 0)
                    {
                        _data = null;
                    }
                    else
                    {
                        // The byte size guards both the int cast and the array length: for double,
                        // 268,435,456 points is 2^31 bytes and throws. Array.Resize keeps existing
                        // elements up to the new length, zero-fills added ones, and creates the
                        // array when _data is null.
                        if (value*_typeSizeInBytes > int.MaxValue)
                            throw new InsufficientMemoryException(Errors.NoArrayLargerThan2GBError);
                        Array.Resize(ref _data, (int)value);
                    }

                    _capacity = value;
                    // The window is pulled inside the new size. Example: with FirstValidPoint 8
                    // and ValidPointCount 2, shrinking to 8 removes the first point, so both reset
                    // to 0; shrinking to 9 instead drops the count to 1. Growing leaves the window
                    // alone.
                    if (_firstValidPoint >= _capacity)
                    {
                        _firstValidPoint = 0;
                        _validPointCount = 0;
                    }
                    else if (_firstValidPoint + _validPointCount >= _capacity)
                    {
                        _validPointCount = _capacity - _firstValidPoint;
                    }
                }
            }
        }

        /// <summary>
        /// Overloads that take a count pass through ConfigureWithValidPointCount; the others set
        /// only the timing and keep the current ValidPointCount.
        /// </summary>
        public void Configure(PrecisionTimeSpan startTime, PrecisionTimeSpan intervalPerPoint, long validPointCount, PrecisionDateTime triggerTime)
        {
            ConfigureWithValidPointCount(startTime, intervalPerPoint, triggerTime, validPointCount);
        }

        public void Configure(PrecisionTimeSpan startTime, PrecisionTimeSpan intervalPerPoint, long validPointCount)
        {
            Configure(startTime, intervalPerPoint, validPointCount, PrecisionDateTime.NotATime);
        }

        public void Configure(PrecisionTimeSpan startTime, PrecisionTimeSpan intervalPerPoint)
        {
            Configure(startTime, intervalPerPoint, PrecisionDateTime.NotATime);
        }

        /// <summary>
        /// Start time defaults to zero and trigger time to NotATime.
        /// </summary>
        public void Configure(PrecisionTimeSpan intervalPerPoint, long validPointCount)
        {
            ConfigureWithValidPointCount(PrecisionTimeSpan.Zero, intervalPerPoint, PrecisionDateTime.NotATime, validPointCount);
        }

        public void Configure(PrecisionTimeSpan intervalPerPoint)
        {
            Configure(PrecisionTimeSpan.Zero, intervalPerPoint, PrecisionDateTime.NotATime);
        }

        public void Configure(PrecisionTimeSpan startTime, PrecisionTimeSpan intervalPerPoint, PrecisionDateTime triggerTime)
        {
            // A zero interval is rejected here, so every overload enforces it; startTime and
            // triggerTime are stored as given.
            if (intervalPerPoint == PrecisionTimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException("intervalPerPoint", Errors.IntervalPerPointCannotBeZero);
            }
            _startTime = startTime;
            _intervalPerPoint = intervalPerPoint;
            _triggerTime = triggerTime;
        }

        /// <summary>
        /// Checks the count against capacity before any timing is stored, so a rejected call leaves
        /// the waveform unchanged. Like the ValidPointCount setter, the bound counts from
        /// FirstValidPoint.
        /// </summary>
        private void ConfigureWithValidPointCount(PrecisionTimeSpan startTime, PrecisionTimeSpan intervalPerPoint, PrecisionDateTime triggerTime, long validPointCount)
        {
            if (validPointCount < 0)
                throw new ArgumentOutOfRangeException("validPointCount", Errors.ValidPointCountCannotBeNegative);
            // Example: Capacity 100 and FirstValidPoint 40 allow at most 60 valid points.
            if (validPointCount > _capacity - _firstValidPoint)
                throw new ValidPointCountExceedsCapacityException(validPointCount.ToString(CultureInfo.CurrentCulture), _capacity.ToString(CultureInfo.CurrentCulture));

            Configure(startTime, intervalPerPoint, triggerTime);
            // Set last, so a zero interval rejected by Configure also leaves the count unchanged.
            _validPointCount = validPointCount;
        }

        /// <summary>
        /// Reports whether any valid point of float or double data is NaN; integer types throw
        /// OperationNotSupportedException, and the setter always throws.
        /// </summary>
        public bool ContainsInvalidElement
        {
            get
            {
                if (typeof(T) == typeof(double))
                {
                    if (_validPointCount == 0)
                        return false;
                    double[] array = (double[])(object)_data;

                    for (long index = _firstValidPoint; index < _firstValidPoint + _validPointCount; index++)
                    {
                        if (double.IsNaN(array[index]))
                            return true;
                    }
                }
                else if (typeof(T) == typeof(float))
                {
                    if (_validPointCount == 0)
                        return false;
                    float[] array = (float[])(object)_data;

                    for (long index = _firstValidPoint; index < _firstValidPoint + _validPointCount; index++)
                    {
                        if (float.IsNaN(array[index]))
                            return true;
                    }
                }
                else
                {
                    throw new OperationNotSupportedException(Errors.NotSupportedType, "ContainsInvalidElement");
                }
                return false;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Reports whether any valid float or double point is infinite, which is how ScaleData
        /// stores clipped values; integer types throw, and the setter always throws.
        /// </summary>
        public bool ContainsOutOfRangeElement
        {
            get
            {
                if (typeof(T) == typeof(double))
                {
                    if (_validPointCount == 0)
                        return false;
                    double[] array = (double[])(object)_data;

                    for (long index = _firstValidPoint; index < _firstValidPoint + _validPointCount; index++)
                    {
                        if (double.IsInfinity(array[index]))
                            return true;
                    }
                }
                else if (typeof(T) == typeof(float))
                {
                    if (_validPointCount == 0)
                        return false;
                    float[] array = (float[])(object)_data;

                    for (long index = _firstValidPoint; index < _firstValidPoint + _validPointCount; index++)
                    {
                        if (float.IsInfinity(array[index]))
                            return true;
                    }
                }
                else
                {
                    throw new OperationNotSupportedException(Errors.NotSupportedType, "ContainsOutOfRangeElement");
                }
                return false;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Example: StartTime 1 ms, IntervalPerPoint 0.5 ms and 5 valid points give TotalTime 2 ms
        /// and EndTime 3 ms; an empty window gives zero.
        /// </summary>
        public PrecisionTimeSpan EndTime
        {
            get
            {
               if (_validPointCount != 0)
                   return StartTime + TotalTime;
               else
                   return PrecisionTimeSpan.Zero;
            }
        }

        public long FirstValidPoint
        {
			get { return _firstValidPoint; }
            // Must lie in 0..Capacity-1, so with capacity 0 every set throws. ValidPointCount is
            // not rechecked, so set FirstValidPoint before ValidPointCount, whose limit is
            // measured from it.
            set
            {
                if (value < 0)
                {
                    throw new OutOfRangeException(Errors.FirstValidPointMustBePositive);
                }
                else if (value >= _capacity)
                {
                    throw new ArgumentException(Errors.FirstValidPointMustBeLessThanCapacity);
                }
                else
                {
                    _firstValidPoint = value;
                }
            }
        }

        /// <summary>
        /// Copies the whole array, including points outside the window; with capacity 0, _data is
        /// null and Array.Copy throws ArgumentNullException.
        /// </summary>
        public T[] GetAllElements()
        {
            return GetElements(0, _capacity);
        }

        public T[] GetElements(long index, long count)
        {
            // Returns a copy, so changes to the result don't reach the waveform; a range past the
            // array makes Array.Copy throw ArgumentException.
            T[] temp = new T[count];
            Array.Copy(_data, index, temp, 0, count);
            return temp;
        }

        public double GetScaled(long index)
        {
            return GetScaled(index, 1)[0];
        }

        public double[] GetScaled(long index, long count)
        {
            // Float and double samples are returned without applying Scale and Offset, which stay
            // 1 and 0 for these types; Array.Copy widens float to double.
            if (typeof(T) == typeof(double))
                return (double[])(object)GetElements(index, count);

            if (typeof(T) == typeof(float))
            {
                double[] temp = new double[count];
                Array.Copy(_data, index, temp, 0, count);
                return temp;
            }
            else
            {
                double[] temp = new double[count];

                try
                {
                    for (long counter = 0; counter < count; counter++)
                    {
                        // Raw codes are read from index onward and converted as raw*Scale+Offset;
                        // for example, a short 1000 with Scale 0.001 and Offset -0.5 reads as 0.5.
                        // An index past the array is reported as ArgumentOutOfRangeException.
                        temp[counter] = System.Convert.ToDouble(_data[counter + index]) * Scale + Offset;
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                return temp;
            }
        }

        public PrecisionTimeSpan IntervalPerPoint
        {
			get { return _intervalPerPoint; }
        }

        public double Offset
        {
            get { return _offset; }
            set
            {
                // Float and double refuse any offset, which keeps it at 0; for the other types NaN
                // or infinity is refused. Scale follows the same rules.
                if (typeof(T) == typeof(double) || typeof(T) == typeof(float))
                    throw new InvalidOperationException(Errors.OffsetFixed);
                if (double.IsNaN(value)
                    || double.IsInfinity(value))
                {
                    throw new OutOfRangeException(Errors.OffsetCannotBeNanOrInf);
                }
                _offset = value;
            }
        }

        public void PutElements(T[] data)
        {
            // Writes from index 0, so an empty waveform takes the input's length.
            PutElements(0, data);
        }

        public void PutElements(long index, T[] data)
        {
            // Grows Capacity to fit but never shrinks it; existing samples survive the resize, and
            // the window is not changed. Example: capacity 10, index 8 and 5 values grow the array
            // to 13. Unlike the Data setter, the values are copied in.
            if (_capacity < (index + data.Length))
            {
                Capacity = index + data.Length;
            }
            data.CopyTo(_data, index);
        }


        public void PutElements(long index, ArraySegment<T> segment)
        {
            // Same growth rule as the array overload; only segment.Count elements, starting at
            // segment.Offset, are copied.
            if (_capacity < (index + segment.Count))
            {
                Capacity = index + segment.Count;
            }
            Array.Copy(segment.Array, segment.Offset, _data, index, segment.Count);
        }

        public double Scale
        {
            get { return _scale; }
            set
            {
                // Zero is allowed here, unlike NaN or infinity.
                if (typeof(T) == typeof(double) || typeof(T) == typeof(float))
                    throw new InvalidOperationException(Errors.ScaleFixed);
                if (double.IsNaN(value)
                    || double.IsInfinity(value))
                {
                    throw new OutOfRangeException(Errors.ScaleCannotBeNanOrInf);
                }
                _scale = value;
            }
        }

        public PrecisionTimeSpan StartTime
        {
			get 
			{
                // The stored start time is reported only while the window holds points; otherwise
                // the result is zero.
                if (_validPointCount != 0)
                    return _startTime;
                else
                    return PrecisionTimeSpan.Zero;
			}
        }

        public PrecisionTimeSpan TotalTime
        {
            get 
            {
                // The span between the first and last valid point: 5 points at 2 µs give 8 µs, and
                // a single point gives zero.
                if (_validPointCount != 0)
                    return _intervalPerPoint * Convert.ToDouble(_validPointCount - 1);
                else
                    return PrecisionTimeSpan.Zero;
            }
        }

        public PrecisionDateTime TriggerTime
        {
            get
            {
                // Reads NotATime while the window is empty, though the setter always stores the
                // value.
                if (_validPointCount != 0)
                    return _triggerTime;
                else
                    return PrecisionDateTime.NotATime;
            }
            set
            {
                _triggerTime = value;
            }
        }

        public long ValidPointCount
        {
            get { return _validPointCount; }
            set
            {
                // The allowed range is 0..Capacity-FirstValidPoint, the same bound that
                // ConfigureWithValidPointCount applies.
                if (value < 0L)
                {
                    throw new OutOfRangeException(Errors.ValidPointCountCannotBeNegative);
                }
                if (value > _capacity - _firstValidPoint)
                {
                    throw new ValidPointCountExceedsCapacityException(value.ToString(CultureInfo.CurrentCulture), _capacity.ToString(CultureInfo.CurrentCulture));
                }
                _validPointCount = value;
            }
        }
        #endregion
    }
}
