/* Stand-in for the iOS natives the game binds with DllImport("__Internal"): the ad SDK's
   adsSDKInit/adsSDKLoad/adsSDKShow and the device's getUDID/getVersion. Each prints what it was
   asked; internal_calls() counts the calls for the host. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

static int calls;

static void asked(const char *what)
{
    calls++;
    printf("[iOS] %s\n", what);
    fflush(stdout);
}

void adsSDKInit(void) { asked("adsSDKInit"); }
void adsSDKLoad(void) { asked("adsSDKLoad"); }
void adsSDKShow(void) { asked("adsSDKShow"); }
void getVersion(void) { asked("getVersion"); }
int internal_calls(void) { return calls; }

/* The caller frees the returned string. */
char *getUDID(void)
{
    char host[256] = "device";
    asked("getUDID");
    gethostname(host, sizeof host - 1);
    char *id = malloc(strlen(host) + 5);
    sprintf(id, "ios-%s", host);
    return id;
}
