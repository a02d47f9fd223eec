// Stand-in for the Luban runtime's SerializationException: config data that can't be read.
namespace Luban
{
    public class SerializationException : System.Exception
    {
        public SerializationException(string message) : base(message)
        {
        }
    }
}
