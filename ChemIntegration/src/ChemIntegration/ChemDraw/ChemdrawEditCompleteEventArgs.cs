/*
 * Carries a file path with an edit-complete event; FilePath is set once, in the constructor.
 */
using System;

namespace ChemIntegration.ChemDraw
{
    public class ChemdrawEditCompleteEventArgs : EventArgs
    {
        public ChemdrawEditCompleteEventArgs(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }
    }
}
