/* Stand-in for the iOS native side of the [DllImport("__Internal")] calls: there is no device
   here, so each function prints its name and arguments and does nothing else. The answers come
   from the host as native callbacks (the start's `send` command). */
#include <stdio.h>

#define NONE(f) void f(void) { printf(#f "()\n"); fflush(stdout); }
#define TEXT(f) void f(const char *a) { printf(#f "(%s)\n", a); fflush(stdout); }
#define NUMBER(f) void f(int n) { printf(#f "(%d)\n", n); fflush(stdout); }
#define TEXT_NUMBER(f) void f(const char *a, int n) { printf(#f "(%s, %d)\n", a, n); fflush(stdout); }
#define NUMBER_TEXT(f) void f(int n, const char *a) { printf(#f "(%d, %s)\n", n, a); fflush(stdout); }

/* IOSGooglePlayManager */
NONE(_GPloadPlayer)
NONE(_GPshowAchievements)
NONE(_GPloadAchivments)
TEXT(_GPrevealAchievement)
TEXT(_GPreportAchievement)
TEXT_NUMBER(_GPincrementAchievement)
NONE(_GPshowLeaderBoards)
TEXT(_GPshowLeaderBoard)
TEXT_NUMBER(_GPsubmitScore)
NONE(_GPloadLeaderBoards)

/* IOSGooglePlayConnection */
TEXT(_GPstart)
NONE(_GPconnect)
NONE(_GPdisconnect)

/* IOSGoogleCloudManager */
NONE(_GPloadAllStates)
NUMBER(_GPloadState)
NUMBER_TEXT(_GPupdateState)
NUMBER(_GPdeleteState)

/* IOSNativeUtility */
TEXT(_IOSredirectToAppStoreRatingPage)
NONE(_IOSshowPreloader)
NONE(_IOShidePreloader)
