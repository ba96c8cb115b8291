// Stand-in for FMOD's Unity EventRefAttribute (marks a string field as an event path; not the real library).
namespace FMODUnity
{
    public class EventRefAttribute : System.Attribute
    {
    }
}
