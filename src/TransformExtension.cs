/*
 * Extension methods on Transform that set or offset chosen components of world position, local
 * position, rotation or local scale. Each method copies the Vector3, edits its fields and assigns
 * it back. That is needed because Vector3 is a struct, so changing a field of transform.position
 * directly does not compile. The "add" methods offset components, the others replace them, and
 * components that are not named keep their values.
 */
using UnityEngine;

public static class TransformExtension
{
		// position
	public static void positionX(this Transform transform, float x)
    {
        Vector3 temp = transform.position;
        temp.x = x;
        transform.position = temp;
    }
    /// <summary>
    /// Adds to x instead of replacing it.
    /// </summary>
    public static void addPositionX(this Transform transform, float x)
    {
        Vector3 temp = transform.position;
        temp.x += x;
        transform.position = temp;
    }
    /// <summary>
    /// Local counterpart of positionX: x is relative to the parent.
    /// </summary>
    public static void localPositionX(this Transform transform, float x)
    {
        Vector3 temp = transform.localPosition;
        temp.x = x;
        transform.localPosition = temp;
    }
    public static void addLocalPositionX(this Transform transform, float x)
    {
        Vector3 temp = transform.localPosition;
        temp.x += x;
        transform.localPosition = temp;
    }

    public static void positionY(this Transform transform, float y)
    {
        Vector3 temp = transform.position;
        temp.y = y;
        transform.position = temp;
    }
    public static void addPositionY(this Transform transform, float y)
    {
        Vector3 temp = transform.position;
        temp.y += y;
        transform.position = temp;
    }
    public static void localPositionY(this Transform transform, float y)
    {
        Vector3 temp = transform.localPosition;
        temp.y = y;
        transform.localPosition = temp;
    }
    public static void addLocalPositionY(this Transform transform, float y)
    {
        Vector3 temp = transform.localPosition;
        temp.y += y;
        transform.localPosition = temp;
    }
    /// <summary>
    /// Because the copy is a Vector2, assigning it back sets local z to 0. Each call moves y by 10
    /// * deltaTime of the remaining distance, about a sixth at 60 fps. Mathf.Lerp clamps t, so y
    /// snaps to the target once 10 * deltaTime reaches 1.
    /// </summary>
    public static void localLerpMoveY(this Transform transform, float y)
    {
        Vector2 temp = transform.localPosition;
        temp.y = Mathf.Lerp(temp.y, y, 10.0f * Time.deltaTime);
        transform.localPosition = temp;
    }

    public static void positionXY(this Transform transform, float x, float y)
    {
        Vector3 temp = transform.position;
        temp.x = x;
        temp.y = y;
        transform.position = temp;
    }
    /// <summary>
    /// Takes only vc.x and vc.y; the current z is kept.
    /// </summary>
    public static void positionXY(this Transform transform, Vector3 vc)
    {
        Vector3 temp = transform.position;
        temp.x = vc.x;
        temp.y = vc.y;
        transform.position = temp;
    }
    public static void addPositionXY(this Transform transform, float x, float y)
    {
        Vector3 temp = transform.position;
        temp.x += x;
        temp.y += y;
        transform.position = temp;
    }
    /// <summary>
    /// vc.z is ignored.
    /// </summary>
    public static void addPositionXY(this Transform transform, Vector3 vc)
    {
        Vector3 temp = transform.position;
        temp.x += vc.x;
        temp.y += vc.y;
        transform.position = temp;
    }
    public static void localPositionXY(this Transform transform, float x, float y)
    {
        Vector3 temp = transform.localPosition;
        temp.x = x;
        temp.y = y;
        transform.localPosition = temp;
    }
    public static void localPositionXY(this Transform transform, Vector3 vc)
    {
        Vector3 temp = transform.localPosition;
        temp.x = vc.x;
        temp.y = vc.y;
        transform.localPosition = temp;
    }
    public static void addLocalPositionXY(this Transform transform, float x, float y)
    {
        Vector3 temp = transform.localPosition;
        temp.x += x;
        temp.y += y;
        transform.localPosition = temp;
    }
    public static void addLocalPositionXY(this Transform transform, Vector3 vc)
    {
        Vector3 temp = transform.localPosition;
        temp.x += vc.x;
        temp.y += vc.y;
        transform.localPosition = temp;
    }

