/*
 * Exposes the settings of one of four signature-capture scenarios on the imager, picked by the
 * index given to the constructor. Image-conditioning settings are forwarded to an
 * ImageConditioning object, built from a command buffer that the constructor prepares. Every other
 * setting talks to the device directly: each getter sends a two-byte query through
 * DllImportWrapper.ITCIMAGER_GetConfigInfo, and each setter sends command type, subcommand and
 * parameter bytes through ITCIMAGER_SetConfigInfo. The subcommand is a per-setting base plus the
 * scenario index. Device-call failures are not thrown but written as negative codes into the
 * shared MyHelper.ImgCapResult, which nothing here resets, and a failed read returns the value
 * cached in the matching private field.
 */
using System;
using System.Text;

namespace Intermec.DataCollection2
{
    public class SignatureScenario
    {
        /// <summary>
        /// Scenario number, expected 0 to 3. The constructor maps only these four, and each direct
        /// property adds it to a base subcommand whose neighbouring base lies four higher. So index
        /// 2 with base 0x40 gives 0x42, while index 4 would land on 0x44, the base used by
        /// ScenarioBarcodeIdentifier.
        /// </summary>
        private int ScenarioIndex;
        /// <summary>
        /// Conditioning command bytes, filled by CreateSignatureImageConditioningCommand during
        /// construction and passed with their length to ImageConditioning. Their layout depends on
        /// ImagerCapture.supportColorConversionExOption at that moment.
        /// </summary>
        private byte[] SignatureSettingCommand;
        /// <summary>
        /// Target of the Scenario* conditioning properties, from contrast through output
        /// compression quality. Apart from the color conversion pair, those properties add only the
        /// signature support check.
        /// </summary>
        internal ImageConditioning SignatureImageConditioning;

        /// <summary>
        /// Raw byte written as the enable command's parameter and cast back from byte 2 of the
        /// query reply. The setter hands TestValues the bounds 0 to 2, covering these three
        /// members.
        /// </summary>
        public enum ScenarioEnableType
        {
            Disabled = 0x00,
            Regular = 0x01,
            Framing = 0x02
        }

        /// <summary>
        /// Byte values sent as the barcode identifier parameter. A reply byte not listed here still
        /// casts to this enum, giving an unnamed value rather than an error.
        /// </summary>
        public enum BarcodeIdentifierType
        {
            ID_NULL = 0x00,
            ID_EAN13 = 0x01,
            ID_EAN8 = 0x02,
            ID_UPCA = 0x03,
            ID_UPCE = 0x04,
            ID_ITF = 0x0F,
            ID_128 = 0x17,
            ID_93 = 0x19,
            ID_PDF = 0x21,
            ID_EAN128 = 0x22,
            ID_DATAMATRIX = 0x28,
            ID_QR = 0x29,
            ID_MAXICODE = 0x2A
        }

        /// <summary>
        /// Parameter byte of the focus check command, with 0 to 2 the bounds the setter passes to
        /// TestValues.
        /// </summary>
        public enum FocusType
        {
            Disabled = 0x00,
            Medium = 0x01,
            High = 0x02
        }

        /// <summary>
        /// Parameter byte of the automatic correction command. Both equals HorizontalOnly and
        /// VerticalOnly combined bitwise (0x01 | 0x02 = 0x03), and the setter passes bounds 0 to 3.
        /// </summary>
        public enum AutomaticCorrectionType
        {
            Disabled = 0x00,
            HorizontalOnly = 0x01,
            VerticalOnly = 0x02,
            Both = 0x03
        }

        /// <summary>
        /// Parameter byte of the projective mapping resolution command; the setter passes bounds 0
        /// to 5.
        /// </summary>
        public enum ProjectiveMappingResolutionType
        {
            Disabled = 0x00,
            Automatic = 0x01,
            Fixed_1Pixel = 0x02,
            Fixed_2Pixels = 0x03,
            Fixed_3Pixels = 0x04,
            Fixed_4Pixels = 0x05
        }

