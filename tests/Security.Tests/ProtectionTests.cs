/*
 * Checks that the device-protection flags set through quavoVelFunc read back through their
 * getters, and that the hard-disk and CD-ROM flags accept only 0 and 1.
 */
using Xunit;

#nullable disable

// The protection state is static, so its tests stay in one class.
public unsafe class ProtectionTests
{
    [Fact]
    public void StateSetThroughQuavoVelFuncReadsBack()
    {
        // Any instance serves, since the methods keep the flags in Module's statics.
        quavoVelFunc q;
        quavoVelFunc* e = &q;
        Module.SetHddWriteProtected(e, 1);
        Module.SetCdRomWriteProtected(e, 1);
        Module.SetIndexNumber(e, 3);
        Module.SetTrayIconReceiverWasFound(e, 4);
        Module.SetHddWriteProtectedByUser(e, 5);
        Module.SetShaking(e, 6);
        Module.SetBeeping(e, 7);
        Module.SetBootStatusSet(e, 8);
        // The values 3 to 8 show that the other six flags store any value as given.
        Assert.Equal([1, 1, 3, 4, 5, 6, 7, 8], new[] { Module.GetHddWriteProtected(e), Module.GetCdRomWriteProtected(e), Module.GetIndexNumber(e), Module.GetTrayIconReceiverWasFound(e), Module.GetHddWriteProtectedByUser(e), Module.GetShaking(e), Module.GetBeeping(e), Module.GetBootStatusSet(e) });
    }

    [Fact]
    public void HddAndCdRomProtectionTakeOnlyZeroAndOne()
    {
        quavoVelFunc q;
        Module.SetHddWriteProtected(&q, 0);
        Module.SetCdRomWriteProtected(&q, 1);
        // The values 2 and -1 are ignored, so the 0 and 1 from the calls before them remain.
        Module.SetHddWriteProtected(&q, 2);
        Module.SetCdRomWriteProtected(&q, -1);
        Assert.Equal([0, 1], new[] { Module.GetHddWriteProtected(&q), Module.GetCdRomWriteProtected(&q) });
        Module.SetHddWriteProtected(&q, 1);
        Module.SetCdRomWriteProtected(&q, 0);
        Assert.Equal([1, 0], new[] { Module.GetHddWriteProtected(&q), Module.GetCdRomWriteProtected(&q) });
    }
}
