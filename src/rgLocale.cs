/*
 * Initializes the Android plugin; DeviceLocationLanguage returns "Default" whether or not the
 * plugin reports a language.
 */
using UnityEngine;

public class rgLocale
{
    public static void Init()
    {
        AndroidCommonPlugin.InitAndroid();
    }

    public static string DeviceLocationLanguage()
    {
        if (AndroidCommonPlugin.GetDeviceLanguage() == string.Empty)
        {
            return "Default";
        }
        return "Default";
    }
}
