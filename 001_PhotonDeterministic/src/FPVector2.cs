/*
 * Pairs two FP components with componentwise negation and scaling, and with exact raw-value
 * equality, so vectors compare and hash by their fixed-point bits.
 */
using System;

namespace Photon.Deterministic
{
    /// <summary>
    /// Two-dimensional vector of fixed-point values.
    /// </summary>
    [Serializable]
    public struct FPVector2 : IEquatable<FPVector2>
    {
        public FP x;
        public FP y;

        public FPVector2(FP x, FP y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Float inputs go through FP's truncating explicit cast, so 0.1f becomes raw 6553 in each
        /// component.
        /// </summary>
        public FPVector2(float x, float y) : this((FP)x, (FP)y)
        {
        }

        public FPVector2(int x, int y) : this((FP)x, (FP)y)
        {
        }

        public static FPVector2 operator -(FPVector2 a)
        {
            return new FPVector2(-a.x, -a.y);
        }

        public static FPVector2 operator *(FPVector2 a, FP b)
        {
            return new FPVector2(a.x * b, a.y * b);
        }

        public static bool operator ==(FPVector2 a, FPVector2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(FPVector2 a, FPVector2 b) { return !(a == b); }

        public bool Equals(FPVector2 other) { return this == other; }
        public override bool Equals(object obj) { return obj is FPVector2 && Equals((FPVector2)obj); }
        /// <summary>
        /// Equal vectors have equal components, so they always hash the same.
        /// </summary>
        public override int GetHashCode() { return x.GetHashCode() * 31 + y.GetHashCode(); }

        public override string ToString()
        {
            // Each component is written by FP.ToString, so the decimal separator is always a dot,
            // whatever the culture.
            return "(" + x + ", " + y + ")";
        }
    }
}
