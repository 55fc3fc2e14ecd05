/// <summary>
/// A 3D model that lanroLia_XML lists for loading at start: its file and its shader index.
/// </summary>
public class Model3DInfo
{
    public string path;
    public int shaderIndex;

    public Model3DInfo(string path, int shaderIndex)
    {
        this.path = path;
        this.shaderIndex = shaderIndex;
    }
}
