// Stand-in for the Windows SDK, ATL and comutil types that Module names: only the fields that
// its code reaches, at the offsets it reaches them (../shared/layout.md), and an empty struct for
// each type that only an import's signature names.
using System.Runtime.InteropServices;

#nullable disable

namespace ATL
{
    internal struct CAtlException
    {
        public int m_hr;
    }

    internal struct CComCriticalSection
    {
        public _RTL_CRITICAL_SECTION m_sec;
    }

    internal unsafe struct CAtlBaseModule
    {
        public HINSTANCE__* m_hInst;
    }

    internal unsafe struct CComBSTR
    {
        public ushort* m_str;
    }

    [StructLayout(LayoutKind.Explicit, Size = 24)]
    internal struct CComVariant
    {
        [FieldOffset(0)] public ushort vt;
        [FieldOffset(8)] public int scode;
    }

    internal unsafe struct CHandle
    {
        public void* m_h;
    }

    // cbSize at 0, the critical section at 4, an int at 28, then the atom buffer pointer and two
    // counters from 32.
    [StructLayout(LayoutKind.Explicit, Size = 48)]
    internal struct _ATL_WIN_MODULE70
    {
        [FieldOffset(0)] public int cbSize;
    }

    internal unsafe struct CRegKey
    {
        public HKEY__* m_hKey;
    }

    // A simple array of ushort elements.
    internal unsafe struct CSimpleArray
    {
        public void* m_pData;
        public int m_nSize;
        public int m_nAllocSize;
    }
}

// One VARIANT layout: the type at 0, the value at 8.
[StructLayout(LayoutKind.Explicit, Size = 24)]
internal unsafe struct tagVARIANT
{
    [FieldOffset(0)] public ushort vt;
    [FieldOffset(8)] public ushort* bstrVal;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct _variant_t { }

internal unsafe struct _bstr_t
{
    public Data_t* m_Data;

    [StructLayout(LayoutKind.Explicit, Size = 12)]
    public struct Data_t
    {
        [FieldOffset(8)] public int m_RefCount;
    }
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _GUID { }

// A section is set up when it holds a lock object, and released when that is freed.
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct _RTL_CRITICAL_SECTION
{
    public nint LockSemaphore;
}

[StructLayout(LayoutKind.Sequential, Size = 144)]
internal struct _POWER_POLICY { }

[StructLayout(LayoutKind.Sequential, Size = 156)]
internal struct _MACHINE_PROCESSOR_POWER_POLICY { }

[StructLayout(LayoutKind.Sequential, Size = 192)]
internal struct _GLOBAL_POWER_POLICY { }

internal struct HWND__ { }
internal struct HINSTANCE__ { }
internal struct HKEY__ { }
internal struct IUnknown { }
internal struct IWbemObjectSink { }
internal struct IWbemClassObject { }
internal struct _devicemodeA { }
internal struct _SECURITY_ATTRIBUTES { }
internal struct _OVERLAPPED { }
internal struct _OSVERSIONINFOA { }
internal struct SC_HANDLE__ { }
internal struct _s__ThrowInfo { }
internal struct tagSOLE_AUTHENTICATION_SERVICE { }
