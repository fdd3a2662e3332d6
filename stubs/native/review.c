/* Native stand-in for the iOS store review prompt: _DisplayReviewController, imported by the game from "__Internal". */
#include <stdio.h>

int _DisplayReviewController(void)
{
    printf("[review] store review prompt requested\n");
    fflush(stdout);
    return 1;
}
