/*
 * Saves and loads the public properties of an ISaveGameData object by reflection. They are stored
 * as one PlayerPrefs string of name=value pairs joined by '|', under the key "GUID=" plus the
 * object's GUID. save gives the object a new GUID first if it has none, so an object must carry
 * the GUID from an earlier save for load to find its data.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Text;

/// <summary>
/// This class is a helper for storing basic public-write properties into
/// PlayerPrefs interface for iOS/Android
/// </summary>
public class GameStorage
{
    public static bool load(ref ISaveGameData aTarget)
    {
        string rawData = PlayerPrefs.GetString("GUID="+aTarget.getGUID());

        // No stored string means nothing was saved under this GUID, so the target is left
        // untouched and false is returned.
        if (rawData == null || rawData == string.Empty) {
            return false;
        }

        Type resultType = aTarget.GetType();
        string[] properties = rawData.Split("|".ToCharArray());

        foreach (string keyValue in properties) {
            string[] nameVal = keyValue.Split("=".ToCharArray());

            // A pair without '=' has no value and is ignored.
            if (nameVal.Length < 2) {
                continue;
            }

            // Unknown names are skipped, so older saves with removed properties still load, and so
            // are properties without a setter, which save writes too.
            PropertyInfo pi = resultType.GetProperty(nameVal[0]);
            if (pi == null || !pi.CanWrite) {
                continue;
            }

            pi.SetValue(aTarget, toDataType(nameVal[1], pi), null);
        }

        return true;
    }

    public static bool save(ref ISaveGameData aSource)
    {
        Type objType = aSource.GetType();

        if (aSource.getGUID() == string.Empty) {
            aSource.setGUID(Guid.NewGuid().ToString());
        }

        string key = "GUID=" + aSource.getGUID();

        PropertyInfo[] memberProperties = objType.GetProperties();
        StringBuilder buffer = new StringBuilder();

        foreach (PropertyInfo info in memberProperties) {
            if (buffer.Length > 0) {
                buffer.Append("|");
            }

            buffer.Append(info.Name);
            buffer.Append("=");
            // A null value appends nothing and leaves "Name=", which load reads back as an empty
            // string.
            buffer.Append(info.GetValue(aSource, null));
        }

        PlayerPrefs.SetString(key, buffer.ToString());
        PlayerPrefs.Save();

        return true;
    }

    private static object toDataType(string aProperty, PropertyInfo aPropMeta)
    {
        Type propType = aPropMeta.PropertyType;

        if (propType == typeof(int)) {
            return int.Parse(aProperty);
        }

        if (propType == typeof(float)) {
            return float.Parse(aProperty);
        }

        if (propType == typeof(double)) {
            return double.Parse(aProperty);
        }

        if (propType == typeof(bool)) {
            return bool.Parse(aProperty);
        }

        // Any type other than these four gets the raw text unchanged, which suits string
        // properties.
        return aProperty;
    }
}
