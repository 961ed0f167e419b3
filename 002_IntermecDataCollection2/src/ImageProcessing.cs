/*
 * Caches an imager's image conditioning settings and keeps a byte command buffer in step with
 * them. The constructor copies a template command, then fills the cached fields by asking the
 * device for its current configuration through DllImportWrapper and parsing the returned entries.
 * Each public property setter range-checks the new value, stores it, rewrites that setting's bytes
 * in the command buffer and sends the whole buffer back to the device. Both parsers walk
 * variable-length entries, using the size class that the top two bits of each entry's ID byte
 * encode. Failures go through the ImageConditioningResult property, which turns negative codes
 * into an ImageConditioningException.
 */
using System;
using System.Collections.Generic;

namespace Intermec.DataCollection2
{
    /// <summary>
    /// Raised by the ImageConditioningResult setter; the code it carries is the same value that was
    /// stored as the last result.
    /// </summary>
    public class ImageConditioningException : Exception
    {
        #region Public Data Member
        /// <summary>
        /// Holds the negative result code that triggered the exception; for codes with no fixed
        /// text, the message also shows this code in hexadecimal.
        /// </summary>
        public int hResult;
        #endregion

        #region Constructor
        public ImageConditioningException(int inputResult, String Message)
            : base(Message)
        {
            this.hResult = inputResult;
        }
        #endregion
    }


    /// <summary>
    /// Each instance owns a private copy of the command buffer. The cached fields are the source
    /// the buffer is patched from, and GetImageConditioningValue overwrites them with the device's
    /// values at construction and after any failed send.
    /// </summary>
    public class ImageConditioning
    {
        #region Enumeration
        /// <summary>
        /// Each enum's numeric value is the raw byte written to or read from the buffer, and
        /// TestValues checks against the first and last members, so reordering or inserting members
        /// changes what is sent and what is accepted.
        /// </summary>
        public enum ContrastEnhancementValue
        {
            None,
            Photo,
            Black_text_on_white_background,
            White_text_on_black_background
        }
        public enum TextEnhancementValue
        {
            None,
            Low,
            Medium,
            High
        }
        public enum ImageRotationValue
        {
            None,
            Degrees_90,
            Degrees_180,
            Degrees_270
        }
        /// <summary>
        /// Values run 0 to 7, so None is 0 and OneOfEight is 7; anything outside that range is
        /// rejected by the setter.
        /// </summary>
        public enum SubsamplingValue
        {
            None,
            OneOfTwo,
            OneOfThree,
            OneOfFour,
            OneOfFive,
            OneOfSix,
            OneOfSeven,
            OneOfEight
        }
        public enum ImageLightingCorrectionValue
        {
            None,
            Enabled
        }
        public enum ColorConversionValue
        {
            None,
            Monochrome_Normal,
            Monochrome_Enhanced_TIFF_Quality
        }
        /// <summary>
        /// Stored as the second value byte of the ID_COLOR_CONVERSION entry, so it is sent together
        /// with ColorConversion rather than in an entry of its own.
        /// </summary>
        public enum ColorConversionBrightnessThresholdValue
        {
            VeryDark,
            Dark,
            Normal,
            Bright,
            VeryBright
        }
        /// <summary>
        /// Stored as the first value byte of the ID_OUTPUT_COMPRESSION entry, with
        /// OutputCompressionQuality in the second: Bitmap is 0, Jpeg 1 and TIFF 2.
        /// </summary>
        public enum OutputCompressionValue
        {
            Bitmap,
            Jpeg,
            TIFF
        }

        /// <summary>
        /// Has its own entry under ID_COLOR_CONVERSION_EX and is independent of ColorConversion,
        /// which lives in the ID_COLOR_CONVERSION entry.
        /// </summary>
        public enum ColorConversionExValue
        {
            NoColorConversion,
            Grayscale
        }

        public enum ReverseVideoValue
        {
            None,
            Enabled
        }

        #endregion

