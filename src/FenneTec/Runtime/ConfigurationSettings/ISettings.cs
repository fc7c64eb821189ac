/*
 * Declares a per-type lookup that returns an existing instance or creates one.
 */
namespace FenneTec.Runtime.ConfigurationSettings
{
    public interface ISettings
    {
        T GetOrCreate<T>() where T : class, new();
    }
}
