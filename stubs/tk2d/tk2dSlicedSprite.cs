// Stand-in for 2D Toolkit's tk2dSlicedSprite (sprite library; not the real library).
public class tk2dSlicedSprite : tk2dBaseSprite
{
}