        #region ConstVariables
        /// <summary>
        /// Entry IDs as they appear in the first byte of each buffer entry. IDs below 0x40 have
        /// neither size bit set, so each carries one value byte; 0x40 to 0x42 have bit 0x40 set, so
        /// each carries two.
        /// </summary>
        private const UInt32 ID_CONTRAST_ENHENCEMENT = 0x01;
        private const UInt32 ID_TEX_ENHENCEMENT = 0x02;
        private const UInt32 ID_IMAGE_ROTATION = 0x03;
        private const UInt32 ID_SUBSAMPLING = 0x04;
        private const UInt32 ID_NOISE_REDUCTION = 0x05;
        private const UInt32 ID_IMAGE_LIGHTING_CORRECTION = 0x07;
        private const UInt32 ID_REVERSE_VIDEO = 0x09;
        /// <summary>
        /// Both size bits are read from the ID itself; 0x40 yields size class 2, so this entry
        /// holds brightness followed by contrast.
        /// </summary>
        private const UInt32 ID_BRIGHTNESS = 0x40;
        private const UInt32 ID_COLOR_CONVERSION = 0x41;
        private const UInt32 ID_OUTPUT_COMPRESSION = 0x42;
        private const UInt32 ID_COLOR_CONVERSION_EX = 0x0A;

        private const int RESERVED_LEADING_INDEX = 3;

        #endregion

        #region privateData
        /// <summary>
        /// Cached values that UpdateImageConditioningCommand copies into the buffer; a setter
        /// changes one of them, while GetImageConditioningValue replaces all of those present in
        /// the device reply.
        /// </summary>
        private ContrastEnhancementValue ConstrastEnhancementData;
        private TextEnhancementValue TextEnhancementData;
        private ImageRotationValue ImageRotationData;
        private SubsamplingValue SubsamplingData;
        /// <summary>
        /// Plain integer in the range 0 to 9, written to the buffer as a single byte.
        /// </summary>
        private int NoiseReductionData;
        private ImageLightingCorrectionValue ImageLightingCorrectionData;
        private ReverseVideoValue ReverseVideoData;
        /// <summary>
        /// Holds either the raw byte read from the device (0 to 255) or the signed value a caller
        /// set (-100 to 100); the Brightness getter folds large raw bytes into the negative range.
        /// </summary>
        private int BrightnessData;
        /// <summary>
        /// Read from the device's brightness entry and written back beside brightness, so patching
        /// brightness never changes the contrast byte; no public property sets it.
        /// </summary>
        private int ConstrastData;
        private ColorConversionValue ColorConversionData;
        private ColorConversionBrightnessThresholdValue ColorConversionBrightnessThresholdData;
        private OutputCompressionValue OutputCompressionData;
        private int OutputCompressionQualityData;
        private ColorConversionExValue ColorConversionExData;

        /// <summary>
        /// Byte 3 holds the length that bounds the entry scan, and entries start at index 5. Each
        /// entry is an ID byte followed by a number of value bytes that the ID's size bits decide.
        /// </summary>
        private byte[] ImageSettingCommand;
        /// <summary>
        /// Number of bytes passed to ITCIMAGER_SetConfigInfo on every send, taken from the
        /// constructor argument rather than from the length byte inside the buffer.
        /// </summary>
        private int SettingCommandSize;
        /// <summary>
        /// Group and feature IDs, used only as the two-byte request that GetImageConditioningValue
        /// sends.
        /// </summary>
        private byte GIDData;
        private byte FIDData;
        /// <summary>
        /// Last result code; SetImageConditioningValue writes it directly, while every other path
        /// goes through ImageConditioningResult.
        /// </summary>
        private int LastResultData;
        private string message;
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Copies the template command so later edits never touch the caller's array.
        /// InputCommandSize must not exceed InputSettingCommand.Length, or the copy throws. The
        /// template must already contain an entry for every ID that will be set, because
        /// UpdateImageConditioningCommand only rewrites existing entries and never inserts new
        /// ones.
        /// </summary>
        public ImageConditioning(byte[] InputSettingCommand, int InputCommandSize, Byte InputGID, Byte InputFID)
        {
            ImageSettingCommand = new byte[InputCommandSize];
            Array.Copy(InputSettingCommand, ImageSettingCommand, InputCommandSize);
            SettingCommandSize = InputCommandSize;
            GIDData = InputGID;
            FIDData = InputFID;
            // Fills the cached fields from the device. The buffer is not patched from them here,
            // so it keeps the template's bytes until a setter rewrites an entry. If the read
            // fails, its code passes through ImageConditioningResult, which can make construction
            // throw.
            GetImageConditioningValue();
        }

        ~ImageConditioning()
        {
            if (ImageSettingCommand != null)
            {
                ImageSettingCommand = null;
            }
        }
        #endregion

