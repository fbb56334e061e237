namespace Ionic.Zip
{
    /// <summary>
    /// An enum that specifies the type of self-extracting zip to create. 
    /// </summary>
    ///
    /// <remarks>
    /// <para>
    /// When creating a self-extracting zip file with DotNetZip, you can
    /// specify one of two different "flavors" of self-extracting zip file:
    /// console or winforms.  For a console application, when run, the
    /// self-extracting zip prints a message to the console, giving the user a
    /// chance to confirm the extraction, or to specify an extract location.
    /// This is the default.
    /// </para>
    ///
    /// <para> For a winforms application, when the .exe is run, a GUI dialog
    /// box appears, with various fields that can be set, and a "Browse"
    /// button for the user to select a directory path to use as the
    /// extraction target. Using this flavor of self-extracting executable
    /// implies that your application will be a WinForms application, and not
    /// a Console application. </para>
    /// </remarks>
    public enum SelfExtractorFlavor
    {
        /// <summary>
        /// A self-extracting zip that uses a Console interface. 
        /// </summary>
        ConsoleApplication,

        /// <summary>
        /// A self-extracting zip that uses a graphical WinForms dialog interface.
        /// </summary>
        WinFormsApplication
    }
}
