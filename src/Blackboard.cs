/*
 * Holds a program-wide table of named true/false flags, created on first use by whichever method
 * runs first.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Blackboard
{
    private static Dictionary<string, bool> Data;

    private static void Init()
    {
        if (Data == null)
        {
            Data = new Dictionary<string, bool>();
        }
    }

    public static bool GetKey(string key)
    {
        Init();
        // Unknown keys read as false, so a removed key and one stored as false look the same.
        if (Data.ContainsKey(key))
        {
            return Data[key];
        }
        else
        {
            return false;
        }
    }

    public static void PutKey(string key, bool value)
    {
        Init();
        Data[key] = value;
    }

    public static void RemoveKey(string key)
    {
        Init();
        Data.Remove(key);
    }
}
