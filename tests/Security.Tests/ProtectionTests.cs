using Xunit;

#nullable disable

// The protection state is static, so its tests stay in one class.
public unsafe class ProtectionTests
{
    [Fact]
    public void StateSetThroughQuavoVelFuncReadsBack()
    {
        quavoVelFunc q;
        quavoVelFunc* e = &q;
        Module.lh(e, 1);
        Module.lj(e, 1);
        Module.lm(e, 3);
        Module.lo(e, 4);
        Module.lq(e, 5);
        Module.lx(e, 6);
        Module.lz(e, 7);
        Module.mb(e, 8);
        Assert.Equal([1, 1, 3, 4, 5, 6, 7, 8], new[] { Module.li(e), Module.lk(e), Module.ll(e), Module.ln(e), Module.lr(e), Module.lw(e), Module.ly(e), Module.ma(e) });
    }

    [Fact]
    public void LhAndLjTakeOnlyZeroAndOne()
    {
        quavoVelFunc q;
        Module.lh(&q, 0);
        Module.lj(&q, 1);
        Module.lh(&q, 2);
        Module.lj(&q, -1);
        Assert.Equal([0, 1], new[] { Module.li(&q), Module.lk(&q) });
        Module.lh(&q, 1);
        Module.lj(&q, 0);
        Assert.Equal([1, 0], new[] { Module.li(&q), Module.lk(&q) });
    }
}
