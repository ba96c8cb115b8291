// Stand-in for FMOD's Unity RuntimeUtils (audio engine; not the real library).
using FMOD;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(Vector3 pos)
        {
            return Attributes(pos, Vector3.forward, Vector3.up);
        }

        public static ATTRIBUTES_3D To3DAttributes(GameObject go)
        {
            return Attributes(go.transform.position, go.transform.forward, go.transform.up);
        }

        static ATTRIBUTES_3D Attributes(Vector3 position, Vector3 forward, Vector3 up)
        {
            ATTRIBUTES_3D a = new ATTRIBUTES_3D();
            a.position = Vec(position);
            a.forward = Vec(forward);
            a.up = Vec(up);
            return a;
        }

        static VECTOR Vec(Vector3 v)
        {
            VECTOR r;
            r.x = v.x;
            r.y = v.y;
            r.z = v.z;
            return r;
        }
    }
}
