using System.Runtime.InteropServices;

#nullable disable

internal partial class Module
{
    // The device-protection state that quavoVelFunc's methods set and read.
    public static int _isHddWriteProtected;
    public static int _isCdRomWriteProtected;
    public static int _iIndexNumber;
    public static int _iTrayIconReceiverWasFound;
    public static int _isHddWriteProtectedByUser;
    public static int _isShaking;
    public static int _isBeeping;
    public static int _isBootStatusSet;

    // The name and description of the scheme in use. Save writes the scheme under them.
    public static unsafe sbyte* CurPolInUse_sName;
    public static unsafe sbyte* CurPolInUse_sDesc;

    public static unsafe void AtlThrow(int hr)
    {
        // hr is raised as the ATL error, built by Construct.
        ATL.CAtlException atlException;
        throw new COMException(null, Construct(&atlException, hr)->m_hr);
    }
}
