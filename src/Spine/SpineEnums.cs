/*
 * Spine runtime enums for slot blending, animation mixing, path constraint position, rotation and
 * spacing modes, texture wrapping, and how bones inherit transforms.
 */
namespace Spine
{
    public enum BlendMode
    {
        Normal = 0,
        Additive = 1,
        Multiply = 2,
        Screen = 3,
    }

    public enum MixDirection
    {
        In = 0,
        Out = 1,
    }

    public enum MixPose
    {
        Setup = 0,
        Current = 1,
        CurrentLayered = 2,
    }

    public enum PositionMode
    {
        Fixed = 0,
        Percent = 1,
    }

    public enum RotateMode
    {
        Tangent = 0,
        Chain = 1,
        ChainScale = 2,
    }

    public enum SpacingMode
    {
        Length = 0,
        Fixed = 1,
        Percent = 2,
    }

    public enum TextureWrap
    {
        MirroredRepeat = 0,
        ClampToEdge = 1,
        Repeat = 2,
    }

    /// <summary>
    /// Marked Flags: OnlyTranslation (7) equals NoRotationOrReflection | NoScaleOrReflection (1 |
    /// 6), so combined values still match named members.
    /// </summary>
    [System.Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6,
    }
}
