namespace CalsaLio
{
    /// <summary>
    /// A framework component: told when a manager registers it and when it removes it.
    /// </summary>
    public interface IGComponent
    {
        void OnRegistered();
        void OnRemove();
    }
}
