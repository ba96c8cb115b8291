// Stand-in for UnityEngine's Canvas (engine; not the real library). Its UI children draw nothing.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }
}
