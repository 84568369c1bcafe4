/* Stand-in for the Sonic Radar renderer SR2SMDisplayClient.dll: it draws no radar. Each client keeps what it is given
 * (target size, background, position, size, opacity, bar settings, current application, hotkey bindings) and hands the
 * background back as its current image once started. CaptureShortcut captures no key. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#ifdef _WIN32
#define SM_API __declspec(dllexport) intptr_t __cdecl
#else
#define SM_API __attribute__((visibility("default"))) intptr_t
#endif

#define SM_MAX_BINDINGS 32
#define SM_MAX_NAME 260

typedef struct
{
    int32_t action;
    int32_t keys;
} SMBinding;

typedef struct
{
    int32_t fitToClient, started, targetWidth, targetHeight, width, height;
    uint8_t *background;
    float xRatio, yRatio, sizeRatio, opacity, barOpacity;
    int32_t barModel, barColor;
    uint16_t application[SM_MAX_NAME];
    SMBinding bindings[SM_MAX_BINDINGS];
} SMClient;

SM_API Init(int32_t bFitToClient)
{
    SMClient *client = calloc(1, sizeof(SMClient));
    client->fitToClient = bFitToClient;
    client->opacity = client->barOpacity = client->sizeRatio = 1.0f;
    return (intptr_t)client;
}

SM_API Uninit(SMClient *client)
{
    free(client->background);
    free(client);
    return 0;
}

SM_API Start(SMClient *client) { client->started = 1; return 0; }
SM_API Stop(SMClient *client) { client->started = 0; return 0; }
SM_API OnPaint(void) { return 0; }

SM_API SetTarget(SMClient *client, intptr_t hWnd, intptr_t parentHWnd, int32_t width, int32_t height)
{
    client->targetWidth = width;
    client->targetHeight = height;
    return 0;
}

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

SM_API SetPosition(SMClient *client, float xRatio, float yRatio) { client->xRatio = xRatio; client->yRatio = yRatio; return 0; }
SM_API SetSize(SMClient *client, float sizeRatio) { client->sizeRatio = sizeRatio; return 0; }
SM_API SetOpacity(SMClient *client, float opacity) { client->opacity = opacity; return 0; }
SM_API SetBarModel(SMClient *client, int32_t barModel) { client->barModel = barModel; return 0; }
SM_API SetBarOpacity(SMClient *client, float barOpacity) { client->barOpacity = barOpacity; return 0; }
SM_API SetBarColor(SMClient *client, int32_t barRGBColor) { client->barColor = barRGBColor; return 0; }

/* the name comes as UTF-16, as the caller marshals it */
SM_API ApplicationDetected(SMClient *client, const uint16_t *applicationName)
{
    size_t i = 0;
    for (; applicationName && applicationName[i] && i < SM_MAX_NAME - 1; ++i)
        client->application[i] = applicationName[i];
    client->application[i] = 0;
    return 0;
}

SM_API CaptureShortcut(SMClient *client, int32_t bindActionId, int32_t *unboundActionId, int32_t *keys)
{
    *unboundActionId = 0;
    *keys = 0;
    return 0;
}

SM_API CaptureShortcutCancel(SMClient *client) { return 0; }

/* binds the keys to the action; another action that had the same keys loses them and is reported */
SM_API BindShortcut(SMClient *client, int32_t keys, int32_t bindActionId, int32_t *unboundActionId)
{
    SMBinding *slot = NULL;
    *unboundActionId = 0;
    for (int i = 0; i < SM_MAX_BINDINGS; ++i)
    {
        SMBinding *binding = &client->bindings[i];
        if (binding->action == bindActionId || (!slot && binding->action == 0))
            slot = binding;
        else if (keys != 0 && binding->keys == keys)
        {
            *unboundActionId = binding->action;
            binding->keys = 0;
        }
    }
    if (slot)
    {
        slot->action = bindActionId;
        slot->keys = keys;
    }
    return 0;
}
