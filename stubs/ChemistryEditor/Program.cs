// Stands in for the chemistry editor programs (ChemDraw; and MarvinSketch or OBTAVIK Draw wherever it is registered
// for their files), which are not here. Like them, it is started with a sketch file and ends when the user closes it.
// It shows no window: "the user's drawing" is the file that the environment variable CHEMISTRY_EDITOR_STANDIN_DRAWING
// names, which it writes over the sketch; without it, the sketch stays as it was.
using System;
using System.IO;

namespace ChemistryEditorStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var drawing = Environment.GetEnvironmentVariable("CHEMISTRY_EDITOR_STANDIN_DRAWING");
            if (args.Length > 0 && !string.IsNullOrEmpty(drawing))
            {
                File.Copy(drawing, args[0], true);
            }
        }
    }
}