        #region Public Property
        /// <summary>
        /// Cached contrast mode, sent as the value byte of entry ID_CONTRAST_ENHENCEMENT; the
        /// accepted range is 0 (None) to 3 (White_text_on_black_background).
        /// </summary>
        public ContrastEnhancementValue ContrastEnhancement
        {
            get
            {
                return ConstrastEnhancementData;
            }
            set
            {
                // Every setter follows the same order: validate, store the field, patch the
                // buffer, then send it. On a send failure, the fields are re-read from the device
                // and the buffer is re-patched from them, so the cache and the command go back to
                // the device state before the exception is raised. SetImageConditioningValue only
                // records its failure code without throwing, so this recovery branch is reached
                // on every failed send.
                if (TestValues((int)value, (int)ContrastEnhancementValue.None, (int)ContrastEnhancementValue.White_text_on_black_background, "ContrastEnhancement"))
                {
                    this.ConstrastEnhancementData = value;
                    UpdateImageConditioningCommand((int)ID_CONTRAST_ENHENCEMENT);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_CONTRAST_ENHENCEMENT);
                        // If the re-read in GetImageConditioningValue failed, its own failure code
                        // has already been assigned to ImageConditioningResult before this
                        // specific code is set.
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_CONTRAST_ENHENCEMENT;
                    }
                }
            }
        }

        /// <summary>
        /// Accepted range is 0 (None) to 3 (High); the value goes into entry ID_TEX_ENHENCEMENT.
        /// </summary>
        public TextEnhancementValue TextEnhancement
        {
            get
            {
                return TextEnhancementData;
            }
            set
            {
                if (TestValues((int)value, (int)TextEnhancementValue.None, (int)TextEnhancementValue.High, "TextEnhancement"))
                {
                    this.TextEnhancementData = value;
                    UpdateImageConditioningCommand((int)ID_TEX_ENHENCEMENT);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_TEX_ENHENCEMENT);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_TEXT_ENHANCEMEMT;
                    }
                }
            }
        }

        /// <summary>
        /// Accepted range is 0 (None) to 3 (Degrees_270); the value goes into entry
        /// ID_IMAGE_ROTATION.
        /// </summary>
        public ImageRotationValue ImageRotation
        {
            get
            {
                return ImageRotationData;
            }
            set
            {
                if (TestValues((int)value, (int)ImageRotationValue.None, (int)ImageRotationValue.Degrees_270, "ImageRotation"))
                {
                    this.ImageRotationData = value;
                    UpdateImageConditioningCommand((int)ID_IMAGE_ROTATION);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_IMAGE_ROTATION);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_IMAGE_ROTATION;
                    }
                }
            }
        }

        /// <summary>
        /// Accepted range is 0 (None) to 7 (OneOfEight); the value goes into entry ID_SUBSAMPLING.
        /// </summary>
        public SubsamplingValue Subsampling
        {
            get
            {
                return SubsamplingData;
            }
            set
            {
                if (TestValues((int)value, (int)SubsamplingValue.None, (int)SubsamplingValue.OneOfEight, "Subsampling"))
                {
                    this.SubsamplingData = value;
                    UpdateImageConditioningCommand((int)ID_SUBSAMPLING);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_SUBSAMPLING);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_SUBSAMPLING;
                    }
                }
            }
        }

        /// <summary>
        /// Accepted range is 0 to 9 inclusive; for example, 10 makes TestValues throw before any
        /// field or buffer byte changes.
        /// </summary>
        public int NoiseReduction
        {
            get
            {
                return NoiseReductionData;
            }
            set
            {
                if (TestValues((int)value, 0, 9, "NoiseReduction"))
                {
                    this.NoiseReductionData = value;
                    UpdateImageConditioningCommand((int)ID_NOISE_REDUCTION);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_NOISE_REDUCTION);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_NOISE_REDUCTION;
                    }
                }
            }
        }

        /// <summary>
        /// Accepted range is 0 (None) to 1 (Enabled); the value goes into entry
        /// ID_IMAGE_LIGHTING_CORRECTION.
        /// </summary>
        public ImageLightingCorrectionValue ImageLightingCorrection
        {
            get
            {
                return ImageLightingCorrectionData;
            }
            set
            {
                if (TestValues((int)value, (int)ImageLightingCorrectionValue.None, (int)ImageLightingCorrectionValue.Enabled, "ImageLightingCorrection"))
                {
                    this.ImageLightingCorrectionData = value;
                    UpdateImageConditioningCommand((int)ID_IMAGE_LIGHTING_CORRECTION);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_IMAGE_LIGHTING_CORRECTION);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_IMAGE_LIGHTING_CORRECTION;
                    }
                }
            }
        }

        /// <summary>
        /// Signed brightness in the range -100 to 100, sent as the first value byte of entry
        /// ID_BRIGHTNESS next to the cached contrast byte.
        /// </summary>
        public int Brightness
        {
            get
            {
                // Converts a raw device byte back into a signed number; for example, a stored 246
                // becomes 246 - 256 = -10. The converted value is written back to the field, so
                // later reads return -10 without converting again.
                if (BrightnessData > 128)
                {
                    BrightnessData = BrightnessData - 256;
                }
                return BrightnessData;
            }
            set
            {
                // After the range check, a negative value such as -10 is stored as -10; the
                // unchecked byte cast in UpdateImageConditioningCommand then writes it as 246.
                if (TestValues((int)value, -100, 100, "Brightness"))
                {
                    this.BrightnessData = value;
                    // Rewrites both bytes of the brightness entry; the second byte is taken from
                    // ConstrastData so that contrast is sent back unchanged.
                    UpdateImageConditioningCommand((int)ID_BRIGHTNESS);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_BRIGHTNESS);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_BRIGHTNESS;
                    }
                }
            }
        }

        /// <summary>
        /// First value byte of the shared ID_COLOR_CONVERSION entry; range errors name the property
        /// ColorMode.
        /// </summary>
        public ColorConversionValue ColorConversion
        {
            get
            {
                return ColorConversionData;
            }
            set
            {
                if (TestValues((int)value, (int)ColorConversionValue.None, (int)ColorConversionValue.Monochrome_Enhanced_TIFF_Quality, "ColorMode"))
                {
                    this.ColorConversionData = value;
                    UpdateImageConditioningCommand((int)ID_COLOR_CONVERSION);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_COLOR_CONVERSION);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_COLOR_MODE;
                    }
                }
            }
        }

        public ColorConversionBrightnessThresholdValue ColorConversionBrightnessThreshold
        {
            get
            {
                return ColorConversionBrightnessThresholdData;
            }
            set
            {
                if (TestValues((int)value, (int)ColorConversionBrightnessThresholdValue.VeryDark, (int)ColorConversionBrightnessThresholdValue.VeryBright, "ColorConversionBrightnessThreshold"))
                {
                    this.ColorConversionBrightnessThresholdData = value;
                    // Patching this ID rewrites both bytes of the entry, so the current
                    // ColorConversion value is re-sent alongside the new threshold.
                    UpdateImageConditioningCommand((int)ID_COLOR_CONVERSION);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_COLOR_CONVERSION);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_COLOR_MODE_BRIGHTNESS_THRESHOLD;
                    }
                }
            }
        }

        /// <summary>
        /// Range 0 (Bitmap) to 2 (TIFF); patching ID_OUTPUT_COMPRESSION also re-sends the cached
        /// quality byte.
        /// </summary>
        public OutputCompressionValue OutputCompression
        {
            get
            {
                return OutputCompressionData;
            }
            set
            {
                if (TestValues((int)value, (int)OutputCompressionValue.Bitmap, (int)OutputCompressionValue.TIFF, "OutputCompression"))
                {
                    this.OutputCompressionData = value;
                    UpdateImageConditioningCommand((int)ID_OUTPUT_COMPRESSION);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_OUTPUT_COMPRESSION);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_OUTPUT_COMPRESSION;
                    }
                }
            }
        }

        /// <summary>
        /// Second value byte of the ID_OUTPUT_COMPRESSION entry; patching it also re-sends the
        /// cached compression type.
        /// </summary>
        public int OutputCompressionQuality
        {
            get
            {
                return OutputCompressionQualityData;
            }
            set
            {
                // Accepted range is 0 to 100 inclusive, written as one byte.
                if (TestValues((int)value, 0, 100, "OutputCompressionQuality"))
                {
                    this.OutputCompressionQualityData = value;
                    UpdateImageConditioningCommand((int)ID_OUTPUT_COMPRESSION);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_OUTPUT_COMPRESSION);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_OUTPUT_COMPRESSION_QUALITY;
                    }
                }
            }
        }

        /// <summary>
        /// Accepted range is 0 (NoColorConversion) to 1 (Grayscale); the value goes into entry
        /// ID_COLOR_CONVERSION_EX.
        /// </summary>
        public ColorConversionExValue ColorConversionEx
        {
            get
            {
                return ColorConversionExData;
            }
            set
            {
                if (TestValues((int)value, (int)ColorConversionExValue.NoColorConversion, (int)ColorConversionExValue.Grayscale, "ColorConversionEx"))
                {
                    this.ColorConversionExData = value;
                    UpdateImageConditioningCommand((int)ID_COLOR_CONVERSION_EX);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_COLOR_CONVERSION_EX);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_COLOR_CONVERSION;
                    }
                }
            }
        }

        /// <summary>
        /// Accepted range is 0 (None) to 1 (Enabled); the value goes into entry ID_REVERSE_VIDEO.
        /// </summary>
        public ReverseVideoValue ReverseVideo
        {
            get
            {
                return ReverseVideoData;
            }
            set
            {
                if (TestValues((int)value, (int)ReverseVideoValue.None, (int)ReverseVideoValue.Enabled, "ReverseVideo"))
                {
                    this.ReverseVideoData = value;
                    UpdateImageConditioningCommand((int)ID_REVERSE_VIDEO);
                    bool bretval = SetImageConditioningValue();
                    if (bretval == false)
                    {
                        // Retrieve the registry version
                        GetImageConditioningValue();
                        // Back up the preference to the registry version
                        UpdateImageConditioningCommand((int)ID_REVERSE_VIDEO);
                        ImageConditioningResult = ErrorCode.FAILED_TO_SET_REVERSE_VIDEO;
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Turns an entry's ID byte into a size class from its top two bits. Neither bit set gives
        /// 1 (one value byte), bit 0x40 alone gives 2 (two value bytes), bit 0x80 alone gives 3
        /// (length-prefixed data) and both bits give 4. For example, 0x41 gives 2 and 0x05 gives 1.
        /// </summary>
        private int GetParameterByteNumber(byte ByteID)
        {
            int Parameterumber = ByteID;
            int update = 0;
            int parsexyflag = 0;

            if ((Parameterumber & 0x80) != 0)
            {
                parsexyflag = 1;
            }
            else
            {
                parsexyflag = 0;
            }

            if ((Parameterumber & 0x40) != 0)
            {
                update = 1;
            }
            else
            {
                update = 0;
            }

            if ((parsexyflag == 0) && (update == 0))
            {
                return 1;
            }
            else if ((parsexyflag == 0) && (update == 1))
            {
                return 2;
            }
            else if ((parsexyflag == 1) && (update == 0))
            {
                return 3;
            }
            else
            {
                return 4;
            }
        }

        /// <summary>
        ///  Call the DLL to get the Image Conditioning values, which is hardware dependant
        /// </summary>
        private void GetImageConditioningValue()
        {
            // Sends the two-byte group and feature request, then walks the reply's entries and
            // copies each recognised ID's value bytes into its field.
            bool bRetVal = false;                    // Declare a boolean value for return results
            int imageConditioningFlag;
            // Length of the outgoing request, not a limit on the reply, which lands in the
            // 1024-byte returnValue.
            int ReturnSize = 2;                      // Enough buffer for the GET command
            // Passed by reference to the wrapper call; whatever it holds afterward is not used.
            int temp = -1;                           
            byte[] IncomingData = new byte[ReturnSize];
            byte[] returnValue = new byte[1024];

            // Set the Group ID
            IncomingData[0] = GIDData;

            // Set the Feature ID
            IncomingData[1] = FIDData;

            //  Get the current settings
            bRetVal = DllImportWrapper.ITCIMAGER_GetConfigInfo(IncomingData, ReturnSize, returnValue, ref temp);

            if (bRetVal == true)
            {
                imageConditioningFlag = 5;
                // Byte 3 is the length of the entry area; when it is 0, no entries are parsed and
                // every cached field keeps its previous value.
                if (returnValue[3] > 0)
                {
                    // Last index the scan may start an entry at. For example, with length 6 the
                    // scan visits index 5 (a one-byte entry such as 0x01), then 7 (a two-byte
                    // entry such as 0x40 with values at 8 and 9), then stops at 10, which is
                    // beyond 9.
                    int iloop = 3 + returnValue[3];
                    while (imageConditioningFlag <= iloop)
                    {
                        // Raw bytes are cast to the enums without range checks, so an out-of-range
                        // device byte is cached and returned by the getter as is.
                        switch (returnValue[imageConditioningFlag])
                        {
                            case (int)ID_CONTRAST_ENHENCEMENT:
                                {
                                    ConstrastEnhancementData = (ContrastEnhancementValue)returnValue[imageConditioningFlag + 1];
                                }
                                break;

                            case (int)ID_TEX_ENHENCEMENT:
                                {
                                    TextEnhancementData = (TextEnhancementValue)returnValue[imageConditioningFlag + 1];
                                }
                                break;

                            case (int)ID_IMAGE_ROTATION:
                                {
                                    ImageRotationData = (ImageRotationValue)returnValue[imageConditioningFlag + 1];
                                }
                                break;

                            case (int)ID_SUBSAMPLING:
                                {
                                    SubsamplingData = (SubsamplingValue)returnValue[imageConditioningFlag + 1];
                                }
                                break;

                            case (int)ID_NOISE_REDUCTION:
                                {
                                    NoiseReductionData = returnValue[imageConditioningFlag + 1];
                                }
                                break;

                            case (int)ID_IMAGE_LIGHTING_CORRECTION:
                                {
                                    ImageLightingCorrectionData = (ImageLightingCorrectionValue)returnValue[imageConditioningFlag + 1];
                                }
                                break;

                            // The first byte is kept raw (0 to 255); the Brightness getter later
                            // folds values above 128 into the negative range.
                            case (int)ID_BRIGHTNESS:
                                {
                                    BrightnessData = returnValue[imageConditioningFlag + 1];
                                    ConstrastData = returnValue[imageConditioningFlag + 2];
                                }
                                break;

                            case (int)ID_COLOR_CONVERSION:
                                {
                                    ColorConversionData = (ColorConversionValue)returnValue[imageConditioningFlag + 1];
                                    ColorConversionBrightnessThresholdData = (ColorConversionBrightnessThresholdValue)returnValue[imageConditioningFlag + 2];
                                }
                                break;

                            case (int)ID_OUTPUT_COMPRESSION:
                                {
                                    OutputCompressionData = (OutputCompressionValue)returnValue[imageConditioningFlag + 1];
                                    OutputCompressionQualityData = returnValue[imageConditioningFlag + 2];
                                }
                                break;

                            case (int)ID_COLOR_CONVERSION_EX:
                                {
                                    ColorConversionExData = (ColorConversionExValue)returnValue[imageConditioningFlag + 1];
                                }
                                break;

                            case (int)ID_REVERSE_VIDEO:
                                {
                                    ReverseVideoData = (ReverseVideoValue)returnValue[imageConditioningFlag + 1];
                                }
                                break;
                            // IDs without a case are ignored, but the scan still steps over them
                            // using their size class, so later entries stay aligned.
                            default:
                                break;
                        }

                        // Gather the Image Condition information
                        // Now get the number of bytes for this ID from the byteParameter field
                        int ConditionBytes = GetParameterByteNumber(returnValue[imageConditioningFlag]);

                        if (ConditionBytes == 1)
                        {
                            // Skips the ID and one value byte; for example, an entry at index 5
                            // moves the index to 7.
                            imageConditioningFlag = imageConditioningFlag + 2;
                        }
                        else if (ConditionBytes == 2)
                        {
                            imageConditioningFlag = imageConditioningFlag + 3;
                        }
                        else if (ConditionBytes == 3)
                        {
                            // For length-prefixed entries, the byte two past the ID holds the data
                            // length. For example, an ID at 10 with returnValue[12] = 4 moves the
                            // index to 12 + 4 + 1 = 17.
                            imageConditioningFlag = imageConditioningFlag + 2;
                            int pxysize = (int)returnValue[imageConditioningFlag];
                            imageConditioningFlag = imageConditioningFlag + pxysize + 1;
                        }
                        else if (ConditionBytes == 4)
                        {
                            // The index is not advanced here; the loop is left only if the result
                            // setter throws.
                            ImageConditioningResult = ErrorCode.INVALID_IMG_CONDTIONG_ID;
                        }
                    }

                    return;
                }
            }
            else
            {
                // The only failure this method reports for the device call; a reply that parses
                // but lacks some IDs leaves those fields untouched.
                ImageConditioningResult = ErrorCode.FAILED_TO_GET_IMAGE_CONDITIONING_COMMAND;
            }
        }

        private void UpdateImageConditioningCommand(int ItemId)
        {
            int strStart = 5;
            // Uses the same layout as the device reply: the length at byte 3 and entries from byte
            // 5. For length 6 the bound is 9, and entries at 5 and 7 are examined before the index
            // reaches 10.
            int imageConditioningFlag = (int)ImageSettingCommand[3] + 3;
            while (imageConditioningFlag > strStart)
            {
                // Only the first entry carrying this ID is patched; the return below ends the scan
                // once it is found.
                if (ImageSettingCommand[strStart] == ItemId)
                {
                    switch (ItemId)
                    {
                        case (int)ID_CONTRAST_ENHENCEMENT:
                            {
                                ImageSettingCommand[strStart + 1] = (byte)this.ConstrastEnhancementData;
                            }
                            break;
                        case (int)ID_TEX_ENHENCEMENT:
                            {
                                ImageSettingCommand[strStart + 1] = (byte)this.TextEnhancementData;
                            }
                            break;
                        case (int)ID_IMAGE_ROTATION:
                            {
                                ImageSettingCommand[strStart + 1] = (byte)this.ImageRotationData;
                            }
                            break;
                        case (int)ID_SUBSAMPLING:
                            {
                                ImageSettingCommand[strStart + 1] = (byte)this.SubsamplingData;
                            }
                            break;
                        case (int)ID_NOISE_REDUCTION:
                            {
                                ImageSettingCommand[strStart + 1] = (byte)this.NoiseReductionData;
                            }
                            break;
                        case (int)ID_IMAGE_LIGHTING_CORRECTION:
                            {
                                ImageSettingCommand[strStart + 1] = (byte)this.ImageLightingCorrectionData;
                            }
                            break;
                        case (int)ID_BRIGHTNESS:
                            {
                                // Unchecked narrowing cast: a signed brightness of -10 becomes
                                // 246, which the getter maps back to -10 after a device read.
                                ImageSettingCommand[strStart + 1] = (byte)this.BrightnessData;
                                ImageSettingCommand[strStart + 2] = (byte)this.ConstrastData;
                            }
                            break;
                        case (int)ID_COLOR_CONVERSION:
                            {
                                ImageSettingCommand[strStart + 1] = (byte)this.ColorConversionData;
                                ImageSettingCommand[strStart + 2] = (byte)this.ColorConversionBrightnessThresholdData;
                            }
                            break;
                        case (int)ID_OUTPUT_COMPRESSION:
                            {
                                ImageSettingCommand[strStart + 1] = (byte)this.OutputCompressionData;
                                ImageSettingCommand[strStart + 2] = (byte)this.OutputCompressionQualityData;
                            }
                            break;
                        case (int)ID_COLOR_CONVERSION_EX:
                            {
                                ImageSettingCommand[strStart + 1] = (byte)this.ColorConversionExData;
                            }
                            break;
                        case (int)ID_REVERSE_VIDEO:
                            {
                                ImageSettingCommand[strStart + 1] = (byte)this.ReverseVideoData;
                            }
                            break;
                        default:
                            break;
                    }
                    // If no entry matches, the loop simply ends and the buffer is sent unchanged
                    // by the caller.
                    return;
                }

                // Gather the Image Condition information
                // Now get the number of bytes for this ID from the byteParameter field
                int ConditionBytes = GetParameterByteNumber(ImageSettingCommand[strStart]);

                if (ConditionBytes == 1)
                {
                    strStart = strStart + 2;
                }
                else if (ConditionBytes == 2)
                {
                    strStart = strStart + 3;
                }
                else if (ConditionBytes == 3)
                {
                    strStart = strStart + 2;
                    int pxysize = (int)ImageSettingCommand[strStart];
                    strStart = strStart + pxysize + 1;
                }
                else if (ConditionBytes == 4)
                {
                    // As in the read path, the index does not move for this size class, so the
                    // loop ends only through an exception from the result setter.
                    ImageConditioningResult = ErrorCode.INVALID_IMG_CONDTIONG_ID;
                }
            }
        }

        private bool SetImageConditioningValue()
        {
            bool bretval = true;
            // Sends the whole buffer, not only the changed entry, so every entry in it is
            // re-applied on each property change.
            bretval = DllImportWrapper.ITCIMAGER_SetConfigInfo(ImageSettingCommand, SettingCommandSize);
            // Did it fail?
            if (bretval == false)
            {
                // Failed ...
                LastResultData = ErrorCode.FAILED_TO_SET_IMAGE_CONDITIONING_COMMAND;
            }
            return bretval;
        }

        /// <summary>
        /// Inclusive range check used by every setter. It returns true for values from min to max
        /// and throws ArgumentException otherwise, so a rejected value never reaches the field or
        /// the buffer.
        /// </summary>
        private bool TestValues(int value, int min, int max, String PropertieName)
        {
            bool bRet = true;
            if ((value < min) || (value > max))
            {
                // Input values are incorrect
                bRet = false;
                // For example, Brightness set to 150 produces the text Property Name: Brightness,
                // allowed value: -100 - 100, current Value: 150.
                throw new ArgumentException("Invalid Input Exception - Property Name: " + PropertieName + ", allowed value: " + min + " - " + max + ", current Value: " + value);
            }
            return bRet;
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Central failure path: assigning a code stores it and, when the code is negative, picks a
        /// message and throws.
        /// </summary>
        protected int ImageConditioningResult
        {
            get
            {
                return LastResultData;
            }
            set
            {
                LastResultData = value;
                // Codes of zero or above are stored silently and no exception is raised.
                if (LastResultData < 0)
                {
                    switch (LastResultData)
                    {
                        case ErrorCode.FAILED_TO_SET_CONTRAST_ENHENCEMENT:
                            message = "Failed to set Contrast Enhancement value";
                            break;
                        case ErrorCode.FAILED_TO_SET_TEXT_ENHANCEMEMT:
                            message = "Failed to set the Text Enhancement value.";
                            break;
                        case ErrorCode.FAILED_TO_SET_IMAGE_ROTATION:
                            message = "Failed to set the Image Rotation value.";
                            break;
                        case ErrorCode.FAILED_TO_SET_SUBSAMPLING:
                            message = "Failed to set the Subsampling value.";
                            break;
                        case ErrorCode.FAILED_TO_SET_NOISE_REDUCTION:
                            message = "Failed to set the Noise Reduction value.";
                            break;
                        case ErrorCode.FAILED_TO_SET_IMAGE_LIGHTING_CORRECTION:
                            message = "Failed to set the Image Lighting Correction value.";
                            break;
                        case ErrorCode.FAILED_TO_SET_BRIGHTNESS:
                            message = "Failed to set the Brightness value.";
                            break;
                        case ErrorCode.FAILED_TO_SET_COLOR_MODE:
                            message = "Failed to set the Color Mode value.";
                            break;
                        case ErrorCode.FAILED_TO_SET_COLOR_MODE_BRIGHTNESS_THRESHOLD:
                            message = "Failed to set the Color Mode Brightness Threshold value.";
                            break;
                        case ErrorCode.FAILED_TO_SET_OUTPUT_COMPRESSION:
                            message = "Failed to set the Output Compression value.";
                            break;
                        case ErrorCode.FAILED_TO_SET_OUTPUT_COMPRESSION_QUALITY:
                            message = "Failed to set the Output Compression Quality value.";
                            break;
                        case ErrorCode.FAILED_TO_GET_IMAGE_CONDITIONING_COMMAND:
                            message = "Failed to get the image conditioning values.";
                            break;
                        case ErrorCode.FAILED_TO_SET_IMAGE_CONDITIONING_COMMAND:
                            message = "Failed to set the image conditioning values.";
                            break;
                        case ErrorCode.FAILED_TO_SET_IMAGE_CONDITIONING_COMMAND_VERSION:
                            message = "Failed to set the Image Conditioning version.";
                            break;
                        case ErrorCode.FAILED_TO_SET_COLOR_CONVERSION:
                            message = "Failed to set the Color conversion value.";
                            break;
                        case ErrorCode.FAILED_TO_SET_REVERSE_VIDEO:
                            message = "Failed to set the reverse video value.";
                            break;
                        case ErrorCode.INVALID_IMG_CONDTIONG_ID:
                            message = "Invalid Image Conditioning ID.";
                            break;
                        default:
                            // Codes with no fixed text are shown in hexadecimal; for example, -1
                            // prints as FFFFFFFF.
                            message = "Exception in Image Conditioning COM Interface hResult: " + LastResultData.ToString("X");
                            break;
                    }
                    // The stored code stays in LastResultData after the throw, so the getter still
                    // returns it.
                    throw new ImageConditioningException(LastResultData, message);
                }
            }
        }
        #endregion


        
    }

}
