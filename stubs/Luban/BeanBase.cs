// Stand-in for the Luban runtime's BeanBase: the base of every config row.
namespace Luban
{
    public abstract class BeanBase
    {
        public abstract int GetTypeId();
    }
}
