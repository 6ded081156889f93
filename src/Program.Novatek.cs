/*
 * Reboots the first available Novatek camera by finding a device, connecting and then sending the
 * reboot vendor command. The first failing step sets the ExitCode, which is printed unless silent
 * and returned as an int.
 */
using System;

namespace Elnenix.RebootCamera
{
    partial class Program
    {
        /// <summary>
        /// The vendor command id that asks the camera to reboot.
        /// </summary>
        public const byte RebootCommand = 0x0B;

        static unsafe int RebootNovatek(bool silent)
        {
            ExitCode result;
            int device = NvUSB_GetFirstAvailableDevice();
            int data = 1;
            // Device numbers start at 1, so any smaller value is reported as no camera connected.
            if (device < 1)
            {
                result = ExitCode.NoCameraConnected;
            }
            else if (!NvUSB_ConnectToDevice(device))
            {
                result = ExitCode.CouldNotConnect;
            }
            else if (!NvUSB_VenderCmd_SetData(device, RebootCommand, &data, sizeof(int)))
            {
                result = ExitCode.RebootCommandFailed;
            }
            else
            {
                result = ExitCode.Success;
            }
            if (!silent)
            {
                Console.WriteLine("Novatek camera reboot: " + result);
            }
            return (int)result;
        }
    }
}
