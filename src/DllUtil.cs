using System.Runtime.InteropServices;

public static class  DllUtil
{
    #if UNITY_WINDOWS
    public const string kPlatformDllString = "VelrelorEngineTools.dll";
    #elif UNITY_XBOX360
    public const string kPlatformDllString = "VelrelorEngineTools360.dll";
    #else
    public const string kPlatformDllString = "VelrelorEngineToolsPS3.dll";
    #endif

    public const UnmanagedType StringMarshaling = UnmanagedType.LPStr;
}
