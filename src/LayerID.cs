/// <summary>
/// Sorting layer ids, as ParticleData.layerID and the renderers' sortingLayerID take them.
/// </summary>
public class LayerID
{
    public static int DEFAULT = 0;
}
