/*
 * Bundles one error report for event handlers as eight independent boolean flags plus a message
 * string, each copied one-to-one from a constructor argument into a public, writable field.
 */
using System;

namespace Intermec.DataCollection2
{
    public class ErrorEventArgs : System.EventArgs
    {
        public bool LimitStorageWarning;
        public bool ExceedStorageLimit;
        public bool CaptureClosed;
        public bool CaptureError;
        public bool FatalError;
        public bool FileSaveError;
        public bool ImageConditioningError;
        public bool ImageLoadError;
        /// <summary>
        /// May be null, since the constructor stores whatever string it receives.
        /// </summary>
        public string ErrorMessage;

        /// <summary>
        /// Arguments map by position to the fields in declared order, so swapping two adjacent bool
        /// arguments still compiles and sets the wrong flag; nothing checks the combination, so
        /// several flags may be true at once.
        /// </summary>
        public ErrorEventArgs(bool LimitStorageWarningData,
                                        bool ExceedStorageLimitData,
                                        bool CaptureClosedData,
                                        bool CaptureErrorData,
                                        bool FatalErrorData,
                                        bool FileSaveErrorData,
                                        bool ImageConditioningErrorData,
                                        bool ImageLoadErrorData,
                                        string ErrorMessageString)
        {
            LimitStorageWarning = LimitStorageWarningData;
            ExceedStorageLimit = ExceedStorageLimitData;
            CaptureClosed = CaptureClosedData;
            CaptureError = CaptureErrorData;
            FatalError = FatalErrorData;
            FileSaveError = FileSaveErrorData;
            ImageConditioningError = ImageConditioningErrorData;
            ImageLoadError = ImageLoadErrorData;
            ErrorMessage = ErrorMessageString;
        }

        ~ErrorEventArgs()
        {
        }

    }
}
