/*
 * Names the failure values of the image conditioning calls: one for each setting that could not be
 * applied, three for reading, writing or versioning the whole conditioning command, and one for an
 * unknown conditioning id.
 */
using System;

namespace Intermec.DataCollection2
{
    /// <summary>
    /// Result codes of the image conditioning calls; negative, so storing one in
    /// ImageConditioningResult throws ImageConditioningException.
    /// </summary>
    internal class ErrorCode
    {
        public const int FAILED_TO_SET_CONTRAST_ENHENCEMENT = -1;
        public const int FAILED_TO_SET_TEXT_ENHANCEMEMT = -2;
        public const int FAILED_TO_SET_IMAGE_ROTATION = -3;
        public const int FAILED_TO_SET_SUBSAMPLING = -4;
        public const int FAILED_TO_SET_NOISE_REDUCTION = -5;
        public const int FAILED_TO_SET_IMAGE_LIGHTING_CORRECTION = -6;
        public const int FAILED_TO_SET_BRIGHTNESS = -7;
        public const int FAILED_TO_SET_COLOR_MODE = -8;
        public const int FAILED_TO_SET_COLOR_MODE_BRIGHTNESS_THRESHOLD = -9;
        public const int FAILED_TO_SET_OUTPUT_COMPRESSION = -10;
        public const int FAILED_TO_SET_OUTPUT_COMPRESSION_QUALITY = -11;
        public const int FAILED_TO_GET_IMAGE_CONDITIONING_COMMAND = -12;
        public const int FAILED_TO_SET_IMAGE_CONDITIONING_COMMAND = -13;
        public const int FAILED_TO_SET_IMAGE_CONDITIONING_COMMAND_VERSION = -14;
        public const int FAILED_TO_SET_COLOR_CONVERSION = -15;
        public const int FAILED_TO_SET_REVERSE_VIDEO = -16;
        /// <summary>
        /// The values run without gaps from -1 to -17, so each negative value in that range names
        /// exactly one failure.
        /// </summary>
        public const int INVALID_IMG_CONDTIONG_ID = -17;
    }
}
