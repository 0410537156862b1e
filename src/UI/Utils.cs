/*
 * Helpers for destroying a game object's children, activating an object that may be missing,
 * formatting ints and parsing colours.
 */
using System;
using UnityEngine;

public static class GameObjectUtils
{
    public static void DestroyChildren(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            // Object.Destroy is deferred to the end of the frame, so the children are still
            // counted while the loop runs.
            UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
        }
    }

    public static void DestroyChildren(this GameObject gameObject)
    {
        DestroyChildren(gameObject.transform);
    }

    public static void SetActiveIfExists(GameObject gameObject, bool active)
    {
        if (gameObject)
        {
            gameObject.SetActive(active);
        }
    }
}

public static class StringUtils
{
    public static string AddCommasToInt(int value)
    {
        // The invariant culture uses commas, so 1234567 gives "1,234,567".
        return value.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
    }
}

public static class UnityStringUtils
{
    public static Color GetColorFromHexString(string hex)
    {
        Color colour;
        // The leading # is optional, and text that does not parse gives white.
        return ColorUtility.TryParseHtmlString("#" + hex.TrimStart('#'), out colour) ? colour : Color.white;
    }
}

// Marks a string field as the id of an itemType item in the config root; nothing reads it at run time.
public class UnityReferenceAttribute : Attribute
{
    public UnityReferenceAttribute(Type config, Type itemType, string filter)
    {
    }
}
