using System.Collections.Generic;

/// <summary>
/// Builds provider infos by name through the builders added to it, and registers them with the
/// <see cref="RESTService"/>.
/// </summary>
public class RESTProviderInfoFactory
{
    /// <summary>
    /// Makes the provider info of one provider name.
    /// </summary>
    public interface Builder
    {
        RESTProviderInfo Build(RESTProviderInfoFactory factory);
        string GetName();
    }

    private readonly Dictionary<string, Builder> _builders = new Dictionary<string, Builder>();

    /// <summary>
    /// The device's push token as text, put into the instructions built after it is set.
    /// </summary>
    public string DeviceToken { get; set; }

    /// <summary>
    /// Adds the builder under its name, replacing one with the same name.
    /// </summary>
    public void AddBuilder(Builder builder)
    {
        _builders[builder.GetName()] = builder;
    }

    /// <summary>
    /// Builds the named provider info and registers it with the RESTService; null when no builder
    /// has that name.
    /// </summary>
    public RESTProviderInfo Build(string providerName)
    {
        Builder builder;
        if (!_builders.TryGetValue(providerName, out builder))
        {
            return null;
        }

        RESTProviderInfo provider = builder.Build(this);
        if (provider != null)
        {
            UnityService<RESTService>.Instance.Providers[providerName] = provider;
        }
        return provider;
    }
}
