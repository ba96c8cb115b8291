// Stand-in for 2D Toolkit's tk2dTiledSprite (sprite library; not the real library).
public class tk2dTiledSprite : tk2dBaseSprite
{
    // Rebuilds the mesh in tk2d; there is no mesh here.
    public void Build() { }
}
