#!/bin/sh
# Stand-in for Chrome and Edge, Windows host programs this machine lacks. Put at the paths that
# Matrix.BrowserPath searches (see README), it hands the window to Debian's Chromium with the
# arguments the program gave it. Chromium will not start as root without --no-sandbox.
exec chromium --no-sandbox "$@"
