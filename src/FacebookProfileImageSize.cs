/// <summary>
/// Profile image size choices, named in lowercase: large, normal, small, square.
/// </summary>
public enum FacebookProfileImageSize
{
    large = 0,
    normal = 1,
    small = 2,
    square = 3
}
