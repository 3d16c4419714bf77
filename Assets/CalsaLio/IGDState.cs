/*
 * Contract returning an object for a key name and default value.
 */
namespace CalsaLio
{
    public interface IGDState
    {
        object CreateInstance(string keyName, object def);
    }
}
