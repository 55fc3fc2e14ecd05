/*
 * Each method forwards to the UnityEngine.Debug method with the same signature, so existing calls
 * compile unchanged against this class. The lanroLia_XML.debugOutput flag is read afresh on every
 * call, so switching it at runtime takes effect from the next call on. Exception logging is the
 * one path that ignores the flag. The two Assert overloads accept their arguments and return
 * without forwarding anything.
 */
using System;
using UnityEngine;

/// <summary>
/// This class shadows UnityEngine.Debug for every script in the global namespace. Plain Debug calls
/// land here and are dropped unless lanroLia_XML.debugOutput is set.
/// </summary>
public static class Debug
{
    //******* Debug.Log Replacements *********

    public static void Log(object message)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.Log(message);
    }

    public static void Log(object message, UnityEngine.Object context)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.Log(message, context);
    }

    public static void LogFormat(string message, params object[] args)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.LogFormat(message, args);
    }

    public static void LogFormat(UnityEngine.Object context, string message, params object[] args)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.LogFormat(context, message, args);
    }

    /// <summary>
    /// Not gated by debugOutput: exceptions reach the Unity console even when all other output is
    /// switched off, and the same holds for the overload with a context object.
    /// </summary>
    public static void LogException(Exception exception)
    {
        UnityEngine.Debug.LogException(exception);
    }

    public static void LogException(Exception exception, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogException(exception, context);
    }

    public static void LogError(object message)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.LogError(message);
    }

    public static void LogErrorFormat(string format, params object[] args)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.LogErrorFormat(format, args);
    }

    public static void LogWarningFormat(string format, params object[] args)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.LogWarningFormat(format, args);
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.LogError(message, context);
    }

    public static void LogWarning(object message)
    {
        // The message is turned into a string here before forwarding, so when output is on a null
        // message throws instead of being logged.
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.LogWarning(message.ToString());
    }

    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.LogWarning(message.ToString(), context);
    }

    //******* Debug.DrawRay Replacements *********
    public static void DrawRay(Vector3 position, Vector3 targetPosition, Color color, float length)
    {
        // Unity reads the second argument as a direction vector whose length is the ray's length,
        // not as an end point; the float is how many seconds the ray stays drawn.
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.DrawRay(position, targetPosition, color, length);
    }

    public static void DrawRay(Vector3 position, Vector3 targetPosition)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.DrawRay(position, targetPosition);
    }

    //******* Debug.DrawLine Replacements *********
    public static void DrawLine(Vector3 position, Vector3 targetPosition)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.DrawLine(position, targetPosition);
    }

    public static void DrawLine(Vector3 position, Vector3 targetPosition, Color color)
    {
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.DrawLine(position, targetPosition, color);
    }

    //******* Debug.Break Replacements *********
    public static void Break()
    {
        // Pauses play only while debug output is enabled, so a Break call is ignored in builds
        // with output switched off.
        if (lanroLia_XML.debugOutput)
            UnityEngine.Debug.Break();
    }

    //******* Debug.Assert Replacements *********
    public static void Assert(bool condition)
    {
        if (lanroLia_XML.debugOutput)
        {
        }
            
    }

    public static void Assert(bool condition, string message)
    {
        if (lanroLia_XML.debugOutput)
        {
        }
            
    }

}
