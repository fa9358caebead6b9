/*
 * Unity's position, scale and angle properties hand back Vector3 values, not references. Each
 * helper therefore reads the current vector, builds a new one with the named parts replaced or
 * offset, and writes it back. Setting one component of the returned value would not reach the
 * transform. Local and world helpers touch different properties, so a parent's transform affects
 * only the world ones.
 */
using UnityEngine;

/// <summary>
/// Shorthands for setting or moving one part of a transform's position, scale or rotation; the
/// parts not named keep their values.
/// </summary>
public static class TransformExtensions
{
    public static void SetLocalPosition(this Transform self, Vector3 position)
    {
        self.localPosition = position;
    }

    public static void SetLocalPosition(this Transform self, float x, float y)
    {
        // Unlike the three-argument form, this keeps the current z.
        self.localPosition = new Vector3(x, y, self.localPosition.z);
    }

    public static void SetLocalPosition(this Transform self, float x, float y, float z)
    {
        self.localPosition = new Vector3(x, y, z);
    }

    public static void SetLocalPositionX(this Transform self, float x)
    {
        // For example, (1, 2, 3) with x 5 becomes (5, 2, 3).
        self.localPosition = new Vector3(x, self.localPosition.y, self.localPosition.z);
    }

    public static void SetLocalPositionY(this Transform self, float y)
    {
        self.localPosition = new Vector3(self.localPosition.x, y, self.localPosition.z);
    }

    public static void SetLocalPositionZ(this Transform self, float z)
    {
        self.localPosition = new Vector3(self.localPosition.x, self.localPosition.y, z);
    }

    public static void AddLocalPosition(this Transform self, Vector3 offset)
    {
        self.localPosition += offset;
    }

    public static void AddLocalPositionX(this Transform self, float x)
    {
        // Reads x before writing through SetLocalPositionX, so an x of 2 plus 3 becomes 5 while y
        // and z stay.
        self.SetLocalPositionX(self.localPosition.x + x);
    }

    public static void SetPosition(this Transform self, Vector3 position)
    {
        self.position = position;
    }

    public static void SetPositionY(this Transform self, float y)
    {
        // Works in world space, so the local y changes with the parent's transform.
        self.position = new Vector3(self.position.x, y, self.position.z);
    }

    public static void AddPosition(this Transform self, float x, float y, float z)
    {
        // The offset is in world axes, not the object's local ones.
        self.position += new Vector3(x, y, z);
    }

    /// <summary>
    /// One value scales all three axes alike.
    /// </summary>
    public static void SetLocalScale(this Transform self, float scale)
    {
        self.localScale = new Vector3(scale, scale, scale);
    }

    public static void SetLocalScale(this Transform self, Vector3 scale)
    {
        self.localScale = scale;
    }

    public static void SetLocalScaleX(this Transform self, float x)
    {
        self.localScale = new Vector3(x, self.localScale.y, self.localScale.z);
    }

    public static void SetLocalEulerAnglesX(this Transform self, float x)
    {
        // Works on local angles, unlike AddEulerAnglesY, which works on world angles.
        self.localEulerAngles = new Vector3(x, self.localEulerAngles.y, self.localEulerAngles.z);
    }

    public static void AddEulerAnglesY(this Transform self, float y)
    {
        // The y is added to the angle Unity reports, so the result depends on how Unity expresses
        // the current rotation.
        self.eulerAngles = new Vector3(self.eulerAngles.x, self.eulerAngles.y + y, self.eulerAngles.z);
    }
}
