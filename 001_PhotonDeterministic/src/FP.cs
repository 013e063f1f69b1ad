/*
 * Stores a real number as a long scaled by 2^16, so arithmetic is plain integer math on RawValue
 * and gives identical bits on every machine. Values enter through FromRaw or the int and float
 * conversions and leave through AsDouble or ToString. Multiply and divide rescale by ONE to keep
 * the 16 fractional bits.
 */
using System;

namespace Photon.Deterministic
{
    /// <summary>
    /// Fixed-point number (48.16 in a long), so every machine computes the same bits.
    /// </summary>
    [Serializable]
    public struct FP : IEquatable<FP>, IComparable<FP>
    {
        public const int FRACTIONAL_BITS = 16;
        /// <summary>
        /// ONE is 65536, the raw value of 1.0, so one raw step is 1/65536.
        /// </summary>
        const long ONE = 1L << FRACTIONAL_BITS;

        public long RawValue;

        public static readonly FP One = FromRaw(ONE);

        public static FP FromRaw(long raw)
        {
            FP value;
            value.RawValue = raw;
            return value;
        }

        public double AsDouble()
        {
            return (double)RawValue / ONE;
        }

        public static implicit operator FP(int value)
        {
            // Exact for ints: 3 becomes raw 196608.
            return FromRaw((long)value << FRACTIONAL_BITS);
        }

        public static explicit operator FP(float value)
        {
            // The cast to long drops the fraction toward zero, so anything finer than 1/65536 is
            // cut; for example, 0.1f gives raw 6553.
            return FromRaw((long)((double)value * ONE));
        }

        public static FP operator +(FP a, FP b)
        {
            return FromRaw(a.RawValue + b.RawValue);
        }

        public static FP operator -(FP a, FP b)
        {
            return FromRaw(a.RawValue - b.RawValue);
        }

        public static FP operator -(FP a)
        {
            return FromRaw(-a.RawValue);
        }

        public static FP operator *(FP a, FP b)
        {
            // Both raws carry a factor of 65536, so the product is divided once: 1.5*2 is
            // 98304*131072/65536 = 196608, which is 3.0.
            return FromRaw((a.RawValue * b.RawValue) / ONE);
        }

        public static FP operator *(float a, FP b)
        {
            return (FP)a * b;
        }

        public static FP operator *(int a, FP b)
        {
            // The int is unscaled, so no rescale is needed.
            return FromRaw(a * b.RawValue);
        }

        public static FP operator /(FP a, FP b)
        {
            // The dividend is scaled up first to keep the fraction: 3/2 is 196608*65536/131072 =
            // 98304, which is 1.5. Integer division truncates toward zero, and a zero divisor
            // throws DivideByZeroException.
            return FromRaw((a.RawValue * ONE) / b.RawValue);
        }

        public static bool operator ==(FP a, FP b) { return a.RawValue == b.RawValue; }
        public static bool operator !=(FP a, FP b) { return a.RawValue != b.RawValue; }
        public static bool operator <(FP a, FP b) { return a.RawValue < b.RawValue; }
        public static bool operator >(FP a, FP b) { return a.RawValue > b.RawValue; }
        public static bool operator <=(FP a, FP b) { return a.RawValue <= b.RawValue; }
        public static bool operator >=(FP a, FP b) { return a.RawValue >= b.RawValue; }

        public bool Equals(FP other) { return RawValue == other.RawValue; }
        public override bool Equals(object obj) { return obj is FP && Equals((FP)obj); }
        public override int GetHashCode() { return RawValue.GetHashCode(); }
        public int CompareTo(FP other) { return RawValue.CompareTo(other.RawValue); }

        public override string ToString()
        {
            return AsDouble().ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
