/*
 * Abstract GCAds subclass with no members of its own; it only groups the services that derive from
 * it.
 */
namespace CalsaLio
{
    public abstract class AdmobAdBase : GCAds
    {
    }
}
