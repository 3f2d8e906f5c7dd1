/*
 * Static helpers that work on native structures through raw pointers, in three groups. The first
 * group covers ATL and COM value types: critical sections, BSTR and VARIANT copies, moving handles
 * and registry keys, a simple array, and reference counts. The second is a set of get and set
 * pairs over static int fields. The third reads, edits and writes Windows power schemes. A
 * PwrScheme is meant to be filled by ReadScheme, changed in memory by its setters, then written
 * back by WriteScheme or Save. Nothing a setter changes reaches the system until one of those
 * writes runs. The setters take minutes, store seconds, and write the AC and battery fields
 * together. The getters turn seconds back into minutes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

#nullable disable

internal partial class Module
{
    // Native imports that nothing calls: kept apart so that Module loads without them.
    internal static class NativeImports
    {
    /// <summary>
    /// This is the only import declared through DllImport. Username, domain and password are passed
    /// as ANSI strings, and the token handle comes back through phToken. SetLastError keeps the
    /// error code so Marshal.GetLastWin32Error can fetch it after a false return.
    /// </summary>
    [DllImport("advapi32.dll", EntryPoint = "LogonUserA", SetLastError = true,
    CallingConvention = CallingConvention.StdCall)]
    [return: MarshalAsAttribute(UnmanagedType.Bool)]
    public static extern bool LogonUserA([In] string lpszUsername,
    [In] string lpszDomain, [In] string lpszPassword, int dwLogonType,
    int dwLogonProvider, ref System.IntPtr phToken);

    /// <summary>
    /// From here on, each entry has no body and is marked Unmanaged and PreserveSig instead of
    /// using DllImport. The declared return, such as an int status or a pointer, is the raw native
    /// result, and the caller must check it.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int EnumDisplaySettingsA(sbyte* p0, uint p1, _devicemodeA* p2);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* @new(uint p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe HINSTANCE__* GetModuleHandleA(sbyte* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int LoadStringA(HINSTANCE__* p0, uint p1, sbyte* p2, int p3);

    /// <summary>
    /// The managed InterlockedExchangePointer below uses System.Threading.Interlocked, not this
    /// import.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int InterlockedExchange(int* p0, int p1);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern uint GetACP();

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int GetLocaleInfoA(uint p0, uint p1, sbyte* p2, int p3);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern uint GetThreadLocale();

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int GetVersionExA(_OSVERSIONINFOA* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int WideCharToMultiByte(uint p0, uint p1, ushort* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern uint GetLastError();

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe HINSTANCE__* LoadLibraryA(sbyte* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern int CryptReleaseContext(uint p0, uint p1);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* strcat(sbyte* p0, sbyte* p1);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* HeapAlloc(void* p0, uint p1, uint p2);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int CryptGetHashParam(uint p0, uint p1, byte* p2, uint* p3, uint p4);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int CryptHashData(uint p0, byte* p1, uint p2, uint p3);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe uint strlen(sbyte* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int CryptCreateHash(uint p0, uint p1, uint p2, uint p3, uint* p4);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int CryptAcquireContextA(uint* p0, sbyte* p1, sbyte* p2, uint p3, uint p4);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int lstrlenW(ushort* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* GetProcessHeap();

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* pk(uint p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int UnregisterClassA(sbyte* p0, HINSTANCE__* p1);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern void pl();

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern int __CxxQueryExceptionSize();

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int __CxxDetectRethrow(void* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int DeviceIoControl(void* p0, uint p1, void* p2, uint p3, void* p4, uint p5, uint* p6, _OVERLAPPED* p7);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe HINSTANCE__* ShellExecuteA(HWND__* p0, sbyte* p1, sbyte* p2, sbyte* p3, sbyte* p4, int p5);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int SetWindowPos(HWND__* p0, HWND__* p1, int p2, int p3, int p4, int p5, uint p6);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int ShowWindow(HWND__* p0, int p1);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int IsIconic(HWND__* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe HWND__* FindWindowA(sbyte* p0, sbyte* p1);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void delete(void* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* LocalFree(void* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int DestroyWindow(HWND__* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int RegisterHotKey(HWND__* p0, int p1, uint p2, uint p3);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int SystemParametersInfoA(uint p0, uint p1, void* p2, uint p3);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* CreateFileA(sbyte* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int PostMessageA(HWND__* p0, uint p1, uint p2, int p3);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int strcmp(sbyte* p0, sbyte* p1);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe SC_HANDLE__* OpenSCManagerA(sbyte* p0, sbyte* p1, uint p2);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int VariantClear(tagVARIANT* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* strstr(sbyte* p0, sbyte* p1);
    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* pm(ushort* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern void CoUninitialize();

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int InterlockedDecrement(int* p0);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int CoSetProxyBlanket(IUnknown* p0, uint p1, uint p2, ushort* p3, uint p4, uint p5, void* p6, uint p7);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int CoInitializeSecurity(void* p0, int p1, tagSOLE_AUTHENTICATION_SERVICE* p2, void* p3, uint p4, uint p5, void* p6, uint p7, void* p8);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int CoInitializeEx(void* p0, uint p1);

    [MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public static extern uint _WinMainCRTStartup();
    }

    /// <summary>
    /// Atomically stores pNew into the slot pp points at and returns the value that was there
    /// before. A thread reading the slot at the same time sees either the old pointer or the new
    /// one, never a mix.
    /// </summary>
    public static unsafe void* InterlockedExchangePointer(void** pp, void* pNew)
    {
        // The whole pointer is exchanged, so all 64 bits of the old and new values are carried.
        return (void*)System.Threading.Interlocked.Exchange(ref *(nint*)pp, (nint)pNew);
    }

    /// <summary>
    /// Always returns the constant 3, whatever the system or thread code page is. GetACP is not
    /// called here.
    /// </summary>
    public static unsafe uint _AtlGetConversionACP() => 3;

    public static unsafe void _AtlRaiseException(uint dwExceptionCode, uint dwExceptionFlags)
    {
        // Passes an argument count of 0 and a null argument array, so a handler sees only the
        // exception code and the flags.
        RaiseException(dwExceptionCode, dwExceptionFlags, 0, null);
    }

    /// <summary>
    /// Sets only the stored result code and returns the same pointer so calls can be chained. The
    /// memory belongs to the caller.
    /// </summary>
    public static unsafe ATL.CAtlException* Construct(ATL.CAtlException* e, int hr)
    {
        e->m_hr = hr;
        return e;
    }

    /// <summary>
    /// Returns 0 on success. An exception thrown while the critical section is set up becomes a
    /// negative code instead of escaping.
    /// </summary>
    public static unsafe int Init(ATL.CComCriticalSection* e)
    {
        int returnStatus = 0;
        try
        {
            InitializeCriticalSection((_RTL_CRITICAL_SECTION*)e);
        }
        catch (Exception ex)
        {
            // Marshal.GetExceptionCode gives the code of the exception being handled. It is
            // reinterpreted as unsigned so it can be compared with the constant below.
            uint code = unchecked((uint)Marshal.GetExceptionCode());
            // Only this one exception code leads to the result on the else branch. Any other code
            // gives the value set just below.
            if (code != unchecked((uint)(-1073741801)))
            {
                returnStatus = (-2147467259);
            }
            else
            {
                returnStatus = (-2147024882);
            }
        }
        return returnStatus;
    }

    /// <summary>
    /// Must follow a successful Init on the same section, and the section must not be used after
    /// this call. It always returns 0.
    /// </summary>
    public static unsafe int Term(ATL.CComCriticalSection* e)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)e);
        return 0;
    }

    /// <summary>
    /// Returns the stored instance handle as is, with no check.
    /// </summary>
    public static unsafe HINSTANCE__* GetModuleInstance(ATL.CAtlBaseModule* e) => e->m_hInst;

    /// <summary>
    /// Makes a deep copy, so each wrapper owns its own string. A null source leaves the new wrapper
    /// null.
    /// </summary>
    public static unsafe ATL.CComBSTR* Construct(ATL.CComBSTR* e, ATL.CComBSTR* src)
    {
        e->m_str = null;
        if (src->m_str != null)
        {
            // The copy is sized in bytes, not characters, so odd byte counts and embedded zero
            // characters survive it.
            uint byteLength = SysStringByteLen(src->m_str);
            e->m_str = SysAllocStringByteLen((sbyte*)src->m_str, byteLength);
            // A failed allocation of a non-null source is the only error case here. It is raised
            // through AtlThrow instead of being returned.
            if (src->m_str != null && e->m_str == null)
            {
                AtlThrow((-2147024882));
            }
        }
        return e;
    }

    /// <summary>
    /// Returns a new allocation that the caller must free, or null when the wrapper holds no
    /// string. The wrapper keeps its own copy.
    /// </summary>
    public static unsafe ushort* Copy(ATL.CComBSTR* e)
    {
        var s = ((ushort*)((nuint)(*e).m_str));
        if (s == null)
        {
            return null;
        }

        return (ushort*)SysAllocStringByteLen(((sbyte*)((nuint)(*e).m_str)), SysStringByteLen(s));
    }

    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool IsNull(ATL.CComBSTR* e) => e->m_str == null;

    /// <summary>
    /// vt is cleared first so VariantCopy sees an empty destination and does not try to release
    /// leftover memory.
    /// </summary>
    public static unsafe ATL.CComVariant* Construct(ATL.CComVariant* e, ATL.CComVariant* varSrc)
    {
        e->vt = 0;
        int hr = VariantCopy(((tagVARIANT*)e), ((tagVARIANT*)varSrc));
        // A failed copy does not throw. The variant is given type 10 with hr in scode, so the
        // error travels inside the value.
        if (hr < 0)
        {
            e->vt = 10;
            e->scode = hr;
        }
        return e;
    }

    /// <summary>
    /// Unlike InternalCopy, this returns the copy result directly and leaves the destination as
    /// VariantCopy left it.
    /// </summary>
    public static unsafe int Copy(ATL.CComVariant* e, tagVARIANT* pSrc) => VariantCopy((tagVARIANT*)e, pSrc);

    /// <summary>
    /// The destination is not reset first, so VariantCopy clears whatever e held before copying. On
    /// failure it gets the same type 10 marking as the constructor.
    /// </summary>
    public static unsafe void InternalCopy(ATL.CComVariant* e, tagVARIANT* pSrc)
    {
        int hr = VariantCopy(((tagVARIANT*)e), pSrc);
        if (hr < 0)
        {
            e->vt = 10;
            e->scode = hr;
        }
    }


    /// <summary>
    /// Move constructor: ownership moves to e and the source is left null, so only one wrapper ever
    /// holds the handle.
    /// </summary>
    public static unsafe ATL.CHandle* Construct(ATL.CHandle* e, ATL.CHandle* h)
    {
        e->m_h = null;
        void* ptr;
        ptr = h->m_h;
        h->m_h = null;
        e->m_h = ptr;
        return e;
    }

    /// <summary>
    /// Overwrites the stored handle without closing any handle already held there.
    /// </summary>
    public static unsafe void Attach(ATL.CHandle* e, void* h) => e->m_h = h;

    /// <summary>
    /// Gives the handle to the caller and leaves the wrapper empty. From then on the caller must
    /// close it.
    /// </summary>
    public static unsafe void* Detach(ATL.CHandle* e)
    {
        void* ptr = e->m_h;
        e->m_h = null;
        return ptr;
    }


    public static unsafe void Destruct(ATL._ATL_WIN_MODULE70* e)
    {
        // The atom buffer pointer at byte 32 is followed by two int counters. The buffer is freed
        // once, and all three are zeroed so the module can be reused.
        int* atoms = (int*)((nuint)e + 32);
        void* ptr = *(void**)atoms;
        // The null check makes a second Destruct harmless; it only zeroes the counters again.
        if (ptr != null)
        {
            free(ptr);
            *(void**)atoms = null;
        }
        // Index 2 and index 3 address the ints 8 and 12 bytes past the start of the buffer
        // pointer.
        atoms[2] = 0;
        atoms[3] = 0;
    }

    public static unsafe ATL.CRegKey* Construct(ATL.CRegKey* e, ATL.CRegKey* key)
    {
        // Ownership of the key moves, and the source is left null, as with the handle.
        e->m_hKey = null;
        HKEY__* ptr;
        ptr = key->m_hKey;
        key->m_hKey = null;
        e->m_hKey = ptr;
        return e;
    }

    /// <summary>
    /// Returns the key and empties the wrapper, so the caller now owns it and must close it.
    /// </summary>
    public static unsafe HKEY__* Detach(ATL.CRegKey* e)
    {
        HKEY__* ptr = e->m_hKey;
        e->m_hKey = null;
        return ptr;
    }

    /// <summary>
    /// Replaces the stored key without closing the one already held.
    /// </summary>
    public static unsafe void Attach(ATL.CRegKey* e, HKEY__* hKey) => e->m_hKey = hKey;


    /// <summary>
    /// Checks the pointer and the size field, zeroes the int at byte 28, then sets up the critical
    /// section at byte 4 and returns that result.
    /// </summary>
    public static unsafe int AtlWinModuleInit(ATL._ATL_WIN_MODULE70* pWinModule)
    {
        // A null pointer and a size other than 44 return the same negative code, and nothing is
        // written in either case.
        if (pWinModule == null)
        {
            return (-2147024809);
        }
        if (pWinModule->cbSize != 44)
        {
            return (-2147024809);
        }
        *(int*)((nuint)pWinModule + 28) = 0;
        // The critical section is set up last, so when it fails the field at byte 28 is already
        // zeroed.
        return Init(((ATL.CComCriticalSection*)((nuint)pWinModule + 4)));
    }


    /// <summary>
    /// Only 0 and 1 change the flag. Any other value, such as 2, is ignored and the old state
    /// stays. The flag is a static field, so every pointer passed as e reads and writes the same
    /// value.
    /// </summary>
    public static unsafe void SetHddWriteProtected(quavoVelFunc* e, int Set)
    {
        if (Set == 0)
        {
            _isHddWriteProtected = 0;
            return;
        }
        if (Set == 1)
        {
            _isHddWriteProtected = 1;
        }
        return;
    }

    public static unsafe int GetHddWriteProtected(quavoVelFunc* e)
    {
        return _isHddWriteProtected;
    }


    /// <summary>
    /// Uses the same rules as the hard-disk flag: only 0 and 1 are stored, and the field is static
    /// and shared.
    /// </summary>
    public static unsafe void SetCdRomWriteProtected(quavoVelFunc* e, int Set)
    {
        if (Set == 0)
        {
            _isCdRomWriteProtected = 0;
            return;
        }
        if (Set == 1)
        {
            _isCdRomWriteProtected = 1;
        }
        return;
    }

    public static unsafe int GetCdRomWriteProtected(quavoVelFunc* e)
    {
        return _isCdRomWriteProtected;
    }

    /// <summary>
    /// Unlike the write-protect setters, this pair and the pairs after it store any int without a
    /// range check.
    /// </summary>
    public static unsafe int GetIndexNumber(quavoVelFunc* e)
    {
        return _iIndexNumber;
    }

    public static unsafe void SetIndexNumber(quavoVelFunc* e, int IndexNumber)
    {
        _iIndexNumber = IndexNumber;
        return;
    }

    public static unsafe int GetTrayIconReceiverWasFound(quavoVelFunc* e)
    {
        return _iTrayIconReceiverWasFound;
    }

    /// <summary>
    /// Stores the value as given. Nonzero is not turned into 1.
    /// </summary>
    public static unsafe void SetTrayIconReceiverWasFound(quavoVelFunc* e, int WasFound)
    {
        _iTrayIconReceiverWasFound = WasFound;
        return;
    }

    /// <summary>
    /// This is a separate static field from the one SetHddWriteProtected writes. Setting one does
    /// not change the other.
    /// </summary>
    public static unsafe void SetHddWriteProtectedByUser(quavoVelFunc* e, int HddStatus)
    {
        _isHddWriteProtectedByUser = HddStatus;
        return;
    }

    public static unsafe int GetHddWriteProtectedByUser(quavoVelFunc* e)
    {
        return _isHddWriteProtectedByUser;
    }

    public static unsafe int GetShaking(quavoVelFunc* e)
    {
        return _isShaking;
    }

    /// <summary>
    /// Stores the value as given. Callers that test for 1 must pass exactly 1.
    /// </summary>
    public static unsafe void SetShaking(quavoVelFunc* e, int IsShakingNow)
    {
        _isShaking = IsShakingNow;
        return;
    }

    public static unsafe int GetBeeping(quavoVelFunc* e)
    {
        return _isBeeping;
    }

    public static unsafe void SetBeeping(quavoVelFunc* e, int IsBeepNow)
    {
        _isBeeping = IsBeepNow;
        return;
    }

    public static unsafe int GetBootStatusSet(quavoVelFunc* e)
    {
        return _isBootStatusSet;
    }

    /// <summary>
    /// Takes any int with no check and keeps it in a static field shared by every e.
    /// </summary>
    public static unsafe void SetBootStatusSet(quavoVelFunc* e, int BootStatusSet)
    {
        _isBootStatusSet = BootStatusSet;
        return;
    }

    /// <summary>
    /// Starts empty: null data and zero counts, so Destruct and RemoveAll can run safely right
    /// away.
    /// </summary>
    public static unsafe ATL.CSimpleArray* Construct(ATL.CSimpleArray* e)
    {
        e->m_pData = null;
        e->m_nSize = 0;
        e->m_nAllocSize = 0;
        return e;
    }
    /// <summary>
    /// Frees the buffer only if there is one, then zeroes both counts. A second call does nothing
    /// more.
    /// </summary>
    public static unsafe void Destruct(ATL.CSimpleArray* e)
    {
        void* ptr = e->m_pData;
        void* ptr2 = ptr;
        if (ptr != null)
        {
            free(ptr2);
            e->m_pData = null;
        }
        e->m_nSize = 0;
        e->m_nAllocSize = 0;
    }

    public static unsafe int GetSize(ATL.CSimpleArray* e) => e->m_nSize;


    /// <summary>
    /// Does exactly what Destruct does, and the array can be filled again afterwards.
    /// </summary>
    public static unsafe void RemoveAll(ATL.CSimpleArray* e)
    {
        ushort* pData = (ushort*)(e->m_pData);
        ushort* ptr = pData;
        if (pData != null)
        {
            free(ptr);
            e->m_pData = null;
        }
        e->m_nSize = 0;
        e->m_nAllocSize = 0;
    }

    /// <summary>
    /// Elements are treated as 2-byte values, so index 3 points 6 bytes into the buffer.
    /// </summary>
    public static unsafe ushort* GetAt(ATL.CSimpleArray* e, int nIndex)
    {
        if (nIndex >= 0 && nIndex < e->m_nSize)
        {
            return ((ushort*)e->m_pData) + nIndex;
        }
        // An index below 0 or at or past m_nSize raises an exception with flags 1. Null is
        // returned only if the raise comes back.
        RaiseException(3221225612u, 1u, 0, null);
        return null;
    }

    /// <summary>
    /// Only negative results are errors. Zero and any positive value return without action.
    /// </summary>
    public static void CheckError(int hr)
    {
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }

    /// <summary>
    /// The new _bstr_t shares the source's data block instead of copying it, and the reference
    /// count at byte 8 goes up by one. A null source gives a null copy with no count to change.
    /// </summary>
    public static unsafe _bstr_t* Construct(_bstr_t* e, _bstr_t* s)
    {
        nint dataPointer = (nint)s->m_Data;
        e->m_Data = (_bstr_t.Data_t*)(dataPointer);
        if (dataPointer != 0)
        {
            InterlockedIncrement((int*)(dataPointer + 8));
        }

        return e;
    }
    /// <summary>
    /// Increments the count at byte 8 atomically when there is a data block, and does nothing when
    /// there is none.
    /// </summary>
    public static unsafe void AddRef(_bstr_t* e)
    {
        _bstr_t.Data_t* ptr = e->m_Data;
        if (ptr != null)
        {
            InterlockedIncrement((int*)(((nint)(ptr) + 8)));
        }
    }

    /// <summary>
    /// Unlike the _bstr_t overload, this does not check for null, so e must point to a valid data
    /// block.
    /// </summary>
    public static unsafe uint AddRef(_bstr_t.Data_t* e)
    {
        // The count that the increment itself returns is the one given back.
        int* refCount = (int*)((nuint)e + 8);
        return (uint)InterlockedIncrement(refCount);
    }

    /// <summary>
    /// VariantInit leaves the destination empty before the copy. A failure is raised through
    /// _com_issue_error, unlike CComVariant, which stores the error in the value.
    /// </summary>
    public static unsafe _variant_t* Construct(_variant_t* e, _variant_t* varSrc)
    {
        VariantInit((tagVARIANT*)e);
        int hr = VariantCopy((tagVARIANT*)e, (tagVARIANT*)varSrc);
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
        return e;
    }


    /// <summary>
    /// Layout used by the scheme methods: the index is written through a PwrScheme pointer moved 4
    /// bytes past e. The power policy is at byte 8, the processor policy at 152, and the global
    /// policy at 308.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool ReadScheme(PwrScheme* e, int Index)
    {
        PwrScheme* indexSlot = (PwrScheme*)((nuint)e + 4);
        indexSlot->index = Index;
        // A failed policy read fails the method, as the processor-policy read does.
        if (ReadPwrScheme((uint)Index, (_POWER_POLICY*)((nuint)e + 8)) == 0)
            return false;
        // The processor policy is read only after the scheme read succeeds. It uses the index read
        // back from the slot, which still holds Index.
        return ReadProcessorPwrScheme((uint)indexSlot->index, (_MACHINE_PROCESSOR_POWER_POLICY*)((nuint)e + 152)) != 0;
    }

    /// <summary>
    /// Fills only the global policy at byte 308. The stored index and the scheme buffers are not
    /// touched.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool ReadGlobalPolicy(PwrScheme* e)
    {
        return ReadGlobalPwrPolicy((_GLOBAL_POWER_POLICY*)((nuint)e + 308)) != 0;
    }
    /// <summary>
    /// The slot is passed by address, and the processor write then reads it back, so it uses
    /// whatever the slot holds after the first write.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool WriteScheme(PwrScheme* e, int Index, sbyte* szName, sbyte* szDesc)
    {
        PwrScheme* indexSlot = (PwrScheme*)((nuint)e + 4);
        indexSlot->index = Index;
        // Either write failing fails the method.
        if (WritePwrScheme(((uint*)indexSlot), szName, szDesc, (_POWER_POLICY*)((nuint)e + 8)) == 0)
            return false;
        return WriteProcessorPwrScheme((uint)indexSlot->index, (_MACHINE_PROCESSOR_POWER_POLICY*)((nuint)e + 152)) != 0;
    }
    /// <summary>
    /// Records Index in the slot, but the delete uses Index directly. The in-memory policy buffers
    /// are left as they were.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool DeleteScheme(PwrScheme* e, int Index)
    {
        PwrScheme* indexSlot = (PwrScheme*)((nuint)e + 4);
        indexSlot->index = Index;
        // The delete result is returned, so callers can tell whether the scheme was removed.
        return DeletePwrScheme((uint)Index) != 0;
    }

    /// <summary>
    /// Reads only the AC field, even though SetSpeedMode writes the AC and battery fields together.
    /// </summary>
    public static unsafe int GetSpeedMode(PwrScheme* e)
    {
        int returnSpeedMode = default;
        // Maps the stored throttle policy to a speed mode: 0→4, 1→2, 2→1, 3→3. Any other stored
        // value gives 0. This is the inverse of the table in SetSpeedMode.
        switch (e->dynamicThrottleAc)
        {
            case 0:
                returnSpeedMode = 4;
                break;
            case 1:
                returnSpeedMode = 2;
                break;
            case 2:
                returnSpeedMode = 1;
                break;
            case 3:
                returnSpeedMode = 3;
                break;
        }

        return returnSpeedMode;
    }

    /// <summary>
    /// SpeedMode is unsigned, so 0 minus 1 wraps to a large value and matches no case. Both 0 and
    /// values above 4 leave the fields unchanged, yet the result is still true. Example: 1 goes to
    /// case 0, which stores 2, and GetSpeedMode maps 2 back to 1.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool SetSpeedMode(PwrScheme* e, uint SpeedMode)
    {
        switch (SpeedMode - 1)
        {
            case 0:
                e->dynamicThrottleAc = 2;
                e->dynamicThrottleBattery = 2;
                break;
            case 1:
                e->dynamicThrottleAc = 1;
                e->dynamicThrottleBattery = 1;
                break;
            case 2:
                e->dynamicThrottleAc = 3;
                e->dynamicThrottleBattery = 3;
                break;
            case 3:
                e->dynamicThrottleAc = 0;
                e->dynamicThrottleBattery = 0;
                break;
        }
        return true;
    }

    /// <summary>
    /// Returns the battery byte widened to int, so the result is always 0 to 255.
    /// </summary>
    public static unsafe int GetMinThrottle(PwrScheme* e)
    {
        return e->minThrottleBattery;
    }


    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool SetMinThrottle(PwrScheme* e, int Throttle)
    {
        // Only the low byte is kept. For example, 300 is stored as 44. AC and battery get
        // the same value, but the getter reads back only the battery field.
        byte throttle = (byte)Throttle;
        e->minThrottleBattery = throttle;
        e->minThrottleAc = throttle;
        return true;
    }

    /// <summary>
    /// Reads the battery field and truncates to whole minutes: 150 seconds reads back as 2.
    /// </summary>
    public static unsafe uint GetMonitorTimeout(PwrScheme* e) => (uint)e->videoTimeoutBattery / 60;

    /// <summary>
    /// Timer is multiplied as a uint. Above 35791394 minutes the seconds exceed int.MaxValue, and
    /// the cast then stores a negative number.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool SetMonitorTimeout(PwrScheme* e, uint Timer)
    {
        uint seconds = Timer * 60;
        e->videoTimeoutBattery = (int)seconds;
        e->videoTimeoutAc = (int)seconds;
        return true;
    }

    /// <summary>
    /// Reads the AC field, while GetMonitorTimeout reads the battery one. Both fields are written
    /// with the same value.
    /// </summary>
    public static unsafe uint GetDiskTimeout(PwrScheme* e) => (uint)e->spindownTimeoutAc / 60;

    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool SetDiskTimeout(PwrScheme* e, uint Timer)
    {
        // Same conversion as in SetMonitorTimeout, applied to the fields that GetDiskTimeout reads
        // from.
        uint seconds = Timer * 60;
        e->spindownTimeoutAc = (int)seconds;
        e->spindownTimeoutBattery = (int)seconds;
        return true;
    }

    public static unsafe uint GetStandbyTimeout(PwrScheme* e)
    {
        // A sleep time is reported only when the idle action holds 2, the value SetStandbyTimeout
        // writes, and no relative hibernate time is set. A nonzero inactivity time paired with any
        // other action reports 0.
        uint timeout = (uint)e->inactivityTimeoutBattery;
        // Example: 900 seconds of inactivity, no relative time and action 2 give 15. When a
        // relative time is set, the else branch returns 15 whatever the action, and 0 seconds
        // gives 0.
        if (timeout != 0 && e->dozeS4TimeoutBattery == 0)
        {
            if (e->idleActionBattery == 2)
                return timeout / 60;
            else
                return 0;
        }
        else
        {
            return timeout / 60;
        }
    }

    /// <summary>
    /// Fields change only when IsPwrSuspendAllowed returns exactly 1. Otherwise nothing is written
    /// and the result is false. A Timer of 0 stores 0 seconds with action 2.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool SetStandbyTimeout(PwrScheme* e, uint Timer)
    {
        bool returnBool;
        uint seconds = Timer * 60;
        if (IsPwrSuspendAllowed() == 1)
        {
            e->inactivityTimeoutBattery = (int)seconds;
            e->idleActionBattery = 2;
            e->inactivityTimeoutAc = (int)seconds;
            e->idleActionAc = 2;
            returnBool = true;
        }
        else
        {
            returnBool = false;
        }
        return returnBool;
    }

    public static unsafe uint GetHibernateTimeout(PwrScheme* e)
    {
        // When no relative hibernate time is set, the inactivity time counts only if its action is
        // not 2. Otherwise the result is the sum of the relative time and the sleep part, all in
        // minutes.
        uint timeout = (uint)e->inactivityTimeoutBattery;
        // Example: 1800 seconds with action 3 and no relative time report 30. The same time with
        // action 2 reports 0, because that time belongs to standby.
        if (timeout != 0 && e->dozeS4TimeoutBattery == 0)
        {
            if (e->idleActionBattery != 2)
                return timeout / 60;
            else
                return 0u;
        }
        else
        {
            uint sleepMinutes;
            if (timeout != 0 && e->dozeS4TimeoutBattery == 0)
            {
                if (e->idleActionBattery == 2)
                    sleepMinutes = timeout / 60;
                else
                    sleepMinutes = 0u;
            }
            else
            {
                sleepMinutes = timeout / 60;
            }
            // Example: an inactivity time of 600 and a relative time of 1200 give 10 + 20 = 30
            // minutes.
            return (uint)e->dozeS4TimeoutBattery / 60 + sleepMinutes;
        }
    }

    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool SetHibernateTimeout(PwrScheme* e, uint Timer)
    {
        uint relative;
        bool result;

        // The hibernate time is stored relative to the existing inactivity timeout. When none is
        // set, or the timer does not come after it, the full timer becomes the inactivity timeout
        // with action 3, and the relative part is 0.
        uint timeout = (uint)e->inactivityTimeoutBattery;
        // Example: with 600 seconds already set (10 minutes), a Timer of 30 stores a relative time
        // of (30 − 10) × 60 = 1200. A Timer of 5 is not after 10, so it becomes 300 seconds of
        // inactivity with action 3.
        if (timeout == 0 || Timer <= timeout / 60)
        {
            // A Timer of 0 leaves the inactivity fields alone, but still sets the relative part to
            // 0.
            if (Timer != 0)
            {
                uint seconds = Timer * 60;
                e->inactivityTimeoutBattery = (int)seconds;
                e->idleActionBattery = 3;
                e->inactivityTimeoutAc = (int)seconds;
                e->idleActionAc = 3;
            }
            relative = 0;
        }
        else
        {
            relative = (Timer - timeout / 60) * 60;
        }

        // The inactivity fields may already have been changed above, so a false result here can
        // still leave them changed in memory.
        if (IsPwrHibernateAllowed() == 1)
        {
            e->dozeS4TimeoutBattery = (int)relative;
            e->dozeS4TimeoutAc = (int)relative;
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// The byte offset is (Mode + 16) × 24, which is 384 + 24 × Mode. Mode 0 writes byte 384 and
    /// Mode 1 writes byte 408. Each alarm entry is 24 bytes long, and Mode is not range-checked.
    /// </summary>
    public static unsafe void SetAlarmEnable(PwrScheme* e, [MarshalAsAttribute(UnmanagedType.U1)] bool Enable, int Mode)
    {
        *(bool*)((nint)e + (Mode + 16) * 24) = Enable;
        return;
    }

    /// <summary>
    /// The level goes 4 bytes past the enable flag of the same entry: byte 388 for Mode 0.
    /// </summary>
    public static unsafe void SetAlarmLevel(PwrScheme* e, uint Level, int Mode)
    {
        *(int*)((nint)e + Mode * 24 + 388) = (int)Level;
        return;
    }

    /// <summary>
    /// Maps actions 0, 1, 2 and 3 to stored values 0, 2, 3 and 6 at byte 392 + 24 × Mode. Any other
    /// Action writes nothing.
    /// </summary>
    public static unsafe void SetAlarmAction(PwrScheme* e, int Action, int Mode)
    {
        switch (Action)
        {
            case 0:
                *(int*)((nint)e + Mode * 24 + 392) = 0;
                break;
            case 1:
                *(int*)((nint)e + Mode * 24 + 392) = 2;
                break;
            case 2:
                *(int*)((nint)e + Mode * 24 + 392) = 3;
                break;
            case 3:
                *(int*)((nint)e + Mode * 24 + 392) = 6;
                break;
        }
        return;
    }

    /// <summary>
    /// Maps 0, 1 and 2 to 0, 2 and 3 for AC and battery alike. Any other Action leaves both fields
    /// as they were.
    /// </summary>
    public static unsafe void SetLidCloseAction(PwrScheme* e, int Action)
    {
        switch (Action)
        {
            case 0:
                e->lidCloseAcAction = 0;
                e->lidCloseBatteryAction = 0;
                break;
            case 1:
                e->lidCloseAcAction = 2;
                e->lidCloseBatteryAction = 2;
                break;
            case 2:
                e->lidCloseAcAction = 3;
                e->lidCloseBatteryAction = 3;
                break;
        }
        return;
    }

    public static unsafe void SetPowerButtonAction(PwrScheme* e, int Action)
    {
        // Cases 1 and 4 keep the action at 0 and put the choice into the event code instead: 8
        // for case 1 and 16 for case 4.
        switch (Action)
        {
            case 0:
                e->powerButtonAcAction = 0;
                e->powerButtonBatteryAction = 0;
                // And-ing with −25 clears only the bits worth 8 and 16. Or-ing with Int32.MinValue
                // sets the top bit, and every other bit is kept.
                e->powerButtonAcEventCode = e->powerButtonAcEventCode & -25 | Int32.MinValue;
                e->powerButtonBatteryEventCode = e->powerButtonBatteryEventCode & -25 | Int32.MinValue;
                break;
            case 1:
                e->powerButtonAcAction = 0;
                e->powerButtonBatteryAction = 0;
                e->powerButtonAcEventCode = 8;
                e->powerButtonBatteryEventCode = 8;
                break;
            case 2:
                e->powerButtonAcAction = 2;
                e->powerButtonBatteryAction = 2;
                e->powerButtonAcEventCode = 0;
                e->powerButtonBatteryEventCode = 0;
                break;
            case 3:
                e->powerButtonAcAction = 3;
                e->powerButtonBatteryAction = 3;
                e->powerButtonAcEventCode = 0;
                e->powerButtonBatteryEventCode = 0;
                break;
            case 4:
                e->powerButtonAcAction = 0;
                e->powerButtonBatteryAction = 0;
                e->powerButtonAcEventCode = 16;
                e->powerButtonBatteryEventCode = 16;
                break;
        }
        return;
    }

    public static unsafe void SetSleepButtonAction(PwrScheme* e, int Action)
    {
        // Same mapping as SetPowerButtonAction, applied to the sleep button.
        switch (Action)
        {
            case 0:
                e->sleepButtonAcAction = 0;
                e->sleepButtonBatteryAction = 0;
                e->sleepButtonAcEventCode = e->sleepButtonAcEventCode & -25 | Int32.MinValue;
                e->sleepButtonBatteryEventCode = e->sleepButtonBatteryEventCode & -25 | Int32.MinValue;
                break;
            case 1:
                e->sleepButtonAcAction = 0;
                e->sleepButtonBatteryAction = 0;
                e->sleepButtonAcEventCode = 8;
                e->sleepButtonBatteryEventCode = 8;
                break;
            case 2:
                e->sleepButtonAcAction = 2;
                e->sleepButtonBatteryAction = 2;
                e->sleepButtonAcEventCode = 0;
                e->sleepButtonBatteryEventCode = 0;
                break;
            case 3:
                e->sleepButtonAcAction = 3;
                e->sleepButtonBatteryAction = 3;
                e->sleepButtonAcEventCode = 0;
                e->sleepButtonBatteryEventCode = 0;
                break;
            case 4:
                e->sleepButtonAcAction = 0;
                e->sleepButtonBatteryAction = 0;
                e->sleepButtonAcEventCode = 16;
                e->sleepButtonBatteryEventCode = 16;
                break;
        }
    }

    /// <summary>
    /// Tests only the bit worth 4. Other flag bits do not affect the result.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool GetPasswordOnResume(PwrScheme* e) => (e->flags & 4) == 4;

    /// <summary>
    /// Sets or clears only the bit worth 4. And-ing with −5 keeps every other bit.
    /// </summary>
    public static unsafe void SetPasswordOnResume(PwrScheme* e, [MarshalAsAttribute(UnmanagedType.U1)] bool Enable)
    {
        if (Enable)
        {
            e->flags = e->flags | 4;
        }
        else
        {
            e->flags = e->flags & -5;
        }
        return;
    }

    /// <summary>
    /// Tests only the bit worth 1 of the same flags field.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool GetBatteryMeter(PwrScheme* e) => (e->flags & 1) == 1;
    /// <summary>
    /// Sets or clears only the bit worth 1. And-ing with −2 keeps every other bit.
    /// </summary>
    public static unsafe void SetBatteryMeter(PwrScheme* e, [MarshalAsAttribute(UnmanagedType.U1)] bool Enable)
    {
        if (Enable)
        {
            e->flags = e->flags | 1;
        }
        else
        {
            e->flags = e->flags & -2;
        }
        return;
    }

    /// <summary>
    /// Returns true only when the scheme write succeeds and, if Active is set, activating the
    /// scheme also succeeds.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static unsafe bool Save(PwrScheme* e, [MarshalAsAttribute(UnmanagedType.U1)] bool Active)
    {
        bool result = false;
        PwrScheme* indexSlot = (PwrScheme*)((nuint)e + 4);
        // The processor policy is written first and its result is ignored. It is written even when
        // the user may not write schemes, in which case the method still returns false.
        WriteProcessorPwrScheme((uint)indexSlot->index, (_MACHINE_PROCESSOR_POWER_POLICY*)((nuint)e + 152));
        if (CanUserWritePwrScheme() == 1)
        {
            PwrScheme* policy = (PwrScheme*)((nuint)e + 8);
            // The scheme is written under the names CurPolInUse_sName and CurPolInUse_sDesc, not
            // names supplied by the caller.
            if (WritePwrScheme(((uint*)indexSlot), CurPolInUse_sName, CurPolInUse_sDesc, (_POWER_POLICY*)((nuint)policy)) != 0)
            {
                if (Active)
                {
                    // A null global policy is passed, so only the scheme's own policy is applied
                    // when it becomes active.
                    if (SetActivePwrScheme((uint)indexSlot->index, null, (_POWER_POLICY*)((nuint)policy)) != 0)
                    {
                        result = true;
                    }
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                result = false;
            }
        }

        return result;
    }
    /// <summary>
    /// Compares all 16 bytes exactly. Returns 1 for equal and 0 otherwise, never another nonzero
    /// value.
    /// </summary>
    public static unsafe int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
    {
        if (memcmp(((void*)rguid1), ((void*)rguid2), 16u) != 0)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Has the same body and results as IsEqualGUID.
    /// </summary>
    public static unsafe int InlineIsEqualGUID(_GUID* guidOne, _GUID* guidOther)
    {
        if (memcmp((void*)guidOne, (void*)guidOther, 16u) != 0)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Returns its argument unchanged. No reference count is touched.
    /// </summary>
    public static unsafe IWbemObjectSink* op(IWbemObjectSink* e) => e;

    /// <summary>
    /// Returns its argument unchanged, with no AddRef.
    /// </summary>
    public static unsafe IUnknown* oq(IUnknown* e) => e;

    /// <summary>
    /// Atomically increments the count at byte 4 and returns the new value: a count of 1 returns 2.
    /// </summary>
    public static unsafe uint AddRef(EventSink* e)
    {
        return (uint)InterlockedIncrement((int*)((nuint)e + 4));
    }


    /// <summary>
    /// Ignores every argument and always returns 0, so status reports have no effect here.
    /// </summary>
    public static unsafe int SetStatus(EventSink* e, int lFlags, int hResult, ushort* strParam, IWbemClassObject* pObjParam)
    {
        return 0;
    }
}
