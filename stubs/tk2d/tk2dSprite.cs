// Stand-in for 2D Toolkit's tk2dSprite (sprite library; not the real library).
public class tk2dSprite : tk2dBaseSprite
{
}
