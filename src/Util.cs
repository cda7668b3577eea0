/*
 * Checks and corrects positions against the screen's world rectangle. Each call recomputes that
 * rectangle by passing the screen corners through the main camera, so moving the camera moves the
 * bounds.
 */
using UnityEngine;

/// <summary>
/// 屏幕边界与子弹反弹
/// </summary>
public static class Util {
    private static Vector3 min {
        get { return Camera.main.ScreenToWorldPoint(Vector3.zero); }
    }

    private static Vector3 max {
        get { return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)); }
    }

    public static bool isInScreen(Vector3 position) {
        return position.x >= min.x && position.x <= max.x && position.y >= min.y && position.y <= max.y;
    }

    /// <summary>
    /// 越过的边的法线角度（0 向上）
    /// </summary>
    public static float bulletBounceNormalAngle(Vector3 position) {
        // Left, right and top are tested in that order, so a corner takes the first side tested; a
        // point below the bottom or on screen gives 0.
        if (position.x < min.x) {
            return 270;
        } else if (position.x > max.x) {
            return 90;
        } else if (position.y > max.y) {
            return 180;
        }
        return 0;
    }

    /// <summary>
    /// 把点放回屏幕内
    /// </summary>
    public static Vector3 bulletBounce(Vector3 position) {
        return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), position.z);
    }
}
