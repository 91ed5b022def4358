/*
 * Stand-in for the three User32 calls that LevelSelection makes to trim its system menu. Mono
 * sends User32 to its own support library, which lacks them; these do nothing, so the form keeps
 * its menu and loads.
 */
void *GetSystemMenu(void *hWnd, int bRevert)
{
    return 0;
}

int GetMenuItemCount(void *hMenu)
{
    return 0;
}

int RemoveMenu(void *hMenu, int nPosition, int wFlags)
{
    return 0;
}
