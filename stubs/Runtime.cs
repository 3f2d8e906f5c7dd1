// Stand-in for the kernel32, oleaut32, C runtime and comsupp calls that Module makes, as managed
// members of Module with the imports' signatures. A BSTR is a 4-byte byte length, the characters
// and two zero bytes; the pointer points at the characters.
using System;
using System.Runtime.InteropServices;
using System.Threading;

#nullable disable

internal partial class Module
{
    public static unsafe void RaiseException(uint code, uint flags, uint argumentCount, uint* arguments) => throw new ExternalException($"exception 0x{code:X8}", (int)code);

    public static void _com_issue_error(int hr) => throw new COMException(null, hr);

    public static unsafe void InitializeCriticalSection(_RTL_CRITICAL_SECTION* section) => section->LockSemaphore = GCHandle.ToIntPtr(GCHandle.Alloc(new object()));

    public static unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* section)
    {
        GCHandle.FromIntPtr(section->LockSemaphore).Free();
        *section = default;
    }

    public static unsafe int InterlockedIncrement(int* addend) => Interlocked.Increment(ref *addend);

    public static unsafe uint SysStringByteLen(ushort* bstr) => bstr == null ? 0 : ((uint*)bstr)[-1];

    public static unsafe ushort* SysAllocStringByteLen(sbyte* source, uint length)
    {
        byte* p = (byte*)NativeMemory.Alloc(length + 6);
        *(uint*)p = length;
        if (source != null)
            Buffer.MemoryCopy(source, p + 4, length, length);
        p[length + 4] = p[length + 5] = 0;
        return (ushort*)(p + 4);
    }

    public static unsafe void VariantInit(tagVARIANT* variant) => variant->vt = 0;

    public static unsafe int VariantCopy(tagVARIANT* dest, tagVARIANT* source)
    {
        // Known types are the empty, null and plain value types and the BSTR, which is duplicated.
        ushort vt = source->vt;
        if (!(vt <= 8 || vt == 10 || vt == 11 || (vt >= 16 && vt <= 23)))
            return unchecked((int)0x80020008);
        // The old contents of the destination are freed first.
        if (dest->vt == 8 && dest->bstrVal != null)
            NativeMemory.Free((uint*)dest->bstrVal - 1);
        *dest = *source;
        if (vt == 8 && source->bstrVal != null)
            dest->bstrVal = SysAllocStringByteLen((sbyte*)source->bstrVal, SysStringByteLen(source->bstrVal));
        return 0;
    }

    public static unsafe void free(void* memory) => NativeMemory.Free(memory);

    public static unsafe int memcmp(void* buffer1, void* buffer2, uint count) => new ReadOnlySpan<byte>(buffer1, (int)count).SequenceCompareTo(new ReadOnlySpan<byte>(buffer2, (int)count));
}
