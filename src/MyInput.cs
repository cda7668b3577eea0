/*
 * Passes mouse button presses straight through to Unity's Input class.
 */
using UnityEngine;

/// <summary>
/// 输入
/// </summary>
public static class MyInput {
    public static bool GetMouseButtonDown(int button) {
        return Input.GetMouseButtonDown(button);
    }
}
