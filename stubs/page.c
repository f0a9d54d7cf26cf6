/* Stand-in for the WebGL page's native plugin ("__Internal"), built into lib__Internal.so.
   The page's query is the environment's QUERY_STRING. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

void Start(void)
{
    printf("page: Start\n");
    fflush(stdout);
}

void Update(int index)
{
    printf("page: Update %d\n", index);
    fflush(stdout);
}

char *GetQueryParam(const char *paramId)
{
    const char *pair = getenv("QUERY_STRING");
    size_t length = strlen(paramId);
    while (pair && *pair)
    {
        const char *end = strchr(pair, '&');
        if (!end)
            end = pair + strlen(pair);
        if (strncmp(pair, paramId, length) == 0 && pair[length] == '=')
            return strndup(pair + length + 1, end - pair - length - 1);
        pair = *end ? end + 1 : end;
    }
    return strdup("");
}
