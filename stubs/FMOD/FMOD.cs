// Stand-in for FMOD's core types RESULT, VECTOR and ATTRIBUTES_3D (audio engine; not the real library).
namespace FMOD
{
    public enum RESULT { OK }

    public struct VECTOR
    {
        public float x, y, z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
    }
}
