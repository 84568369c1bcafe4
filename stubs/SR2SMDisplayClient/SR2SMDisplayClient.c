/* Stand-in for the Sonic Radar renderer SR2SMDisplayClient.dll, with only the functions the program calls: it draws no
 * radar. Each client keeps the background it is given and hands it back as its current image once started; the calls
 * that only take a value return 0. CaptureShortcut captures no key. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#ifdef _WIN32
#define SM_API __declspec(dllexport) intptr_t __cdecl
#else
#define SM_API __attribute__((visibility("default"))) intptr_t
#endif

typedef struct
{
    int32_t started, width, height;
    uint8_t *background;
} SMClient;

SM_API Init(int32_t bFitToClient)
{
    return (intptr_t)calloc(1, sizeof(SMClient));
}

SM_API Uninit(SMClient *client)
{
    free(client->background);
    free(client);
    return 0;
}

SM_API Start(SMClient *client) { client->started = 1; return 0; }
SM_API Stop(SMClient *client) { client->started = 0; return 0; }
SM_API SetTarget(SMClient *client, intptr_t hWnd, intptr_t parentHWnd, int32_t width, int32_t height) { return 0; }

SM_API SetBackground(SMClient *client, const uint8_t *imageData, int32_t width, int32_t height)
{
    size_t bytes = (size_t)width * (size_t)height * 4;
    free(client->background);
    client->background = bytes ? malloc(bytes) : NULL;
    if (client->background)
        memcpy(client->background, imageData, bytes);
    client->width = client->background ? width : 0;
    client->height = client->background ? height : 0;
    return 0;
}

SM_API GetCurrentImageBytes(SMClient *client, int32_t *bytes)
{
    *bytes = client->started ? client->width * client->height * 4 : 0;
    return 0;
}

SM_API GetCurrentImage(SMClient *client, int32_t *width, int32_t *height, uint8_t *imageData)
{
    *width = client->width;
    *height = client->height;
    if (client->background)
        memcpy(imageData, client->background, (size_t)client->width * (size_t)client->height * 4);
    return 0;
}

SM_API ApplicationDetected(SMClient *client, const uint16_t *applicationName) { return 0; }

SM_API CaptureShortcut(SMClient *client, int32_t bindActionId, int32_t *unboundActionId, int32_t *keys)
{
    *unboundActionId = 0;
    *keys = 0;
    return 0;
}

SM_API CaptureShortcutCancel(SMClient *client) { return 0; }