    /// <summary>
    /// Sets all three components, so the starting copy has no effect.
    /// </summary>
    public static void positionXYZ(this Transform transform, float x, float y, float z)
    {
        Vector3 temp = transform.position;
        temp.x = x;
        temp.y = y;
        temp.z = z;
        transform.position = temp;
    }
    /// <summary>
    /// Copies all of vc, which is the same as assigning position = vc.
    /// </summary>
    public static void positionX_YZ(this Transform transform, Vector3 vc)
    {
        Vector3 temp = transform.position;
        temp.x = vc.x;
        temp.y = vc.y;
        temp.z = vc.z;
        transform.position = temp;
    }
    public static void localPositionXYZ(this Transform transform, float x, float y, float z)
    {
        Vector3 temp = transform.localPosition;
        temp.x = x;
        temp.y = y;
        temp.z = z;
        transform.localPosition = temp;
    }

		//Rotate
	public static void turnRotateX(this Transform transform, bool turn)
	{
		// true sets the X Euler angle to 180 and keeps the others. false resets the whole rotation
		// to identity, clearing Y and Z as well.
		if (turn) {
			Vector3 temp = transform.eulerAngles;
			temp.x = 180;
			transform.eulerAngles = temp;
		} else {
			transform.rotation = Quaternion.identity;
		}
	}
	/// <summary>
	/// Same as turnRotateX but on Y; the false branch still resets every axis.
	/// </summary>
	public static void turnRotateY(this Transform transform, bool turn)
	{
		if (turn) {
			Vector3 temp = transform.eulerAngles;
			temp.y = 180;
			transform.eulerAngles = temp;
		} else {
			transform.rotation = Quaternion.identity;
		}
	}

		// scale
	public static void setDirectionX(this Transform transform, bool reverse)
	{
		Vector3 temp = transform.localScale;
		// Taking the absolute value first makes the result depend only on reverse. An x of -2
		// becomes 2 when reverse is false and -2 when it is true.
		temp.x = Mathf.Abs (temp.x);
		if (reverse) {
			temp.x = -temp.x;
		}
		transform.localScale = temp;
	}
	/// <summary>
	/// Same as setDirectionX, applied to y.
	/// </summary>
	public static void setDirectionY(this Transform transform, bool reverse)
	{
		Vector3 temp = transform.localScale;
		temp.y = Mathf.Abs (temp.y);
		if (reverse) {
			temp.y = -temp.y;
		}
		transform.localScale = temp;
	}
	public static void setScaleKeepDirectionX(this Transform transform, float scale)
	{
		Vector3 temp = transform.localScale;
		// A positive x keeps the sign of scale, while zero or a negative x gets -scale. With x =
		// -1 and scale 2, x becomes -2.
		if (temp.x > 0) {
			temp.x = scale;
		} else {
			temp.x = -scale;
		}
        // y always gets the magnitude of scale, so it ends non-negative; z is untouched.
        temp.y = Mathf.Abs (scale);
		transform.localScale = temp;
	}

	public static void setScaleX(this Transform transform, float scale)
	{
		Vector3 temp = transform.localScale;
		temp.x = scale;
		transform.localScale = temp;
	}
    public static void setScaleY(this Transform transform, float scale)
    {
        Vector3 temp = transform.localScale;
        temp.y = scale;
        transform.localScale = temp;
    }
    public static void setScaleZ(this Transform transform, float scale)
    {
        Vector3 temp = transform.localScale;
        temp.z = scale;
        transform.localScale = temp;
    }
    /// <summary>
    /// z is left unchanged.
    /// </summary>
    public static void setScaleXY(this Transform transform, float scale)
    {
        Vector3 temp = transform.localScale;
        temp.x = scale;
        temp.y = scale;
        transform.localScale = temp;
    }
    /// <summary>
    /// Number and SavingNumber call this with 1 on their clones after reparenting. Assigning
    /// transform.parent keeps the world scale, so the local scale can change.
    /// </summary>
    public static void setScaleXYZ(this Transform transform, float scale)
    {
        Vector3 temp = transform.localScale;
        temp.x = scale;
        temp.y = scale;
        temp.z = scale;
        transform.localScale = temp;
    }
}
