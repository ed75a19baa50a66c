/*
 * Event payload pairing a progress description with a float progress value.
 */
using System;

namespace CommonUtils
{
    public class ProgressEventArgs : EventArgs
    {
        public string Description;
        public float Progress;
    }
}
