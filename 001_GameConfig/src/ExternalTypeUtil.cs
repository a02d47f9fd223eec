/*
 * Converts config vec2, vec3 and vec4 values into Unity vectors by copying each component in
 * order, with no scaling.
 */
using TMPro;
using UnityEngine;

public static class ExternalTypeUtil
{
  public static Vector2 NewVector2(global::GameConfig.vec2 v)
  {
    return new Vector2(v.X, v.Y);
  }
  public static Vector3 NewVector3(global::GameConfig.vec3 v)
  {
    return new Vector3(v.X, v.Y, v.Z);
  }
  public static Vector4 NewVector4(global::GameConfig.vec4 v)
  {
    return new Vector4(v.X, v.Y, v.Z, v.W);
  }
}
