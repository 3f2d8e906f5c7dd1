// Stand-in for the kernel32, oleaut32, C runtime and comsupp calls that Module makes, as managed
// members of Module with the imports' signatures. A BSTR is a 4-byte byte length, the characters
// and two zero bytes; the pointer points at the characters.
using System;
using System.Runtime.InteropServices;
using System.Threading;

#nullable disable

internal partial class Module
{
    public static unsafe void RaiseException(uint p0, uint p1, uint p2, uint* p3) => throw new ExternalException($"exception 0x{p0:X8}", (int)p0);

    public static void _com_issue_error(int p0) => throw new COMException(null, p0);

    public static unsafe void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0) => p0->LockSemaphore = GCHandle.ToIntPtr(GCHandle.Alloc(new object()));

    public static unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0)
    {
        GCHandle.FromIntPtr(p0->LockSemaphore).Free();
        *p0 = default;
    }

    public static unsafe int InterlockedIncrement(int* p0) => Interlocked.Increment(ref *p0);

    public static unsafe uint SysStringByteLen(ushort* p0) => p0 == null ? 0 : ((uint*)p0)[-1];

    public static unsafe ushort* SysAllocStringByteLen(sbyte* p0, uint p1)
    {
        byte* p = (byte*)NativeMemory.Alloc(p1 + 6);
        *(uint*)p = p1;
        if (p0 != null)
            Buffer.MemoryCopy(p0, p + 4, p1, p1);
        p[p1 + 4] = p[p1 + 5] = 0;
        return (ushort*)(p + 4);
    }

    public static unsafe void VariantInit(tagVARIANT* p0) => p0->vt = 0;

    public static unsafe int VariantCopy(tagVARIANT* p0, tagVARIANT* p1)
    {
        // Known types are the empty, null and plain value types and the BSTR, which is duplicated.
        ushort vt = p1->vt;
        if (!(vt <= 8 || vt == 10 || vt == 11 || (vt >= 16 && vt <= 23)))
            return unchecked((int)0x80020008);
        // The old contents of the destination are freed first.
        if (p0->vt == 8 && p0->bstrVal != null)
            NativeMemory.Free((uint*)p0->bstrVal - 1);
        *p0 = *p1;
        if (vt == 8 && p1->bstrVal != null)
            p0->bstrVal = SysAllocStringByteLen((sbyte*)p1->bstrVal, SysStringByteLen(p1->bstrVal));
        return 0;
    }

    public static unsafe void free(void* p0) => NativeMemory.Free(p0);

    public static unsafe int memcmp(void* p0, void* p1, uint p2) => new ReadOnlySpan<byte>(p0, (int)p2).SequenceCompareTo(new ReadOnlySpan<byte>(p1, (int)p2));
}