        /// <summary>
        /// The local pgValue switch and the switch inside CreateSignatureImageConditioningCommand
        /// both map indices 0 to 3 onto 0xC4 to 0xC7. That keeps the selector pair given to
        /// ImageConditioning equal to bytes 0 and 1 of the command buffer. An index outside 0 to 3
        /// matches no case and leaves pgValue, and byte 1, at 0.
        /// </summary>
        public SignatureScenario(int Idx)
        {
            this.ScenarioIndex = Idx;
            int cmdSize = 0;
            // Same command type byte as byte 0 of every command built in this class.
            byte pgSelect = 0x76;
            byte pgValue = 0;

            switch (Idx)
            {
                case 0:
                    pgValue = 0xC4;
                    break;
                case 1:
                    pgValue = 0xC5;
                    break;
                case 2:
                    pgValue = 0xC6;
                    break;
                case 3:
                    pgValue = 0xC7;
                    break;
            }

            // Must run before ImageConditioning is constructed. It allocates
            // SignatureSettingCommand and returns its length through cmdSize, and the next line
            // reads both.
            CreateSignatureImageConditioningCommand(Idx, ref cmdSize);
            this.SignatureImageConditioning = new ImageConditioning(this.SignatureSettingCommand, cmdSize, pgSelect, pgValue);
            
        }

        /// <summary>
        /// Builds the conditioning command in one of two fixed layouts: 28 bytes when the extended
        /// color conversion option is supported, 26 bytes otherwise. The 26-byte form equals the
        /// first 26 bytes of the longer one except for byte 3. Bytes 0 and 1 follow the same
        /// command type and subcommand scheme as the constructor.
        /// </summary>
        private void CreateSignatureImageConditioningCommand(int Idx, ref int CommandSize)
        {
            try
            {
                // Read only when the buffer is built; ScenarioColorConversion and
                // ScenarioColorConversionEx check the same flag again on each set.
                if (ImagerCapture.supportColorConversionExOption)
                {
                    CommandSize = 28;
                    SignatureSettingCommand = new byte[CommandSize];
                    SignatureSettingCommand[0] = 0x76;

                    // Subcommand byte: 0xC4 plus the scenario index, for indices 0 to 3.
                    switch (Idx)
                    {
                        case 0:
                            SignatureSettingCommand[1] = 0xC4;
                            break;
                        case 1:
                            SignatureSettingCommand[1] = 0xC5;
                            break;
                        case 2:
                            SignatureSettingCommand[1] = 0xC6;
                            break;
                        case 3:
                            SignatureSettingCommand[1] = 0xC7;
                            break;
                    }

                    SignatureSettingCommand[2] = 0x00;
                    SignatureSettingCommand[3] = 0x18;
                    SignatureSettingCommand[4] = 0x00;
                    SignatureSettingCommand[5] = 0x01;
                    SignatureSettingCommand[6] = 0x00;
                    SignatureSettingCommand[7] = 0x02;
                    SignatureSettingCommand[8] = 0x00;
                    SignatureSettingCommand[9] = 0x03;
                    SignatureSettingCommand[10] = 0x00;
                    SignatureSettingCommand[11] = 0x05;
                    SignatureSettingCommand[12] = 0x00;
                    SignatureSettingCommand[13] = 0x07;
                    SignatureSettingCommand[14] = 0x00;
                    SignatureSettingCommand[15] = 0x09;
                    SignatureSettingCommand[16] = 0x00;
                    SignatureSettingCommand[17] = 0x40;
                    SignatureSettingCommand[18] = 0x00;
                    SignatureSettingCommand[19] = 0x00;
                    SignatureSettingCommand[20] = 0x41;
                    SignatureSettingCommand[21] = 0x00;
                    SignatureSettingCommand[22] = 0x00;
                    SignatureSettingCommand[23] = 0x42;
                    SignatureSettingCommand[24] = 0x00;
                    SignatureSettingCommand[25] = 0x00;
                    SignatureSettingCommand[26] = 0x0A;
                    SignatureSettingCommand[27] = 0x00;
                }
                else
                {
                    // Layout used without the extended color conversion option; ImageConditioning
                    // then receives a CommandSize of 26.
                    CommandSize = 26;
                    SignatureSettingCommand = new byte[CommandSize];
                    SignatureSettingCommand[0] = 0x76;

                    switch (Idx)
                    {
                        case 0:
                            SignatureSettingCommand[1] = 0xC4;
                            break;
                        case 1:
                            SignatureSettingCommand[1] = 0xC5;
                            break;
                        case 2:
                            SignatureSettingCommand[1] = 0xC6;
                            break;
                        case 3:
                            SignatureSettingCommand[1] = 0xC7;
                            break;
                    }

                    SignatureSettingCommand[2] = 0x00;
                    SignatureSettingCommand[3] = 0x16;
                    SignatureSettingCommand[4] = 0x00;
                    SignatureSettingCommand[5] = 0x01;
                    SignatureSettingCommand[6] = 0x00;
                    SignatureSettingCommand[7] = 0x02;
                    SignatureSettingCommand[8] = 0x00;
                    SignatureSettingCommand[9] = 0x03;
                    SignatureSettingCommand[10] = 0x00;
                    SignatureSettingCommand[11] = 0x05;
                    SignatureSettingCommand[12] = 0x00;
                    SignatureSettingCommand[13] = 0x07;
                    SignatureSettingCommand[14] = 0x00;
                    SignatureSettingCommand[15] = 0x09;
                    SignatureSettingCommand[16] = 0x00;
                    SignatureSettingCommand[17] = 0x40;
                    SignatureSettingCommand[18] = 0x00;
                    SignatureSettingCommand[19] = 0x00;
                    SignatureSettingCommand[20] = 0x41;
                    SignatureSettingCommand[21] = 0x00;
                    SignatureSettingCommand[22] = 0x00;
                    SignatureSettingCommand[23] = 0x42;
                    SignatureSettingCommand[24] = 0x00;
                    SignatureSettingCommand[25] = 0x00;
                }
            }
            catch (Exception ex)
            {
                // Exceptions stop here and are not passed on. Construction then goes on with
                // whatever CommandSize and SignatureSettingCommand held when the exception
                // occurred.
                String m = ex.Message;
            }
        }

