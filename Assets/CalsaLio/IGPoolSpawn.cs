/*
 * Declares two parameterless callbacks, OnSpawn and OnDespawn, for implementers.
 */
namespace CalsaLio
{
    public interface IGPoolSpawn
    {
        void OnSpawn();
        void OnDespawn();
    }

}
