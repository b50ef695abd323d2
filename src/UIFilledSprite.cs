using UnityEngine;

/// <summary>
/// Sprite that always uses the filled sprite type.
/// </summary>

[ExecuteInEditMode]
public class UIFilledSprite : UISprite
{
    /// <summary>
    /// Fixed to Filled. There is no setter, so the type cannot be changed.
    /// </summary>
    public override Type type
    {
        get
        {
            return Type.Filled;
        }
    }
}
