/*
 * Reboots a camera from the command line by turning the drive letter in the first argument into an
 * NvUSB device number, connecting to it and sending the reboot vendor command with a four-byte
 * payload of 1. It prints the outcome and exits with 0 on success or 1 otherwise.
 */
using System;

namespace Elnenix.RebootCamera.Unmanaged
{
    class Program
    {
        /// <summary>
        /// The same vendor command id as Elnenix.RebootCamera.Program.RebootCommand.
        /// </summary>
        const byte RebootCommand = 0x0B;

        [System.Runtime.InteropServices.DllImport("NvUSB.dll", EntryPoint = "NvUSB_ConnectToDevice", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern bool NvUSB_ConnectToDevice(int iDevice);

        [System.Runtime.InteropServices.DllImport("NvUSB.dll", EntryPoint = "NvUSB_VenderCmd_SetData", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool NvUSB_VenderCmd_SetData(int iDevice, Byte iCmd, void* pData, UInt32 nBytes);

        /// <summary>
        /// Reboots the camera at the drive letter in args[0]; NvUSB numbers drives A as 1.
        /// </summary>
        static unsafe int Main(string[] args)
        {
            // Expects args[0] to hold at least one character, since indexing throws otherwise.
            char driveLetter = char.ToUpper(args[0][0]);
            // For example, "e" becomes 'E', and 'E' - 'A' + 1 gives device 5.
            int device = driveLetter - 'A' + 1;
            int data = 1;
            // The && short-circuits, so the command is sent only after a successful connect.
            bool rebooted = NvUSB_ConnectToDevice(device) && NvUSB_VenderCmd_SetData(device, RebootCommand, &data, sizeof(int));
            Console.WriteLine((rebooted ? "Rebooted" : "Could not reboot") + " the camera at " + driveLetter + ":\\");
            return rebooted ? 0 : 1;
        }
    }
}
