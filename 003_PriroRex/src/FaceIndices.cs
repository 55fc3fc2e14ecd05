/// <summary>
/// Indices of one face corner: vertex, uv and normal
/// </summary>
public struct FaceIndices
{
    /// <summary>
    /// All three indices default to 0 when unset. No value marks a missing uv or normal.
    /// </summary>
    public int vi;
    public int vu;
    public int vn;
}
