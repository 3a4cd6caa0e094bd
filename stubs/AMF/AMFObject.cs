// Replaces the AMF library's AMFObject (an AMF object decoded into a Hashtable).
namespace AMF
{
    public class AMFObject : System.Collections.Hashtable
    {
    }
}
