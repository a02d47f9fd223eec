/*
 * Lets an object report an integer identifying its concrete type.
 */
namespace Luban
{
    public interface ITypeId
    {
        int GetTypeId();
    }
}
