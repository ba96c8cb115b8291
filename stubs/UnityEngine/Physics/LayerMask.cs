// Stand-in for UnityEngine's LayerMask (engine; not the real library).
namespace UnityEngine
{
    public struct LayerMask
    {
        static string[] names = BuiltinNames();
        int mask;


        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);
        }

        /// <summary>Host side: names a layer, as the project's tag and layer settings would.</summary>
        public static void SetLayerName(int layer, string layerName) { names[layer] = layerName; }

        internal static void ResetNames() { names = BuiltinNames(); }

        static string[] BuiltinNames()
        {
            var n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            return n;
        }
    }
}
