/*
 * Extension helpers that return a copy of a vector or color with one or more components replaced,
 * built through shared static scratch fields.
 */
using UnityEngine;

public static class Extentions {
    #region Vector3
    /// <summary>
    /// Every call overwrites these scratch values. Vector3, Vector2 and Color are structs, so the
    /// returned value is an independent copy and the caller's original is untouched.
    /// </summary>
    public static Vector3 tmp_vect3;
    public static Vector2 tmp_vect2;
    public static Color tmp_color;

    public static Vector3 SetX(this Vector3 trans, float x) {
        tmp_vect3 = trans;
        tmp_vect3.x = x;
        return tmp_vect3;
    }

    public static Vector3 SetY(this Vector3 trans, float y) {
        tmp_vect3 = trans;
        tmp_vect3.y = y;
        return tmp_vect3;
    }

    public static Vector3 SetZ(this Vector3 trans, float z) {
        tmp_vect3 = trans;
        tmp_vect3.z = z;
        return tmp_vect3;
    }


    public static Vector2 SetX(this Vector2 trans, float x) {
        tmp_vect2 = trans;
        tmp_vect2.x = x;
        return tmp_vect2;
    }

    public static Vector2 SetY(this Vector2 trans, float y) {
        tmp_vect2 = trans;
        tmp_vect2.y = y;
        return tmp_vect2;
    }
    #endregion
    #region Color
    /// <summary>
    /// Reads only rgb[0] to rgb[2] and keeps the alpha; fewer than three arguments throws
    /// IndexOutOfRangeException. Example: (1,1,1,0.5).SetRGB(0.2f,0.3f,0.4f) gives
    /// (0.2,0.3,0.4,0.5).
    /// </summary>
    public static Color SetRGB(this Color color, params float[] rgb) {
        tmp_color = color;
        tmp_color.r = rgb[0];
        tmp_color.g = rgb[1];
        tmp_color.b = rgb[2];
        return tmp_color;
    }

    public static Color SetAlpha(this Color color, float a) {
        tmp_color = color;
        tmp_color.a = a;
        return tmp_color;
    }
    #endregion
}