        /// <summary>
        /// Like each conditioning property below it, this sets ImgCapResult to -9999 when signature
        /// capture data is unsupported, but still reads or writes the ImageConditioning value.
        /// Callers learn of the condition only by inspecting ImgCapResult.
        /// </summary>
        public ImageConditioning.ContrastEnhancementValue ScenarioContrastEnhancement
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                return (this.SignatureImageConditioning.ContrastEnhancement);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                this.SignatureImageConditioning.ContrastEnhancement = value;
            }
        }

        /// <summary>
        /// Same support-flag-then-forward pattern as ScenarioContrastEnhancement, for text
        /// enhancement.
        /// </summary>
        public ImageConditioning.TextEnhancementValue ScenarioTextEnhancement
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                return (this.SignatureImageConditioning.TextEnhancement);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                this.SignatureImageConditioning.TextEnhancement = value;
            }
        }

        /// <summary>
        /// Forwards image rotation to ImageConditioning after the support check; no rotation value
        /// is checked in this class.
        /// </summary>
        public ImageConditioning.ImageRotationValue ScenarioImageRotation
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                return (this.SignatureImageConditioning.ImageRotation);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                this.SignatureImageConditioning.ImageRotation = value;
            }
        }

        /// <summary>
        /// Plain int with no bounds checked in this class; any range rule lies in
        /// ImageConditioning.
        /// </summary>
        public int ScenarioNoiseReduction
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                return (this.SignatureImageConditioning.NoiseReduction);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                this.SignatureImageConditioning.NoiseReduction = value;
            }
        }

        /// <summary>
        /// Forwards lighting correction after the same support check.
        /// </summary>
        public ImageConditioning.ImageLightingCorrectionValue ScenarioImageLightingCorrection
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                return (this.SignatureImageConditioning.ImageLightingCorrection);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                this.SignatureImageConditioning.ImageLightingCorrection = value;
            }
        }

        /// <summary>
        /// Exposed as reverse image but backed by ImageConditioning.ReverseVideo.
        /// </summary>
        public ImageConditioning.ReverseVideoValue ScenarioReverseImage
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                return (this.SignatureImageConditioning.ReverseVideo);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                this.SignatureImageConditioning.ReverseVideo = value;
            }
        }

        /// <summary>
        /// Plain int like ScenarioNoiseReduction; this class applies no bounds.
        /// </summary>
        public int ScenarioBrightness
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                return (this.SignatureImageConditioning.Brightness);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                this.SignatureImageConditioning.Brightness = value;
            }
        }

        /// <summary>
        /// The -9999 flag does not stop the write to ColorConversion or the extended-setting update
        /// that follows.
        /// </summary>
        public ImageConditioning.ColorConversionValue ScenarioColorConversion
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                return (this.SignatureImageConditioning.ColorConversion);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                this.SignatureImageConditioning.ColorConversion = value;
                // Changing the basic color conversion also overwrites the extended setting.
                // None maps to NoColorConversion, and anything else maps to
                // Grayscale. So ScenarioColorConversionEx must be set after this property, or its
                // value is replaced.
                if (ImagerCapture.supportColorConversionExOption)
                {
                    if (value == ImageConditioning.ColorConversionValue.None)
                    {
                        this.SignatureImageConditioning.ColorConversionEx = ImageConditioning.ColorConversionExValue.NoColorConversion;
                    }
                    else
                    {
                        this.SignatureImageConditioning.ColorConversionEx = ImageConditioning.ColorConversionExValue.Grayscale;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other conditioning properties, this does no signature support check. The
        /// getter always returns the stored value. The setter drops the value without setting any
        /// error code when the extended option is unsupported.
        /// </summary>
        public ImageConditioning.ColorConversionExValue ScenarioColorConversionEx
        {
            get
            {
                return (this.SignatureImageConditioning.ColorConversionEx);
            }
            set
            {
                if (ImagerCapture.supportColorConversionExOption)
                {
                    this.SignatureImageConditioning.ColorConversionEx = value;
                }
            }
        }

        /// <summary>
        /// Forwards the brightness threshold used by color conversion after the support check.
        /// </summary>
        public ImageConditioning.ColorConversionBrightnessThresholdValue ScenarioColorConversionBrightnessThreshold
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                return (this.SignatureImageConditioning.ColorConversionBrightnessThreshold);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                this.SignatureImageConditioning.ColorConversionBrightnessThreshold = value;
            }
        }

        /// <summary>
        /// Forwards the output compression kind after the support check.
        /// </summary>
        public ImageConditioning.OutputCompressionValue ScenarioOutputCompression
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                return (this.SignatureImageConditioning.OutputCompression);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                this.SignatureImageConditioning.OutputCompression = value;
            }
        }

        /// <summary>
        /// Plain int quality; this class applies no bounds, so any range is enforced, if at all, in
        /// ImageConditioning.
        /// </summary>
        public int ScenarioOutputCompressionQuality
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                return (this.SignatureImageConditioning.OutputCompressionQuality);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                this.SignatureImageConditioning.OutputCompressionQuality = value;
            }
        }

        /// <summary>
        /// Last enable state read from the device. It is returned unchanged when a query fails, and
        /// holds Disabled until a read succeeds.
        /// </summary>
        private ScenarioEnableType _EnableType;
        /// <summary>
        /// Reads and writes the scenario's enable state on the device with subcommand 0x40 plus the
        /// index. Reads use error code -310 and writes -311.
        /// </summary>
        public ScenarioEnableType ScenarioEnable
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                // A query carries only the command type and subcommand; the reply lands in
                // oResponse, with its length in oResponseSize.
                byte[] tempCommand = new byte[2];
                byte pgValue = (byte)(0x40 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                // Fixed 200-byte reply buffer, the same as in every query in this class.
                byte[] oResponse = new byte[200];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    // The value sits in byte 2 of the reply, after two leading bytes.
                    // oResponseSize is not checked for one-byte settings, so a shorter reply still
                    // yields whatever byte 2 holds.
                    this._EnableType = (ScenarioEnableType)oResponse[2];
                }
                else
                {
                    // A device failure overwrites any -9999 set above, and the getter then returns
                    // the cached _EnableType.
                    MyHelper.ImgCapResult = -310;
                }

                return (this._EnableType);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                // TestValues receives the value, the bounds 0 and 2, and the property name; the
                // command is built and sent after it returns.
                MyHelper.TestValues((int)value, 0, 2, "ScenarioEnable");

                int tempCommandSize = 3; //CommandType + SubCommand + 1 parameter byte
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x40 + this.ScenarioIndex); //SubCommand
                tempCommand[2] = (byte)value; //Parameter

                // The length passed is the number of command bytes, three here.
                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    // Failure only records -311. The setter caches nothing, so the next read
                    // queries the device again.
                    MyHelper.ImgCapResult = -311;
                } 
            }
        }


        /// <summary>
        /// Last identifier read; kept on a failed query, ID_NULL until a read succeeds.
        /// </summary>
        private BarcodeIdentifierType _BarcodeIdentifier;
        public BarcodeIdentifierType ScenarioBarcodeIdentifier
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x44, so scenarios 0 to 3 use 0x44 to 0x47.
                byte pgValue = (byte)(0x44 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    // Cast without checking that the byte is a defined member.
                    this._BarcodeIdentifier = (BarcodeIdentifierType)oResponse[2];
                }
                else
                {
                    MyHelper.ImgCapResult = -302;
                }

                return (this._BarcodeIdentifier);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                // Bounds 0 to 74 go to TestValues; error codes are -302 for reads and -303 for
                // writes.
                MyHelper.TestValues((int)value, 0, 74, "ScenarioBarcodeIdentifier");

                int tempCommandSize = 3; //CommandType + SubCommand + 1 parameter byte
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x44 + this.ScenarioIndex); //SubCommand
                tempCommand[2] = (byte)value; //Parameter

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -303;
                } 
            }
        }

        /// <summary>
        /// Last length read; kept when a query fails or the reply is not 4 bytes.
        /// </summary>
        private int _BarcodeLength;
        public int ScenarioBarcodeLength
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x80; the reply carries a two-byte value.
                byte pgValue = (byte)(0x80 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];
                byte[] oData = new byte[2];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    // Two-byte settings are accepted only when the reply is exactly 4 bytes. Any
                    // other size leaves the cached value unchanged and sets no error code.
                    if (oResponseSize == 4)
                    {
                        // Reply bytes 2 and 3 carry the value high byte first.
                        oData[0] = oResponse[2];
                        oData[1] = oResponse[3];

                        if (BitConverter.IsLittleEndian)
                        {
                            // The reversal puts the low byte first so ToUInt16 reads it correctly
                            // on a little-endian host. For example, reply bytes 0x01 0x2C become
                            // {0x2C, 0x01}, giving 300.
                            Array.Reverse(oData);
                        }

                        // Read unsigned, so the result lies between 0 and 65535, the same bounds
                        // the setter passes.
                        this._BarcodeLength = (int)BitConverter.ToUInt16(oData, 0);
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -304;
                }

                return (this._BarcodeLength);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                MyHelper.TestValues((int)value, 0, 65535, "ScenarioBarcodeLength");

                int tempCommandSize = 4; //CommandType + SubCommand + 2 parameter bytes
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x80 + this.ScenarioIndex); //SubCommand
                // GetBytes(int) yields four bytes in host order. After the reversal on a
                // little-endian host they run high byte first, so indexes 2 and 3 hold the low 16
                // bits. For 300 (0x0000012C), {0x2C,0x01,0x00,0x00} becomes {0x00,0x00,0x01,0x2C},
                // sending 0x01 then 0x2C.
                byte[] data = BitConverter.GetBytes(value);
                if (BitConverter.IsLittleEndian)
                {
                    System.Array.Reverse(data);
                }
                // Only the low 16 bits are sent; data[0] and data[1] are not used.
                tempCommand[2] = data[2];
                tempCommand[3] = data[3];

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -305;
                } 
            }
        }

        /// <summary>
        /// Last mask read from the device; null until a query succeeds.
        /// </summary>
        private string _BarcodeMask;
        public string ScenarioBarcodeMask
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0xC0, so scenarios 0 to 3 use 0xC0 to 0xC3, just below the 0xC4 block used
                // for image conditioning.
                byte pgValue = (byte)(0xC0 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    // Reply layout read here: byte 3 holds the text length, and the ASCII text
                    // starts at byte 4. Byte 2 is not read, mirroring the setter, which writes
                    // 0x00 there.
                    int stringLength = (int)oResponse[3];
                    ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                    // Exactly stringLength bytes are decoded; no terminator is looked for.
                    this._BarcodeMask = asciiEncoding.GetString(oResponse, 4, stringLength);

                }
                else
                {
                    // On failure the earlier mask is returned, which is null if no read has
                    // succeeded yet.
                    MyHelper.ImgCapResult = -306;
                }

                return (this._BarcodeMask);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                // value.Length is read on this line, so a null mask throws NullReferenceException
                // before any command is built. The length goes to TestValues with bounds 0 to 26.
                MyHelper.TestValues((int)value.Length, 0, 26, "ScenarioBarcodeMask");

                // A 255-byte buffer is far more than the 4 + 26 bytes a mask within the checked
                // bounds needs. Only the first index bytes are sent, so the unused tail does not
                // matter.
                byte[] tempCommand = new byte[255]; //CommandType + SubCommand + 2 parameter bytes + String
                int index = 0;
                tempCommand[index++] = 0x76; //CommandType
                tempCommand[index++] = (byte)(0xC0 + this.ScenarioIndex); //SubCommand

                int maskLength = value.Length;
                byte[] parameter = new byte[maskLength];
                System.Text.ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                // The array allocated on the line above is replaced here by the encoder's result.
                // ASCIIEncoding turns characters outside ASCII into '?'.
                parameter = asciiEncoding.GetBytes(value);

                // Two-byte length field: a 0 high byte, then the character count. For example,
                // mask "ABC" on scenario 0 sends 0x76, 0xC0, 0x00, 0x03, 'A', 'B', 'C', seven
                // bytes in all.
                tempCommand[index++] = 0x00;
                tempCommand[index++] = (byte)(maskLength);

                for (int idx = 0; idx < maskLength; idx++)
                {
                    tempCommand[index++] = parameter[idx];
                }

                // index now equals 4 plus the mask length, the exact number of bytes filled.
                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, index);
                if (!result)
                {
                    MyHelper.ImgCapResult = -307;
                }

                parameter = null;
                asciiEncoding = null;
            }
        }

        /// <summary>
        /// Last width read; kept when a query fails or the reply is not 4 bytes.
        /// </summary>
        private int _BarcodeWidth;
        public int ScenarioBarcodeWidth
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x94; decoding follows ScenarioBarcodeLength, with error codes -308 and
                // -309.
                byte pgValue = (byte)(0x94 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];
                byte[] oData = new byte[2];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    // Same exact-4-byte rule as ScenarioBarcodeLength; other sizes are ignored
                    // silently.
                    if (oResponseSize == 4)
                    {
                        oData[0] = oResponse[2];
                        oData[1] = oResponse[3];

                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(oData);
                        }

                        // Unsigned, 0 to 65535.
                        this._BarcodeWidth = (int)BitConverter.ToUInt16(oData, 0);
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -308;
                }

                return (this._BarcodeWidth);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                // Bounds 0 to 65535, the range a two-byte unsigned field can carry.
                MyHelper.TestValues((int)value, 0, 65535, "ScenarioBarcodeWidth");

                int tempCommandSize = 4; //CommandType + SubCommand + 2 parameter bytes
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x94 + this.ScenarioIndex); //SubCommand
                // Same big-endian packing as ScenarioBarcodeLength: only the low 16 bits reach
                // bytes 2 and 3.
                byte[] data = BitConverter.GetBytes(value);
                if (BitConverter.IsLittleEndian)
                {
                    System.Array.Reverse(data);
                }
                tempCommand[2] = data[2];
                tempCommand[3] = data[3];

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -309;
                } 
            }
        }

        /// <summary>
        /// Last height read; kept when a query fails or the reply is not 4 bytes.
        /// </summary>
        private int _BarcodeHeight;
        public int ScenarioBarcodeHeight
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x98; error codes are -300 for reads and -301 for writes.
                byte pgValue = (byte)(0x98 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];
                byte[] oData = new byte[2];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    // Replies of any length other than 4 leave _BarcodeHeight unchanged and set no
                    // error code.
                    if (oResponseSize == 4)
                    {
                        oData[0] = oResponse[2];
                        oData[1] = oResponse[3];

                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(oData);
                        }

                        // Unsigned, 0 to 65535.
                        this._BarcodeHeight = (int)BitConverter.ToUInt16(oData, 0);
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -300;
                }

                return (this._BarcodeHeight);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                MyHelper.TestValues((int)value, 0, 65535, "ScenarioBarcodeHeight");

                int tempCommandSize = 4; //CommandType + SubCommand + 2 parameter bytes
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x98 + this.ScenarioIndex); //SubCommand
                // Same packing as the other two-byte setters: the low 16 bits, high byte first.
                byte[] data = BitConverter.GetBytes(value);
                if (BitConverter.IsLittleEndian)
                {
                    System.Array.Reverse(data);
                }
                tempCommand[2] = data[2];
                tempCommand[3] = data[3];

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -301;
                    
                }  
            }
        }

        /// <summary>
        /// Last horizontal offset read; signed, unlike the size fields.
        /// </summary>
        private int _HorizontalOffset;
        public int ScenarioHorizontalOffset
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x84; error codes are -314 and -315.
                byte pgValue = (byte)(0x84 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];
                byte[] oData = new byte[2];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    if (oResponseSize == 4)
                    {
                        oData[0] = oResponse[2];
                        oData[1] = oResponse[3];

                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(oData);
                        }

                        // Read as a signed Int16, so reply bytes 0xFF 0xFE give -2.
                        this._HorizontalOffset = (int)BitConverter.ToInt16(oData, 0);
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -314;
                }

                return (this._HorizontalOffset);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                // Symmetric bounds from -32767 to 32767.
                MyHelper.TestValues((int)value, -32767, 32767, "ScenarioHorizontalOffset");

                int tempCommandSize = 4; //CommandType + SubCommand + 2 parameter bytes
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x84 + this.ScenarioIndex); //SubCommand
                // A negative value's low two bytes carry its two's complement. -2 is 0xFFFFFFFE,
                // which sends 0xFF 0xFE, and the getter's ToInt16 turns that back into -2.
                byte[] data = BitConverter.GetBytes(value);
                if (BitConverter.IsLittleEndian)
                {
                    System.Array.Reverse(data);
                }
                tempCommand[2] = data[2];
                tempCommand[3] = data[3];

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -315;
                }  
            }
        }

        /// <summary>
        /// Last vertical offset read; signed like the horizontal offset.
        /// </summary>
        private int _VerticalOffset;
        public int ScenarioVerticalOffset
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x88; error codes are -320 and -321.
                byte pgValue = (byte)(0x88 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];
                byte[] oData = new byte[2];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    if (oResponseSize == 4)
                    {
                        oData[0] = oResponse[2];
                        oData[1] = oResponse[3];

                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(oData);
                        }

                        // Signed Int16 decode, the same as ScenarioHorizontalOffset.
                        this._VerticalOffset = (int)BitConverter.ToInt16(oData, 0);
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -320;
                }

                return (this._VerticalOffset);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                MyHelper.TestValues((int)value, -32767, 32767, "ScenarioVerticalOffset");

                int tempCommandSize = 4; //CommandType + SubCommand + 2 parameter bytes
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x88 + this.ScenarioIndex); //SubCommand
                // Two's-complement low 16 bits, high byte first, as in ScenarioHorizontalOffset.
                byte[] data = BitConverter.GetBytes(value);
                if (BitConverter.IsLittleEndian)
                {
                    System.Array.Reverse(data);
                }
                tempCommand[2] = data[2];
                tempCommand[3] = data[3];

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -321;
                }  
            }
        }

        /// <summary>
        /// Last area width read; kept when a query fails or the reply is not 4 bytes.
        /// </summary>
        private int _AreaWidth;
        public int ScenarioAreaWidth
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x8C; error codes are -206 and -207, outside the -300 range the other
                // direct settings use.
                byte pgValue = (byte)(0x8C + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];
                byte[] oData = new byte[2];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    if (oResponseSize == 4)
                    {
                        oData[0] = oResponse[2];
                        oData[1] = oResponse[3];

                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(oData);
                        }

                        // Unsigned, 0 to 65535.
                        this._AreaWidth = (int)BitConverter.ToUInt16(oData, 0);
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -206;
                }

                return (this._AreaWidth);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                MyHelper.TestValues((int)value, 0, 65535, "ScenarioAreaWidth");

                int tempCommandSize = 4; //CommandType + SubCommand + 2 parameter bytes
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x8C + this.ScenarioIndex); //SubCommand
                // Low 16 bits sent high byte first.
                byte[] data = BitConverter.GetBytes(value);
                if (BitConverter.IsLittleEndian)
                {
                    System.Array.Reverse(data);
                }
                tempCommand[2] = data[2];
                tempCommand[3] = data[3];

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -207;
                }  
            }
        }

        /// <summary>
        /// Last area height read; kept when a query fails or the reply is not 4 bytes.
        /// </summary>
        private int _AreaHeight;
        public int ScenarioAreaHeight
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x90; error codes are -204 and -205.
                byte pgValue = (byte)(0x90 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];
                byte[] oData = new byte[2];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    if (oResponseSize == 4)
                    {
                        oData[0] = oResponse[2];
                        oData[1] = oResponse[3];

                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(oData);
                        }

                        // Unsigned, 0 to 65535.
                        this._AreaHeight = (int)BitConverter.ToUInt16(oData, 0);
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -204;
                }

                return (this._AreaHeight);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                MyHelper.TestValues((int)value, 0, 65535, "ScenarioAreaHeight");

                int tempCommandSize = 4; //CommandType + SubCommand + 2 parameter bytes
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x90 + this.ScenarioIndex); //SubCommand
                // Low 16 bits sent high byte first.
                byte[] data = BitConverter.GetBytes(value);
                if (BitConverter.IsLittleEndian)
                {
                    System.Array.Reverse(data);
                }
                tempCommand[2] = data[2];
                tempCommand[3] = data[3];

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -205;
                }  
            }
        }

        /// <summary>
        /// Last correction mode read; Disabled until a query succeeds.
        /// </summary>
        private AutomaticCorrectionType _AutomaticCorrection;
        public AutomaticCorrectionType ScenarioAutomaticCorrection
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x54; error codes are -208 and -209. A one-byte reply value is taken from
                // byte 2.
                byte pgValue = (byte)(0x54 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    // Cast without checking against the four defined members.
                    this._AutomaticCorrection = (AutomaticCorrectionType)oResponse[2];
                }
                else
                {
                    MyHelper.ImgCapResult = -208;
                }

                return (this._AutomaticCorrection);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                // Bounds 0 to 3 match Disabled through Both.
                MyHelper.TestValues((int)value, 0, 3, "ScenarioAutomaticCorrection");

                int tempCommandSize = 3; //CommandType + SubCommand + 1 parameter byte
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x54 + this.ScenarioIndex); //SubCommand
                tempCommand[2] = (byte)value; //Parameter

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -209;
                } 
            }
        }

        /// <summary>
        /// Last focus check mode read; Disabled until a query succeeds.
        /// </summary>
        private FocusType _FocusCheck;
        public FocusType ScenarioFocusCheck
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x48; error codes are -312 and -313.
                byte pgValue = (byte)(0x48 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    this._FocusCheck = (FocusType)oResponse[2];
                }
                else
                {
                    MyHelper.ImgCapResult = -312;
                }

                return (this._FocusCheck);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                // Bounds 0 to 2 match the three FocusType members.
                MyHelper.TestValues((int)value, 0, 2, "ScenarioFocusCheck");

                int tempCommandSize = 3; //CommandType + SubCommand + 1 parameter byte
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x48 + this.ScenarioIndex); //SubCommand
                tempCommand[2] = (byte)value; //Parameter

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -313;
                } 
            }
        }

        /// <summary>
        /// Last ratio check value read, a plain int taken from one reply byte.
        /// </summary>
        private int _ImageRatioCheck;
        public int ScenarioImageRatioCheck
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x50; error codes are -316 and -317.
                byte pgValue = (byte)(0x50 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    // One unsigned byte, so reads range from 0 to 255.
                    this._ImageRatioCheck = (int)oResponse[2];
                }
                else
                {
                    MyHelper.ImgCapResult = -316;
                }

                return (this._ImageRatioCheck);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                // Bounds 0 to 100 fit in the single parameter byte.
                MyHelper.TestValues((int)value, 0, 100, "ScenarioImageRatioCheck");

                int tempCommandSize = 3; //CommandType + SubCommand + 1 parameter byte
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x50 + this.ScenarioIndex); //SubCommand
                tempCommand[2] = (byte)value; //Parameter

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -317;
                } 
            }
        }

        /// <summary>
        /// Last projective mapping resolution read; Disabled until a query succeeds.
        /// </summary>
        private ProjectiveMappingResolutionType _ProjectiveMappingResolution;
        public ProjectiveMappingResolutionType ScenarioProjectiveMappingResolution
        {
            get
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                byte[] tempCommand = new byte[2];
                // Base 0x60; error codes are -318 and -319.
                byte pgValue = (byte)(0x60 + this.ScenarioIndex);
                tempCommand[0] = 0x76;
                tempCommand[1] = pgValue;

                int oResponseSize = 0;
                byte[] oResponse = new byte[200];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(tempCommand, tempCommand.Length, oResponse, ref oResponseSize))
                {
                    this._ProjectiveMappingResolution = (ProjectiveMappingResolutionType)oResponse[2];
                }
                else
                {
                    MyHelper.ImgCapResult = -318;
                }

                return (this._ProjectiveMappingResolution);
            }
            set
            {
                if (!ImagerCapture.SupportSigatureCaptureData) MyHelper.ImgCapResult = -9999;
                // Bounds 0 to 5 match Disabled through Fixed_4Pixels.
                MyHelper.TestValues((int)value, 0, 5, "ScenarioProjectiveMappingResolution");

                int tempCommandSize = 3; //CommandType + SubCommand + 1 parameter byte
                byte[] tempCommand = new byte[tempCommandSize];
                tempCommand[0] = 0x76; //CommandType
                tempCommand[1] = (byte)(0x60 + this.ScenarioIndex); //SubCommand
                tempCommand[2] = (byte)value; //Parameter

                bool result = DllImportWrapper.ITCIMAGER_SetConfigInfo(tempCommand, tempCommandSize);
                if (!result)
                {
                    MyHelper.ImgCapResult = -319;
                } 
            }
        }

    }
}
