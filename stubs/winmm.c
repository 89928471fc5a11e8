/* Stand-in for Windows' timer library: a resolution request succeeds and changes nothing. */
unsigned int timeBeginPeriod( unsigned int period ) { return 0; }
unsigned int timeEndPeriod( unsigned int period ) { return 0; }
