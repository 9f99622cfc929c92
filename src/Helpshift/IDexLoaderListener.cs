namespace Helpshift {
    /// <summary>
    /// Implement onDexLoaded to act once the dex file holding the native classes is loaded.
    /// </summary>
    public interface IDexLoaderListener
    {
        /// <summary>
        /// A method called to notify that the dex file is loaded.
        /// This dex file contains the native Helpshift android classes
        /// </summary>
        void onDexLoaded();
    }
}
