// Stand-in for FMOD's Unity RuntimeUtils (audio engine; not the real library).
using FMOD;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(Vector3 pos)
        {
            ATTRIBUTES_3D a;
            a.position = new VECTOR { x = pos.x, y = pos.y, z = pos.z };
            return a;
        }

        public static ATTRIBUTES_3D To3DAttributes(GameObject go) => To3DAttributes(go.transform.position);
    }
}
