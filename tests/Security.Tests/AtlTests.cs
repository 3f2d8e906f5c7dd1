/*
 * Checks Module's ATL, comutil and COM helpers on hand-built native memory. The helpers under test
 * cover BSTR and VARIANT copies, moves of handles and keys, module set-up and teardown, the simple
 * array, error raising, reference counts and GUID comparison. Each test lays out its structures at
 * the byte offsets the helpers use and asserts on those bytes.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

#nullable disable

public unsafe class AtlTests
{
    const int DISP_E_BADVARTYPE = unchecked((int)0x80020008);

    /// <summary>
    /// Pins the bytes and copies them into a new BSTR that stores its byte length before the
    /// characters, so embedded zeros survive.
    /// </summary>
    static ushort* Bstr(params byte[] bytes)
    {
        fixed (byte* p = bytes)
            return Module.SysAllocStringByteLen((sbyte*)p, (uint)bytes.Length);
    }

    /// <summary>
    /// Reads exactly the stored byte length, so a zero inside the string is kept and no terminator
    /// is included.
    /// </summary>
    static byte[] Bytes(ushort* bstr) => new ReadOnlySpan<byte>(bstr, (int)Module.SysStringByteLen(bstr)).ToArray();

    [Fact]
    public void BstrCopiesKeepEveryByte()
    {
        // The zero between 97 and 98 shows that copies go by byte length; a copy that stopped at
        // the first zero would keep only one byte.
        ATL.CComBSTR src = new() { m_str = Bstr(97, 0, 98) }, copy;
        Module.Construct(&copy, &src);
        ushort* copied = Module.Copy(&copy);
        Assert.True(copy.m_str != src.m_str && copied != copy.m_str);
        Assert.Equal([97, 0, 98], Bytes(copy.m_str));
        Assert.Equal([97, 0, 98], Bytes(copied));
        Assert.False(Module.IsNull(&copy));
        // A null source gives a null copy, and Copy of it returns null.
        src.m_str = null;
        Module.Construct(&copy, &src);
        Assert.True(Module.IsNull(&copy) && Module.Copy(&copy) == null);
    }

    [Fact]
    public void VariantCopiesDuplicateTheBstr()
    {
        tagVARIANT src = new() { vt = 8, bstrVal = Bstr(120) };
        // b and c start at type 0, so a copy finds no old BSTR to free in the destination.
        ATL.CComVariant a, b = default, c = default;
        _variant_t d;
        Module.Construct(&a, (ATL.CComVariant*)&src);
        Assert.Equal(0, Module.Copy(&b, &src));
        Module.InternalCopy(&c, &src);
        Module.Construct(&d, (_variant_t*)&src);
        // All four routes must give type 8 and a fresh BSTR holding the same byte.
        foreach (tagVARIANT copy in new[] { *(tagVARIANT*)&a, *(tagVARIANT*)&b, *(tagVARIANT*)&c, *(tagVARIANT*)&d })
        {
            Assert.Equal(8, copy.vt);
            Assert.True(copy.bstrVal != src.bstrVal);
            Assert.Equal([120], Bytes(copy.bstrVal));
        }
    }

    [Fact]
    public void FailedVariantCopiesBecomeErrorValuesOrThrow()
    {
        // Type 9 is outside the set VariantCopy accepts, so every route fails with
        // DISP_E_BADVARTYPE.
        tagVARIANT src = new() { vt = 9 };
        ATL.CComVariant a, c = default;
        Module.Construct(&a, (ATL.CComVariant*)&src);
        Module.InternalCopy(&c, &src);
        // The two CComVariant routes turn the failure into type 10 with the code in scode; Copy
        // returns the code, and the _variant_t constructor throws it.
        Assert.Equal([10, DISP_E_BADVARTYPE, 10, DISP_E_BADVARTYPE], new[] { a.vt, a.scode, c.vt, c.scode });
        Assert.Equal(DISP_E_BADVARTYPE, Module.Copy(&c, &src));
        _variant_t d;
        // A lambda cannot take the address of a local it captures, so the pointers are taken here.
        _variant_t* copy = &d, from = (_variant_t*)&src;
        Assert.Equal(DISP_E_BADVARTYPE, Assert.Throws<COMException>(() => Module.Construct(copy, from)).HResult);
    }

    [Fact]
    public void HandleAndKeyOwnershipMoves()
    {
        // Constructing from a handle moves it and nulls the source, and Detach hands the value
        // back and nulls the holder.
        ATL.CHandle from = new() { m_h = (void*)0x12_3456_789A }, to;
        Module.Construct(&to, &from);
        Assert.True(from.m_h == null && to.m_h == (void*)0x12_3456_789A);
        Assert.True(Module.Detach(&to) == (void*)0x12_3456_789A && to.m_h == null);
        ATL.CRegKey keyFrom = new() { m_hKey = (HKEY__*)0x42 }, keyTo;
        Module.Construct(&keyTo, &keyFrom);
        Assert.True(keyFrom.m_hKey == null && keyTo.m_hKey == (HKEY__*)0x42);
        Assert.True(Module.Detach(&keyTo) == (HKEY__*)0x42 && keyTo.m_hKey == null);
    }

    [Fact]
    public void ModuleSetUpAndTeardown()
    {
        // The 48 bytes match _ATL_WIN_MODULE70; cbSize is set to 44 and byte 28 to 5, so the test
        // can see Init clear it.
        byte* module = (byte*)NativeMemory.AllocZeroed(48);
        *(int*)module = 44;
        *(int*)(module + 28) = 5;
        Assert.Equal(0, Module.AtlWinModuleInit((ATL._ATL_WIN_MODULE70*)module));
        Assert.Equal(0, *(int*)(module + 28));
        // Init gives the critical section at byte 4 a lock object, and Term frees it and zeroes
        // the section.
        ATL.CComCriticalSection* section = (ATL.CComCriticalSection*)(module + 4);
        Assert.NotEqual(0, section->m_sec.LockSemaphore);
        Assert.Equal(0, Module.Term(section));
        Assert.Equal(0, section->m_sec.LockSemaphore);
        *(void**)(module + 32) = NativeMemory.Alloc(8);
        *(int*)(module + 40) = 4;
        *(int*)(module + 44) = 4;
        Module.Destruct((ATL._ATL_WIN_MODULE70*)module);
        Assert.True(*(void**)(module + 32) == null && *(int*)(module + 40) == 0 && *(int*)(module + 44) == 0);
    }

    [Fact]
    public void AtlWinModuleInitRejectsANullModuleAndAnyOtherSize()
    {
        // A null module and a cbSize of 48 return the same error, and byte 28 stays 5, so nothing
        // is written before the check.
        Assert.Equal(-2147024809, Module.AtlWinModuleInit(null));
        ATL._ATL_WIN_MODULE70 module = new() { cbSize = 48 };
        *(int*)((byte*)&module + 28) = 5;
        Assert.Equal(-2147024809, Module.AtlWinModuleInit(&module));
        Assert.Equal(5, *(int*)((byte*)&module + 28));
    }

    [Fact]
    public void SimpleArrayIndexesAndFrees()
    {
        ATL.CSimpleArray a;
        Module.Construct(&a);
        Assert.Equal(0, Module.GetSize(&a));
        ushort* data = (ushort*)NativeMemory.Alloc(6);
        data[1] = 11;
        a.m_pData = data;
        a.m_nSize = a.m_nAllocSize = 3;
        Assert.Equal(3, Module.GetSize(&a));
        Assert.Equal(11, *Module.GetAt(&a, 1));
        Module.Destruct(&a);
        // A second Destruct on the emptied array must do nothing; RemoveAll then frees and zeroes
        // the same way.
        Module.Destruct(&a);
        Assert.True(a.m_pData == null && a.m_nSize == 0 && a.m_nAllocSize == 0);
        a.m_pData = NativeMemory.Alloc(2);
        a.m_nSize = a.m_nAllocSize = 1;
        Module.RemoveAll(&a);
        Assert.True(a.m_pData == null && a.m_nSize == 0 && a.m_nAllocSize == 0);
    }

    [Fact]
    public void ErrorsAreRaisedWithTheirCodes()
    {
        // The code given to _AtlRaiseException comes back as ErrorCode, and CheckError throws only
        // for negative values.
        Assert.Equal(unchecked((int)0xE0000001), Assert.ThrowsAny<ExternalException>(() => Module._AtlRaiseException(0xE0000001, 0)).ErrorCode);
        Assert.Equal(-5, Assert.Throws<COMException>(() => Module.CheckError(-5)).HResult);
        Module.CheckError(0);
        Module.CheckError(1);
        // The array is on the heap so the lambda can capture its pointer; with two elements,
        // indexes -1 and 2 both fall outside 0..1.
        ATL.CSimpleArray* a = (ATL.CSimpleArray*)NativeMemory.AllocZeroed(16);
        a->m_pData = NativeMemory.Alloc(4);
        a->m_nSize = 2;
        foreach (int index in new[] { -1, 2 })
            Assert.Equal(unchecked((int)0xC000008C), Assert.ThrowsAny<ExternalException>(() => Module.GetAt(a, index)).ErrorCode);
    }

    [Fact]
    public void BstrTCopiesShareTheDataAndCountReferences()
    {
        // Data_t keeps its count at byte 8; the copy shares the pointer and raises the count from
        // 1 to 2, AddRef on e makes 3, and AddRef on the data returns 4.
        _bstr_t.Data_t* data = (_bstr_t.Data_t*)NativeMemory.AllocZeroed(16);
        data->m_RefCount = 1;
        _bstr_t s = new() { m_Data = data }, e;
        Module.Construct(&e, &s);
        Assert.True(e.m_Data == data);
        Assert.Equal(2, data->m_RefCount);
        Module.AddRef(&e);
        Assert.Equal(4u, Module.AddRef(data));
        s.m_Data = null;
        Module.Construct(&e, &s);
        Assert.True(e.m_Data == null);
    }

    [Fact]
    public void GuidsCompareOverAllSixteenBytes()
    {
        Guid a = Guid.NewGuid(), b = a;
        byte[] bytes = a.ToByteArray();
        // The GUIDs differ only in their last byte, so equality must cover all sixteen bytes.
        bytes[15] ^= 1;
        Guid c = new(bytes);
        Assert.Equal([1, 1, 0, 0], new[] { Module.IsEqualGUID((_GUID*)&a, (_GUID*)&b), Module.InlineIsEqualGUID((_GUID*)&a, (_GUID*)&b), Module.IsEqualGUID((_GUID*)&a, (_GUID*)&c), Module.InlineIsEqualGUID((_GUID*)&a, (_GUID*)&c) });
    }

    [Fact]
    public void EventSinkCountsReferencesAndExchangeCarriesWholePointers()
    {
        // AddRef raises m_lRef at byte 4 from 1 to 2; the addresses above 32 bits check that the
        // exchange moves the whole pointer.
        EventSink sink = new() { m_lRef = 1 };
        Assert.Equal(2u, Module.AddRef(&sink));
        Assert.Equal(0, Module.SetStatus(&sink, 0, 0, null, null));
        void* slot = (void*)0x1_0000_0010;
        Assert.True(Module.InterlockedExchangePointer(&slot, (void*)0x2_0000_0020) == (void*)0x1_0000_0010);
        Assert.True(slot == (void*)0x2_0000_0020);
    }
}
