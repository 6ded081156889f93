/*
 * Loads embedded files from this assembly's manifest resources by name, copying the whole stream
 * into a new byte array on every property read.
 */
namespace Elnenix.RebootCamera.Properties
{
    /// <summary>
    /// The files that Main extracts, each embedded under its file name.
    /// </summary>
    internal class Resources
    {
        internal static byte[] NvUSB { get { return Read("NvUSB.dll"); } }

        internal static byte[] USB_SAMPLE { get { return Read("USB_SAMPLE.dll"); } }

        internal static byte[] Elnenix_RebootCamera_Unmanaged { get { return Read("Elnenix.RebootCamera.Unmanaged.exe"); } }

        static byte[] Read(string resourceName)
        {
            using (System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            using (System.IO.MemoryStream m = new System.IO.MemoryStream())
            {
                // Copying through a MemoryStream works even when the resource stream's length is
                // unknown, and ToArray returns an array of exactly the copied size.
                s.CopyTo(m);
                return m.ToArray();
            }
        }
    }
}
