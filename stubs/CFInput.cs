// Stand-in for the Control Freak input wrapper CFInput (the asset can't be had here): the host sets
// keys, mouse buttons and axes; "down" is true only in the frame a key or button went
// down. Axes named "Mouse ..." are deltas of one frame and go back to 0 after it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CFInput
{
    static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
    static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    static readonly HashSet<int> mouseHeld = new HashSet<int>();
    static readonly HashSet<int> mouseDown = new HashSet<int>();
    static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    // Host: presses (true) or releases (false) a key.
    public static void SetKey(KeyCode key, bool pressed)
    {
        Press(keysHeld, keysDown, key, pressed);
    }

    // Host: presses or releases a mouse button (0 left, 1 right, 2 middle).
    public static void SetMouseButton(int button, bool pressed)
    {
        Press(mouseHeld, mouseDown, button, pressed);
    }

    static void Press<T>(HashSet<T> held, HashSet<T> down, T item, bool pressed)
    {
        if (!pressed)
        {
            held.Remove(item);
        }
        else if (held.Add(item))
        {
            down.Add(item);
        }
    }

    // Host: sets an axis ("Horizontal", "Vertical", "Mouse ScrollWheel", ...).
    public static void SetAxis(string axisName, float value)
    {
        axes[axisName] = value;
    }

    public static bool GetKey(KeyCode key)
    {
        return keysHeld.Contains(key);
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return keysDown.Contains(key);
    }

    public static bool GetMouseButton(int button)
    {
        return mouseHeld.Contains(button);
    }

    public static bool GetMouseButtonDown(int button)
    {
        return mouseDown.Contains(button);
    }

    public static float GetAxis(string axisName)
    {
        float value;
        return axes.TryGetValue(axisName, out value) ? value : 0f;
    }

    // Called by the loop at the end of each frame.
    internal static void EndFrame()
    {
        keysDown.Clear();
        mouseDown.Clear();
        List<string> deltas = new List<string>();
        foreach (string name in axes.Keys)
        {
            if (name.StartsWith("Mouse ", StringComparison.Ordinal))
            {
                deltas.Add(name);
            }
        }
        foreach (string name in deltas)
        {
            axes[name] = 0f;
        }
    }

    internal static void Reset()
    {
        keysHeld.Clear();
        keysDown.Clear();
        mouseHeld.Clear();
        mouseDown.Clear();
        axes.Clear();
    }
}
