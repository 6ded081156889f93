/*
 * Writes three embedded resources (two native DLLs and a helper executable) into the current
 * working directory, then reboots a camera by one of two routes. The command line picks the route.
 * With "-silent" and "-drive", it launches the helper executable with a drive letter. With
 * "-silent" alone, it returns the result of RebootNovatek. Without "-silent", a single keypress
 * chooses between those routes. The native imports rely on NvUSB.dll having been written before
 * they are first called.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace Elnenix.RebootCamera
{
    partial class Program
    {

        /// <summary>
        /// Main returns these values as the process exit code; zero means UnknownError and Success
        /// is 4.
        /// </summary>
        public enum ExitCode
        {
            UnknownError = 0,
            NoCameraConnected = 1,
            CouldNotConnect = 2,
            RebootCommandFailed = 3,
            Success = 4
        }
        /// <summary>
        /// The native library is loaded on the first call to an import, not at startup, so the copy
        /// Main writes to the current directory can be found when these are called later.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("NvUSB.dll", EntryPoint = "NvUSB_GetFirstAvailableDevice")]
        public static extern int NvUSB_GetFirstAvailableDevice();

        [System.Runtime.InteropServices.DllImport("NvUSB.dll", EntryPoint = "NvUSB_ConnectToDevice", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern bool NvUSB_ConnectToDevice(int iDevice);

        /// <summary>
        /// pData must point to at least nBytes readable bytes for the whole call; declaring it
        /// unsafe means the project must allow unsafe code.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("NvUSB.dll", EntryPoint = "NvUSB_VenderCmd_SetData", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool NvUSB_VenderCmd_SetData(int iDevice, Byte iCmd, void* pData, UInt32 nBytes);

        static int Main(string[] args)
        {
            // The match is exact and case-sensitive, so "-Silent" or "/silent" leaves attended
            // mode on.
            bool silent = args.Contains("-silent");
            if (silent)
            {
                Console.WriteLine("Running in silent mode.");
            } else
            {
                Console.WriteLine("Running in attended mode.");
            }

            Console.WriteLine("Extracting NvUSB.dll");
            // WriteAllBytes replaces any existing file and resolves the name against the current
            // working directory, not the executable's folder.
            System.IO.File.WriteAllBytes("NvUSB.dll", Properties.Resources.NvUSB);

            Console.WriteLine("Finished extracting NvUSB.dll");

            Console.WriteLine("Extracting USB_SAMPLE.dll");
            System.IO.File.WriteAllBytes("USB_SAMPLE.dll", Properties.Resources.USB_SAMPLE);

            Console.WriteLine("Finished extracting USB_SAMPLE.dll");

            Console.WriteLine("Extracting Elnenix.RebootCamera.Unmanaged.exe");
            System.IO.File.WriteAllBytes("Elnenix.RebootCamera.Unmanaged.exe", Properties.Resources.Elnenix_RebootCamera_Unmanaged);

            Console.WriteLine("Finished extracting Elnenix.RebootCamera.Unmanaged.exe");

            if (silent)
            {
                if (args.Contains("-drive"))
                {
                    char driveLetter = '\0';
                    bool nextIsDriveLetter = false;
                    foreach (var arg in args)
                    {
                        if (nextIsDriveLetter == true)
                        {
                            // Takes the first character of the argument after "-drive"; an empty
                            // argument there throws, and if "-drive" is last no letter is set.
                            driveLetter= arg[0];
                            break;
                        }
                        if (arg == "-drive")
                        {
                            nextIsDriveLetter = true;
                        }
                    }
                    // If "-drive" has no following argument, the loop never sets a letter and this
                    // exit code is returned.
                    if (driveLetter == '\0')
                    {
                        return (int)ExitCode.NoCameraConnected;
                    }
                    Console.WriteLine("Running reboot command on " + driveLetter);
                    // Process.Start returns once the helper is launched, so Success reports only
                    // the launch, not whether the reboot worked.
                    Process.Start("Elnenix.RebootCamera.Unmanaged.exe", driveLetter.ToString());
                    return (int)ExitCode.Success;
                }
                else
                {
                    return RebootNovatek(silent);
                } 
            } else {
            Console.WriteLine("To reboot Novatek cam press enter, else enter drive letter to reboot");
            // ReadKey echoes the key. Any key other than Enter is taken as a drive letter; for
            // example, pressing E starts the helper with the argument "E".
            var key = Console.ReadKey();
            Console.WriteLine();

                if (key.Key == ConsoleKey.Enter)
                {
                    RebootNovatek(silent);
                }
                else
                {
                    Console.WriteLine("Rebooting Dash Cam at " + key.KeyChar + ":\\");
                    Process.Start("Elnenix.RebootCamera.Unmanaged.exe", key.KeyChar.ToString());
                }
                Console.WriteLine("Press any key to continue...");
                if (silent)
                {
                    return (int)ExitCode.UnknownError;
                }
                else
                {
                    Console.Read();
                    return -1;
                }
            }
        }

        /// <summary>
        /// Writes only when the file is absent, so an existing file is kept as is. The whole
        /// resource is read into a buffer sized by the stream's Length. An unknown resourceName
        /// yields a null stream, which throws at s.Length.
        /// </summary>
        public static void ExtractResourceToFile(string resourceName, string filename)
        {
            if (!System.IO.File.Exists(filename))
                using (System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                using (System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Create))
                {
                    byte[] b = new byte[s.Length];
                    s.Read(b, 0, b.Length);
                    fs.Write(b, 0, b.Length);
                }
        }
    }
}
