/*
 * Plain data holders for device build details and an installed app package's install times, name
 * and version.
 */
using UnityEngine;

public class DeviceInfo
{
    public string CODENAME;
    public string INCREMENTAL;
    public string RELEASE;
    public int SDK;
}
public class PackageInfo
{
    public long firstInstallTime;

    public long lastUpdateTime;

    public string packageName;

    public int versionCode;

    public string versionName;
}
