namespace FenneTec.Runtime
{
    using FenneTec.Runtime.ConfigurationSettings;
    using Microsoft.Extensions.DependencyInjection;

    /// <summary>
    /// The configuration a caller creates over its host's service collection, with new root settings.
    /// </summary>
    public class HandlerRuntimeConfiguration : ConfigurationRoot
    {
        public HandlerRuntimeConfiguration(IServiceCollection serviceCollection) : base(new Settings(), serviceCollection)
        {
        }

        /// <summary>
        /// Applies the convention to this configuration's service collection at once.
        /// </summary>
        public void RegisterConvention(IConvention convention) => convention.Apply(this);
    }
}
