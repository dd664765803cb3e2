namespace Helpshift
{
    /// <summary>
    /// One parameterless callback; implementers must keep the exact lowercase method name.
    /// </summary>
    public interface IDexLoaderListener
    {
        //
        // Summary:
        //     Called when the dex all data load is complete.
        void onDexLoaded();
    }
}
