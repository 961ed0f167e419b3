/*
 * Hands the path of a captured snapshot file to event handlers through one public field.
 */
using System;

namespace Intermec.DataCollection2
{
    public class SnapShotCaptureEventArgs : System.EventArgs
    {
        public string SnapshotFile;
        
        public SnapShotCaptureEventArgs(string inpSnapshotCapFile)
        {
            SnapshotFile = inpSnapshotCapFile;
        }

        ~SnapShotCaptureEventArgs()
        {
        }
    }
}
