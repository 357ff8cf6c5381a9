/// <summary>
/// The terrain kinds a ball can rest on: grass, sand, ice, high grass and slope.
/// </summary>
public enum TerrainType
{
    Grass,
    Sand,
    Ice,
    HighGrass,
    Slope
}
