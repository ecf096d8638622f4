/*
 * Stand-in for the native Steam bridge, ZalvibexSteamBridge.dll, that src/SteamApi.cs calls.
 * Steam is an app store, and no copy here was bought through it, so the stand-in answers unpaid:
 * LoadAssets reports that the game must be restarted through Steam. Only a test switches it to
 * paid, through SteamBridgeSetPaid. It keeps a small struct per CreateSteamApi, opens its overlay
 * when the store page is asked for and records each achievement once, printing both.
 * It does not reach Steam, check the app id, show any overlay or store page, or keep
 * achievements after the object is freed. The SteamBridge* calls are for the tests alone.
 */
#include <stdio.h>
#include <stdlib.h>

typedef int BOOL; /* C# marshals bool as a 4-byte BOOL by default */

#define MAX_ACHIEVEMENTS 64

typedef struct SteamApi {
    BOOL initialized;
    BOOL overlayOpen;
    BOOL unlocked[MAX_ACHIEVEMENTS];
    struct SteamApi *next; /* live objects, newest first */
} SteamApi;

static BOOL paid;
static SteamApi *liveObjects;

SteamApi *CreateSteamApi(void)
{
    SteamApi *api = calloc(1, sizeof(SteamApi));
    api->next = liveObjects;
    liveObjects = api;
    return api;
}

void DisposeSteamApi(SteamApi *api)
{
    SteamApi **link = &liveObjects;
    while (*link != api)
        link = &(*link)->next;
    *link = api->next;
    free(api);
}

/* TRUE means the game must be restarted through Steam. */
BOOL LoadAssets(SteamApi *api, unsigned int appId)
{
    (void)api;
    (void)appId;
    return !paid;
}

BOOL Initialize(SteamApi *api)
{
    api->initialized = 1;
    return 1;
}

/* Returns whether the overlay is open. */
BOOL Update(SteamApi *api)
{
    return api->overlayOpen;
}

void OpenStorePage(SteamApi *api)
{
    api->overlayOpen = 1;
    printf("Steam: store page opened\n");
    fflush(stdout);
}

void UnlockAchievement(SteamApi *api, int achievementId)
{
    if (!api->initialized || achievementId < 0 || achievementId >= MAX_ACHIEVEMENTS
        || api->unlocked[achievementId])
        return;
    api->unlocked[achievementId] = 1;
    printf("Steam: achievement %d unlocked\n", achievementId);
    fflush(stdout);
}

/* Test-only calls. */

void SteamBridgeSetPaid(BOOL isPaid)
{
    paid = isPaid;
}

void SteamBridgeSetOverlay(BOOL open)
{
    for (SteamApi *api = liveObjects; api; api = api->next)
        api->overlayOpen = open;
}

BOOL SteamBridgeIsUnlocked(int achievementId)
{
    if (achievementId < 0 || achievementId >= MAX_ACHIEVEMENTS)
        return 0;
    for (SteamApi *api = liveObjects; api; api = api->next)
        if (api->unlocked[achievementId])
            return 1;
    return 0;
}

void SteamBridgeReset(void)
{
    for (SteamApi *api = liveObjects; api; api = api->next) {
        api->overlayOpen = 0;
        for (int i = 0; i < MAX_ACHIEVEMENTS; i++)
            api->unlocked[i] = 0;
    }
    paid = 0;
}
