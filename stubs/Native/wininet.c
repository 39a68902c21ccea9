/* Stand-in for wininet: there is no network here, so the connected-state query answers "not connected". */
int InternetGetConnectedState(int *flags, int reserved) { if (flags) *flags = 0; return 0; }
