// Stand-in for the CalnoZo installer: records the arguments it was started with in
// calnozo-installer.log in the temporary folder, and exits.
using System;
using System.IO;

internal static class Setup
{
    private static void Main(string[] args) =>
        File.AppendAllText(Path.Combine(Path.GetTempPath(), "calnozo-installer.log"), string.Join(" ", args) + Environment.NewLine);
}
