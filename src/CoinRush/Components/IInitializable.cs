namespace CoinRush.Components
{
    /// <summary>
    /// Set up by EntityInitializeExtensions.InitializeAll once its object is spawned.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }
}
