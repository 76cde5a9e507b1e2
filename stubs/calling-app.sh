#!/usr/bin/env bash
# Stand-in for the calling application: writes each NAME=VALUE argument into
# HKCU\Software\NAV Online through Mono's registry, starts the built NAV.exe and prints
# every value of the key afterwards as NAME=VALUE, one a line.
set -e
here=$(cd "$(dirname "$0")/.." && pwd)
export NAV_REQUEST="$(printf '%s\n' "$@")"
csharp -e 'var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
foreach (var pair in Environment.GetEnvironmentVariable("NAV_REQUEST").Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries))
    key.SetValue(pair.Substring(0, pair.IndexOf("=")), pair.Substring(pair.IndexOf("=") + 1));
key.Close();'
xvfb-run -a mono "$here/src/bin/Release/net48/NAV.exe"
csharp -e 'var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\NAV Online");
foreach (var name in key.GetValueNames())
    Console.WriteLine(name + "=" + key.GetValue(name));'
