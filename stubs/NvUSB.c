/* Stand-in for Novatek's NvUSB.dll and the camera behind it. A camera is a file named by
   its drive letter (A is device 1, Z is 26) in the folder that NVUSB_CAMERAS names; a
   vendor command is appended to that file as one line. */
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

static int camera_path(int device, char *path, size_t size)
{
    const char *folder = getenv("NVUSB_CAMERAS");
    if (!folder || device < 1 || device > 26)
        return 0;
    snprintf(path, size, "%s/%c", folder, 'A' + device - 1);
    return access(path, F_OK) == 0;
}

/* Opens an existing camera for appending; never creates one. */
static FILE *open_camera(int device)
{
    char path[4096];
    return camera_path(device, path, sizeof path) ? fopen(path, "a") : NULL;
}

int NvUSB_GetFirstAvailableDevice(void)
{
    char path[4096];
    for (int device = 1; device <= 26; device++)
        if (camera_path(device, path, sizeof path))
            return device;
    return -1;
}

int NvUSB_ConnectToDevice(int device)
{
    FILE *f = open_camera(device);
    if (!f)
        return 0;
    fclose(f);
    return 1;
}

int NvUSB_VenderCmd_SetData(int device, unsigned char cmd, const unsigned char *data, unsigned int nBytes)
{
    FILE *f = open_camera(device);
    if (!f)
        return 0;
    int ok = fprintf(f, "vendor command 0x%02x:", cmd) > 0;
    for (unsigned int i = 0; i < nBytes; i++)
        ok &= fprintf(f, " %02x", data[i]) > 0;
    ok &= fputc('\n', f) != EOF;
    return (fclose(f) == 0) & ok;
}
