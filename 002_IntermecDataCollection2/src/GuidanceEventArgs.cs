/*
 * Passes imager guidance to event handlers as four boolean conditions, each copied from the
 * same-position constructor argument into a public field.
 */
using System;

namespace Intermec.DataCollection2
{
    public class GuidanceEventArgs : System.EventArgs
    {
        public bool InternalError;
        public bool ImagerFar;
        public bool FocusCheckFailure;
        public bool ImagerSharp;

        /// <summary>
        /// No flag excludes another, so all four may be true together.
        /// </summary>
        public GuidanceEventArgs(bool inpInternalError, bool inpImagerFar,
                                    bool inpFocusCheckFailure, bool inpImagerSharp)
        {
            InternalError = inpInternalError;
            ImagerFar = inpImagerFar;
            FocusCheckFailure = inpFocusCheckFailure;
            ImagerSharp = inpImagerSharp;
        }

        ~GuidanceEventArgs()
        {
        }
    }
}
