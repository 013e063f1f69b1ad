/*
 * Exercises the fixed-point FP type and FPVector2: float round trips within 1/65536, signs in
 * products and quotients, mixed int and FP arithmetic, ordering, and vector equality, negation and
 * scaling.
 */
using Photon.Deterministic;
using Xunit;

public class FPTests
{
    [Fact]
    public void FloatToFPAndBackStaysWithinOneStep()
    {
        foreach (var f in new[] { 0.1f, -3.75f, 123.456f, -0.0001f })
        {
            Assert.InRange(((FP)f).AsDouble(), f - 1.0 / 65536, f + 1.0 / 65536);
        }
    }

    [Fact]
    public void ProductsAndQuotientsOfNegativesKeepTheirSign()
    {
        FP a = -3;
        FP b = (FP)2.5f;

        Assert.Equal(-7.5, (a * b).AsDouble());
        Assert.Equal(7.5, (a * -b).AsDouble());
        // -3 / 2.5 is -1.2, which binary fixed point can't hold exactly, so only four decimal
        // places are compared.
        Assert.Equal(-1.2, (a / b).AsDouble(), 4);
        Assert.Equal(1.2, (-a / b).AsDouble(), 4);
        Assert.Equal(-5.0, (2 * -b).AsDouble());
        Assert.True(a < b && -b < FP.One);
    }

    [Fact]
    public void VectorsFromTheSameValuesAreEqual()
    {
        var v = new FPVector2(-40f, 9f);

        Assert.True(v == new FPVector2(-40 * FP.One, 9 * FP.One));
        Assert.True(v != new FPVector2(-40f, 9.5f));
        Assert.True(-v == new FPVector2(40, -9));
        Assert.True(v * (FP)0.5f == new FPVector2(-20f, 4.5f));
    }
}
