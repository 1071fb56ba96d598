/* Stand-in for the native iOS app that embeds Unity: the functions CALLEMEXFocusMode imports
   from "__Internal". Each prints one line naming the call and its arguments. */
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

static int shots;

/* a new file name for each screenshot; .NET frees the returned string */
char *getPath(void)
{
    char *name = malloc(48);
    snprintf(name, 48, "shot-%d-%d.jpg", (int)getpid(), ++shots);
    return name;
}

static void say(const char *call, const char *args)
{
    printf("ios: %s(%s)\n", call, args);
    fflush(stdout);
}

void notifyPhotos(const char *path) { say("notifyPhotos", path); }
void getUnityTargetShare(const char *path) { say("getUnityTargetShare", path); }
void unityInitialize(void) { say("unityInitialize", ""); }
void backIOS(void) { say("backIOS", ""); }

char *getMessageFromUnity3d(int orderId, const char *msg)
{
    printf("ios: getMessageFromUnity3d(%d, %s)\n", orderId, msg);
    fflush(stdout);
    return NULL;
}
