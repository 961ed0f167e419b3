using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Intermec.DataCollection2;
using System.Threading;
using System.IO;
using System.Xml;


namespace Intermec.DataCollection2
{

	/// <summary>
	/// This enables the ImagerCapture to raise events and be composed with the control container's event system.
	/// </summary>
	public class ImagerCapture : PictureBox, System.ComponentModel.ISupportInitialize
	{
#region Private Constants
        // *******************************************************
        // Error Code defination
        // *******************************************************
        // Local error code define in ITCImage4.dll
		const UInt32 DOCCAP_EVENT = 0x50;
		/// <summary>
		/// DOCCAP_EVENT and these two are compared with the first two bytes of an IMAGE_ISCP_EVENT
		/// payload in WaitForImageEventData. Byte 0 equal to DOCCAP_EVENT with byte 1 equal to the
		/// failure value raises Guidance. Byte 0 equal to DOCCAP_EVENT with byte 1 equal to the
		/// success value raises DocumentCapture with an empty file name.
		/// </summary>
		const UInt32 DOCCAP_FAILURE_EVENT = 0xc3;
		const UInt32 DOCCAP_SUCCESS_EVENT = 0xc5;
        /// <summary>
        /// Used twice. As byte 0 of an IMAGE_ISCP_EVENT payload, paired with
        /// IMAGE_CONDITIONING_ERROR_FID in byte 1, it selects the conditioning-error branch. It is
        /// also the group byte of the two-byte query that GetImageConditioningVersion sends with
        /// field 0x80.
        /// </summary>
        const UInt32 IMAGE_CONDITIONING_ERROR_GID = 0x20;
        const UInt32 IMAGE_CONDITIONING_ERROR_FID = 0xC1;

        // RapiDoc error code define
        const Int32 SUCCESS = 0;
        const UInt32 E_ITCADC_RESPONSE_TOO_BIG = 0xC104001B;
        const UInt32 E_ACCESSDENIED = 0x80070005;
        const UInt32 E_ITCADC_DISABLED_BY_DEVICE_MENAGEMENT = 0xC1600013;
        /// <summary>
        /// ReadImagerData compares the message type from ITCIMAGER_GetVideoMessage with this value.
        /// Only a match counts as a new frame; any other message type is read and then ignored,
        /// without touching pictureSize or the PictureBox.
        /// </summary>
        const UInt32 MSG_IMAGE_READY = 0x401;
        // Function not support in device.
        const UInt32 NOT_SUPPORT = 0x83;
        // *******************************************************
        // End of Error Code defination
        // *******************************************************

		internal const string DEFAULT_SOURCE = "default";
		/// <summary>
		/// ImgCapInit accepts only this string or DEFAULT_SOURCE, compared with exact,
		/// case-sensitive string equality. DEFAULT_SOURCE opens the port named any@1, while CAMERA
		/// is passed to ITCIMAGER_Open as the port name itself. Camera-only members such as
		/// ViewFinderEnable, SetViewFinderCoordinates and the focus method setter test
		/// CurrentImageSource against this value.
		/// </summary>
		internal const string CAMERA = "Camera";
		private const Int32 RESERVED_FILE_LENGTH = 4;
#endregion
        // *******************************************************
        // begin of defined capture event
        // *******************************************************
        private event SnapShotEventHandler SnapShotCaptureEvent;
        /// <summary>
        /// Private backing delegates for the public events further down. The event worker thread
        /// tests a delegate for null before it builds the matching args object. The UI-thread
        /// handler (DocCaptureInfo, ErrorInfo and so on) tests it again before raising, because a
        /// subscriber can be removed between the two checks.
        /// </summary>
        private event SignatureCaptureEvenHandler SignatureCaptureEvent;
        private event DocumentCaptureEventHandler DocumentCaptureEvent;
        private event ErrorEventHandler ErrorEvent;
        private event GuidanceEventHandler GuideEvent;
        // *******************************************************
        // End of defined capture event
        // *******************************************************

        // *******************************************************
        // Define class instance variable and data fields
        // *******************************************************
        public SignatureScenario SignatureScenario1;
        /// <summary>
        /// SignatureScenario1 through SignatureScenario4 stay null unless ImgCapInit finds
        /// signature capture supported. In that case it creates them with indexes 0 to 3, and that
        /// index chooses which background image each scenario loads in its constructor.
        /// </summary>
        public SignatureScenario SignatureScenario2;
        public SignatureScenario SignatureScenario3;
        public SignatureScenario SignatureScenario4;
		/// <summary>
		/// Created on the thread that runs the constructor, so that thread owns its window handle.
		/// Every hand-off from the video and event worker threads goes through FormsCtrl.Invoke,
		/// which blocks the worker until the delegate has run on the owning thread. That thread
		/// must therefore keep pumping messages, or both workers stop in Invoke.
		/// </summary>
		internal Control FormsCtrl;
		// This thread is used to read back image capture event data and construct class objects for post event notification.
        Thread EventWorkerThread;
		// HRESULT handler of current instance.
		private Int32 _InstanceHandle;
		// This thread is used to read back image data read with ITCIMAGER_GetImageBuffer2 and update PicutureBox.
		private Thread VideoWorkerThread;
		// Image Settng for Video
		private byte[] VideoImageSettingCommand;
		/// <summary>
		/// Wraps VideoImageSettingCommand with get command 0x6A and sub-command 0xC0. It is
		/// assigned only when SupportSnapShot is true during ImgCapInit and stays null otherwise,
		/// and every Video* conditioning property reads or writes through it.
		/// </summary>
		private ImageConditioning VideoImageConditioning;
		// Image Settng for Video
		private byte[] SnapShotImageSettingCommand;
		/// <summary>
		/// Same arrangement for still images: built from SnapShotImageSettingCommand with
		/// sub-command 0xC1, and left null when snapshot support was not found at construction.
		/// </summary>
		private ImageConditioning SnapShotImageConditioning;
		// Image Settng for MDI
		private byte[] DocCapImageSettingCommand;
		/// <summary>
		/// Document-capture counterpart, built from DocCapImageSettingCommand with get command 0x77
		/// and sub-command 0xC0. It is assigned only when SupportDocumentCapture is true, and the
		/// Document* conditioning properties act on it.
		/// </summary>
		private ImageConditioning MDIImageConditioning;

        // *******************************************************
        // Begin of Class Attributes Initilized to Default Value
        // *******************************************************
        // This field counts the number of ImageCapture class instance that is currently operating.
        private static Int32 numberOfInstance = 0;
		// A lock that controls access to the bmp buffer.
        private object PicLock = new object();
        /// <summary>
        /// Ring of five decoded frames, indexed by ptr. UpdatePictureBox moves ptr forward and
        /// disposes only the bitmap in the slot it is about to reuse, so the frame the PictureBox
        /// was just given is not the one freed. ReleaseVideoBitmaps disposes and nulls all five
        /// slots during shutdown.
        /// </summary>
        private Bitmap[] bmp = new Bitmap[5];

		// *******************************************************
		// End of Class Attributes Initilized to Default Value
		// *******************************************************
		
        private Int32 PictureBoxLeft;
        /// <summary>
        /// PictureBoxLeft and these three keep the last rectangle passed to
        /// SetViewFinderCoordinates. GetViewFinderCoordinates does not read them; it asks the
        /// device for the VIEWFINDER_RECT attribute instead.
        /// </summary>
        private Int32 PictureBoxTop;
        private Int32 PictureBoxRight;
        private Int32 PictureBoxButtom;
		// To indicate explicit call of Dispose or implicit call of class destructor (called by .NET).
		private Boolean CalledDispose;
		// Flag is set to true if all required Image Capture DLLs are found and ITCDeviceOpen() has returned a correct instance handle.
		private Boolean ImageOpenSuccess;
		// Contains the DEFAULT_SOURCE string or the CAMERA string indicating the current image source.
		private String CurrentImageSource;
		// The target of given image source to be displayed in the Control or PictureBox.
		private PictureBox CurrentPictureBox;

        // Used to parse the Signature configuration XML file
		private XmlTextReader xmlReader;

        // *******************************************************
        // Begin of Product Capability Fields
        // *******************************************************
	    internal static Double ImageConditioningVersion = 0;
        /// <summary>
        /// Static. GetOtherCapability sets it when the conditioning version is 1.1 or higher. It
        /// selects the longer command layouts in the Create*ImageConditioningCommand methods, makes
        /// the ColorConversion setters also update ColorConversionEx, and gates the
        /// ColorConversionEx setters, which ignore the value while it is false.
        /// </summary>
        internal static Boolean supportColorConversionExOption = false;
        internal Boolean DocumentColorConversionSupported = false;
        internal Boolean SnapShotColorConversionSupported = false;
        internal Boolean SignatureColorConversionSupported = false;
        /// <summary>
        /// Fallback for SupportSnapShot, which returns this when SupportSnapShotData is false.
        /// ImgCapInit sets it true right after a successful open, and GetImagerCapability sets it
        /// true again when the capability string lacks ImageCapture. It is cleared only when
        /// setting the snapshot notification mode throws.
        /// </summary>
        Boolean OldImageCaptureSupport = false;
        /// <summary>
        /// Set by GetImagerCapability's probe of the signature conditioning group, which runs only
        /// when the capability string does not list SignatureCapture.
        /// </summary>
        Boolean OldSignatureCaptureSupport = false;
        /// <summary>
        /// Filled by ITCIMAGER_VideoStartSetting in ImgCapInit. ReadImagerData uses it as the
        /// length of the frame buffer that it allocates once and reuses for every frame.
        /// </summary>
        Int32 ResulotionSize = 0;
        // To indicate whether the SnapShot is running on a device with a camera or not.
        internal Boolean CameraViewFinderImageRotationSupported = false;
        /// <summary>
        /// Byte length of the most recent ready frame. ReadImagerData writes it even when no
        /// PictureBox is attached. GetImageBufferData treats zero as "no frame yet" (-202) and
        /// otherwise sizes its buffer from it.
        /// </summary>
        private Int32 pictureSize;
		// *******************************************************
		// End of Product Capability Fields
		// *******************************************************



		// *******************************************************
		// Begin of Fields Use for the SnapShot Event Stream
		// *******************************************************
        // Get picture image data from ITCIMAGER_GetImageBuffer2 with myMemoryStream I/O system
        private Byte[] imgData;

        /// <summary>
        /// Filled by each ITCIMAGER_GetVideoMessage call with the byte count of the frame now in
        /// imgData; it has meaning only after a MSG_IMAGE_READY message.
        /// </summary>
        private Int32 imgSize;
        // This field holds the length of the image data array.
        private Int32 CurrentArraySize;
        // This array can hold a bunch of image data.
        private Byte[] thisImageData;
        // This field is the container of image data and allow I/O on the image data
        private MemoryStream ImageMemoryStream;
        // bmp[] index for more then one image display
        private Int32 ptr = 0;
        /// <summary>
        /// One pending args object per event kind. The worker thread builds one only when the field
        /// is null, then blocks in Invoke while the matching *Info handler raises the event on the
        /// UI thread and sets the field back to null, so the next event of that kind starts with
        /// fresh args. ErrorArgs is written by both the video thread and the event thread.
        /// </summary>
        private DocumentCaptureEventArgs docArgs = null;
        private ErrorEventArgs ErrorArgs = null;
        private SnapShotCaptureEventArgs snapArgs = null;
        private SignatureCaptureEventArgs signatureArgs = null;
        private GuidanceEventArgs guidArgs = null;
		// *******************************************************
		// End of Fields Use for the SnapShot Event Stream
		// *******************************************************



		// *******************************************************
		// Indecate if the class instance will support SnapShot Event
		// *******************************************************
		internal static Boolean SupportSnapShotData = false;
		
		/// <summary>
		/// This flag, SupportSnapShotData above and SupportDocumentCaptureData below are static.
		/// GetImagerCapability in any instance overwrites them, and Dispose in any instance sets
		/// them false, which changes what every other live instance reports through the Support*
		/// properties.
		/// </summary>
		internal static Boolean SupportSigatureCaptureData = false;

		internal static Boolean SupportDocumentCaptureData = false;

        // *******************************************************
        // Defination of class instance direct readonly attibutes data values
        // Atributes corresponding with native code can be spoted as __get_Atttribute() __set_Attribute() pair in native code list as: */
        // STDMETHOD(__get_VideoRunning)(BOOL *pbVideoRunning) = 0;STDMETHOD(__set_VideoRunning)(BOOL bVideoRunning) = 0;
        // *******************************************************
		private Boolean isVideoRunning = false;

		/// <summary>
		/// These backing fields hold the last value decoded from the device. Each getter overwrites
		/// its field only when the device read succeeds (several also require a reply longer than
		/// two bytes). A failed or short read therefore returns the previous value, or zero if no
		/// read has ever succeeded.
		/// </summary>
		private TriggerEnableValue TriggerEnableData;

		private TriggerPredefinedModeValue TriggerPredefinedModeData;

		private ImagerPredefinedModeValue ImagerPredefinedModeData;

		private ImagerDecodeModeType ImagerDecodeModeData;

		private ImagerLightingModeType ImagerLightingModeData;

		private Int32 ImagerLightingGoalData;

		private ImagerAimerFlashingValue ImagerAimerFlashingData;

		private Int32 ImagerIlluminationLevelData;

		// This property holds the location where the following file will be stored.
		private String _CapturedImageLocation;
        // This property has no default value.
        private Int32 _FolderMemoryLimit = 0;

        // *******************************************************
        // Attributes for Focus Control 
        // *******************************************************
        //MinimumManualFocusValueAllowed
        private Int16 MinimumManualFocusValueAllowed = 0;
        //MaximumManualFocusValueAllowed
        private Int16 MaximumManualFocusValueAllowed = 0;
        //FocusConfigSupported Config Status Value
        private Boolean FocusConfigSupported = false;
        //DefaultFocusValue Config Status Value
        private Int16 DefaultFocusValueData = 0;
        //FocusIncrement Config Status Value
        private Int16 FocusIncrementData = 0;
        //AutomaticControlSupported Config Status Value
        private Boolean AutomaticControlSupported = false;
        //ManualControlSupported Config Status Value
        private Boolean ManualControlSupported = false;
        //SingleFocusSupported Config Status Value
        private Boolean SingleFocusSupported = false;
        //SetConfigSupported Config Status Value
        private Boolean SetConfigSupported = false;
        //GetConfigSupported Config Status Value
        private Boolean GetConfigSupported = false;
        //Property ImagerFocusMethod Data Member
        private ImagerFocusMethodType ImagerFocusMethodData;
        //Property ManualFocusSetting Data Member
        private Int16 ManualFocusSettingData = 0;

        // *******************************************************
        // Attributes for Flash Control 
        // *******************************************************
        //FlashConfigSupported Config Status Value
        private Boolean FlashConfigSupported = false;
        //FlashAutomaticSupported Config Status Value
        private Boolean FlashAutomaticSupported = false;
        //FlashSetConfigSupported Config Status Value
        private Boolean FlashSetConfigSupported = false;
        //FlashGetConfigSupported Config Status Value
        private Boolean FlashGetConfigSupported = false;
        //DefaultFlashValue Config Status Value
        private Int16 FlashDefaultValueData = 0;
        //FlashIntensityIncrement Config Status Value
        private Int16 FlashIntensityIncrementData = 0;
        //FlashIntensityMinimumValueAllowed Config Status Value
        private Int16 FlashIntensityMinimumValueAllowed = 0;
        //FlashIntensityMaximumValueAllowed Config Status Value
        private Int16 FlashIntensityMaximumValueAllowed = 0;
        //Property FlashMethod Data Member
        private ImagerFlashMethodType FlashMethodData;
        //Property FlashSetting Data Member
        private Int16 FlashSettingData = 0;
        // *******************************************************
        // Attributes for Torch Control 
        // *******************************************************
        //TorchConfigSupported  Config Status Value
        private Boolean TorchConfigSupported = false;
        //TorchAutomaticSupported Config Status Value
        private Boolean TorchAutomaticSupported = false;
        //TorchManualSupported Config Status Value
        private Boolean TorchManualSupported = false;
        //TorchSetConfigSupported Config Status Value
        private Boolean TorchSetConfigSupported = false;
        //TorchGetConfigSupported Config Status Value
        private Boolean TorchGetConfigSupported = false;
        //DefaultTorchValue Config Status Value
        private Int16 TorchDefaultValueData = 0;
        //TorchIntensityIncrement Config Status Value
        private Int16 TorchIntensityIncrementData = 0;
        //TorchIntensityMinimumValueAllowed Config Status Value
        private Int16 TorchIntensityMinimumValueAllowed = 0;
        //TorchIntensityMaximumValueAllowed Config Status Value
        private Int16 TorchIntensityMaximumValueAllowed = 0;
        //Property ImagerTorchMethod Data Member
        private ImagerTorchMethodType ImagerTorchMethodData;
        //Property TorchIntensitySetting Data Member
        private Int16 TorchIntensitySettingData = 0;

        // *******************************************************
        // Attricutes of Property SnapshotNotification
        // *******************************************************
		private SnapShotNotificationType SnapshotNotificationData;
        // *******************************************************
        // Attricutes of Property SnapShotMaxFileNumber
        // *******************************************************
        private UInt32 SnapShotMaxFileNumberData = 0;

        // *******************************************************
        // Attricutes of SnapShotNextFileNumber
        // SnapShotNextFileNumber Attricute is not saved as XML like other Atrributes.
        // *******************************************************
		private UInt32 SnapShotNextFileNumberData = 0;

        // *******************************************************
        // Attricutes of Property SignatureNotification
        // *******************************************************
		private SignatureNotificationType SignatureNotificationData;
		// *******************************************************
		// Attricutes of Property SignatureMaxFileNumber
		// *******************************************************
		private UInt32 SignatureMaxFileNumberData = 0;
		// *******************************************************
		// Attricutes of SignatureNextFileNumber
		// SignatureNextFileNumber Attricute is not saved as XML like other Atrributes.
		// *******************************************************
		private UInt32 SignatureNextFileNumberData = 0;

		//Property EnableDocumentCapture Data Member
		private DocumentCaptureEnableValue EnableDocumentCaptureData;
		//Property DocumentFocusCheck Data Member
		private DocumentFocusCheckValue DocumentFocusCheckData;
		//Property DocumentImageAreaCaptureRatio Data Member
		private Int32 DocumentImageAreaCaptureRatioData;
		//Property DocumentPerspectiveCorrection Data Member
		private DocumentPerspectiveCorrectionValue DocumentPerspectiveCorrectionData;
		// *******************************************************
		// Attricutes Property DocumentMaxFileNumber
		// *******************************************************
		private UInt32 DocumentMaxFileNumberData = 0;
		// *******************************************************
		// Attricutes of DocumentNextFileNumber 
		// DocumentNextFileNumber Attricute is not saved as XML like other Atrributes.
		// *******************************************************
		private UInt32 DocumentNextFileNumberData = 0;
		// *******************************************************
		// End of Defination of class instance direct readonly attibutes data values
		// *******************************************************

		// *******************************************************
		// Attricutes of Property DocumentNextFileNumber Acess via __get_Attribute() __set_Attribute() pair
		// *******************************************************
		string _DocumentFileNameTemplate = "";
		/// <summary>
		/// Each template field caches the text last read from or written to the device. The getters
		/// reread the attribute on every call, so they return what the latest read produced, or an
		/// empty string when that read failed.
		/// </summary>
		string _SignatureFileNameTemplate = "";
		string _SnapShotFileNameTemplate = "";



        // *******************************************************
        // Event List
        /// This event occurs following a successful SnapShot completion.
        // *******************************************************
        public event SnapShotEventHandler SnapShotCapture
        {
            // The public events only forward to the private delegates declared near the top; the
            // worker threads read those delegates directly.
            add { SnapShotCaptureEvent += value; }
            remove { SnapShotCaptureEvent -= value; }
        }
        /// This event occurs following a successful Capture of Signature.
        public event SignatureCaptureEvenHandler SignatureCapture
        {
            add { SignatureCaptureEvent += value; }
            remove { SignatureCaptureEvent -= value; }
        }
        /// This event occurs following a successful Capture of Document.
        public event DocumentCaptureEventHandler DocumentCapture
        {
            add { DocumentCaptureEvent += value; }
            remove { DocumentCaptureEvent -= value; }
        }
        /// This event occurs upon receipt of an event that indicates an error has occurred.
        public event ErrorEventHandler Error
        {
            // Error is raised from two paths: frame decode or display failures in UpdatePictureBox
            // on the video thread, and native error, storage, file-name and conditioning events in
            // WaitForImageEventData on the event thread.
            add { ErrorEvent += value; }
            remove { ErrorEvent -= value; }
        }
        /// This event occurs when guidance information is provided about the image being captured.
        public event GuidanceEventHandler Guidance
        {
            // Raised only for an IMAGE_ISCP_EVENT whose first two bytes mark a document capture
            // failure; the args carry which of four guidance flags byte 5 selected.
            add { GuideEvent += value; }
            remove { GuideEvent -= value; }
        }
		// *******************************************************
		// End of Event List
		// *******************************************************

		/// <summary>
		/// Called by ISupportInitialize interface
		/// </summary>
		public void BeginInit()
		{
		}
		/// <summary>
		/// Called by ISupportInitialize interface
		/// </summary>
		public void EndInit()
		{
		}

		/// <summary>
		/// Every constructor funnels into ImgCapInit. This one uses DEFAULT_SOURCE with no
		/// PictureBox, so preview frames are still read and pictureSize is tracked, but nothing is
		/// displayed.
		/// </summary>
		public ImagerCapture()
		{
			ImgCapInit(DEFAULT_SOURCE, null);
		}
		/// <summary>
		/// DEFAULT_SOURCE with a target PictureBox: each decoded preview frame is shown in
		/// inputPictureBox on the UI thread.
		/// </summary>
		public ImagerCapture(PictureBox inputPictureBox)
		{
			ImgCapInit(DEFAULT_SOURCE, inputPictureBox);
		}
		/// <summary>
		/// Only DEFAULT_SOURCE or CAMERA are opened. Any other string writes -2 to
		/// MyHelper.ImgCapResult and then, because OpenRes is still -1, the open-failure branch
		/// writes -1.
		/// </summary>
		public ImagerCapture(String ImageSource)
		{
			ImgCapInit(ImageSource, null);
		}
		/// <summary>
		/// Camera source with a PictureBox. The preview reader thread is started only for
		/// DEFAULT_SOURCE, so with CAMERA the PictureBox receives no frames from this class.
		/// </summary>
		public ImagerCapture(String ImageSource,PictureBox inputPictureBox)
		{
			ImgCapInit(ImageSource, inputPictureBox);
		}

		/// <summary>
		/// Runs the start-up sequence in a fixed order: create FormsCtrl, open the port, read
		/// capabilities and the conditioning version, set default notification modes, build the
		/// conditioning wrappers, start the video thread, read the camera focus, flash and torch
		/// limits, and finally start the event thread. The order matters because the command
		/// builders read supportColorConversionExOption, which GetOtherCapability sets, and the
		/// worker threads read fields that are set earlier in this method.
		/// </summary>
		private void ImgCapInit(String inputImageSource, PictureBox inputPictureBox)
		{
            // Starts as -1, so an unsupported image source, which skips ITCIMAGER_Open, still
            // reaches the failure branch below and records -1.
            Int32 OpenRes = -1;
            FormsCtrl = new Control();
            // The desktop framework creates a window handle only when first asked; Invoke needs it.
            FormsCtrl.Handle.GetType();
			// Cleared before either worker thread exists, because both thread loops and
			// ReadImagerData's exit path test it.
			CalledDispose = false;
			// numberOfInstance counts instances whose open succeeded and is lowered again in
			// Dispose(bool). When another one is live, -1 is written to MyHelper.ImgCapResult
			// before this instance tries to open.
			if (numberOfInstance > 0)
			{
				MyHelper.ImgCapResult = -1;
			}
			Int32 EventHandle = 0;
			this._InstanceHandle = 0;

			// Stored exactly as passed. The comparisons below and throughout the class use string
			// equality, so, for example, camera in lower case is treated as an unknown source.
			this.CurrentImageSource = inputImageSource;
			this.CurrentPictureBox = inputPictureBox;
			if ((this.CurrentImageSource == ImagerCapture.DEFAULT_SOURCE) || (this.CurrentImageSource == ImagerCapture.CAMERA))
			{
				StringBuilder OpenPort;
				if (CurrentImageSource == ImagerCapture.DEFAULT_SOURCE)
				{
					OpenPort = new StringBuilder("any@1");
				}
				else
				{
					OpenPort = new StringBuilder(CurrentImageSource);
				}
				// A result equal to SUCCESS (0) marks the open as successful; any other value is
				// copied into MyHelper.ImgCapResult by the failure branch.
				OpenRes = DllImportWrapper.ITCIMAGER_Open(OpenPort);
			}
			else
			{
                MyHelper.ImgCapResult = -2;
			}

			
            // Native method instance opened successfully.
            if (OpenRes == SUCCESS)
            {
				ImageOpenSuccess = true;
				numberOfInstance = numberOfInstance + 1;
				OldImageCaptureSupport = true;
				// Check to see if SnapShot and Signature image capture are supported on the device
                GetImagerCapability();

				// GetImagerCapability, just above, must run first: it sets the static support
				// flags (and possibly OldImageCaptureSupport) that every Support* test below
				// reads. This call then fixes supportColorConversionExOption before any command
				// table is built.
				GetOtherCapability();

                // Set default image capture notification on files store mode
                if (SupportSnapShot)
                {
                    // Switches snapshot results to stored files. If that setter throws, both
                    // values that SupportSnapShot reads are cleared, so the video and conditioning
                    // setup below is skipped.
                    try
                    {
                        SnapShotNotification = SnapShotNotificationType.StoredInFiles;
                    }
                    catch (Exception ex)
                    {
						ex.Message.GetType();
                        SupportSnapShotData = false;
                        OldImageCaptureSupport = false;
                    }
                }

                if (SupportSnapShot)
                {
					// The builder fills iCommandSize with 28 or 30. bGetCommand and the
					// sub-command equal the first two bytes of the video table (0x6A = 106, 0xC0 =
					// 192), and ImageConditioning receives them together with the table.
					int iCommandSize = 0;
					byte bGetCommand = 0x6A;
					byte bGetAllConditioningSubCommand = 0xC0;
					CreateVideoImageConditioningCommand(ref iCommandSize);
					VideoImageConditioning = new ImageConditioning(
						VideoImageSettingCommand,
						iCommandSize,
						bGetCommand,
						bGetAllConditioningSubCommand);

					// Reset before reuse. The still-image table differs from the video one in its
					// field byte, 0xC1 = 193, and the sub-command set here matches that byte.
					iCommandSize = 0;
					bGetAllConditioningSubCommand = 0xC1;
					CreateSnapShotImageConditioningCommand(ref iCommandSize);
					SnapShotImageConditioning = new ImageConditioning(
						SnapShotImageSettingCommand,
						iCommandSize,
						bGetCommand,
						bGetAllConditioningSubCommand);

					// Start a thread here, and UpdatePictureBox with function ReadImagerData() if in the Video image capture mode, which sets CurrentImageSource as DEFAULT_SOURCE.
					if (CurrentImageSource == DEFAULT_SOURCE)
					{
                        // ITCIMAGER_WinAsyncRead fills EventHandle, and
                        // ITCIMAGER_VideoStartSetting fills ResulotionSize, the frame buffer
                        // length ReadImagerData allocates. The handle is kept and the reader
                        // thread started only when the latter returns SUCCESS.
                        DllImportWrapper.ITCIMAGER_WinAsyncRead(ref EventHandle);
                        OpenRes = DllImportWrapper.ITCIMAGER_VideoStartSetting(ref ResulotionSize);
                        if (OpenRes != SUCCESS)
                        {
                            MyHelper.message = "Failed on ITCIMAGER_VideoStartSetting.";
                            MyHelper.ImgCapResult = OpenRes;
                        }
                        if (OpenRes == SUCCESS)
                        {
                            // ITCIMAGER_WinAsyncRead successfully.
                            if (EventHandle != 0)
                            {
                                this._InstanceHandle = EventHandle;
                            }
                            VideoWorkerThread = new Thread(new ThreadStart(ReadImagerData));
                            // A background thread does not keep the process alive after the UI
                            // exits. The thread otherwise ends on its own when
                            // ITCIMAGER_GetVideoMessage returns a nonzero result.
                            VideoWorkerThread.IsBackground = true;
                            VideoWorkerThread.Start();
                        }
					}
				}
				// Check to see if Signature capture is supported on the device
				if (SupportSigatureCapture)
				{
					// Set default image capture notification on signature files store mode.
					SignatureNotification = SignatureNotificationType.StoredImageInFiles;
					// Each SignatureScenario loads its icons and background image from fixed files
					// in its constructor. A missing file makes that constructor throw, and nothing
					// here catches it.
					SignatureScenario1 = new SignatureScenario(0);
					SignatureScenario2 = new SignatureScenario(1);
					SignatureScenario3 = new SignatureScenario(2);
					SignatureScenario4 = new SignatureScenario(3);
				}
				
				// Check to see if Document capture is supported on the device
                if (SupportDocumentCapture)
					{
					// Document table: get command 0x77 = 119 and sub-command 0xC0 = 192 equal
					// bytes 0 and 1 of DocCapImageSettingCommand.
					int iCommandSize = 0;
					byte bGetCommand = 0x77;
					byte bGetAllConditioningSubCommand = 0xC0;
					CreateDocCapImageConditioningCommand(ref iCommandSize);
					MDIImageConditioning = new ImageConditioning(
						DocCapImageSettingCommand,
						iCommandSize,
						bGetCommand,
						bGetAllConditioningSubCommand);
				}

				// Focus, flash and torch limits are read only for CAMERA. For DEFAULT_SOURCE the
				// *ConfigSupported flags stay false, so the related getters record -9999.
				if (CurrentImageSource == CAMERA)
				{
					// Look up Focus Config value from the camera
					GetFocusConfigValue();
					// Look up Flash Config value from the camera
					GetFlashConfigValue();
					// Look up Torch Config value from the camera
					GetTorchConfigValue();
				}
				// Capture events are supported.
				if (SupportSnapShot || SupportSigatureCapture || SupportDocumentCapture)
				{
					// Initialize a background thread which will poll image capture events.
					// Starts a thread here, and the thread will call WaitForImageEventData() once it is started.
					EventWorkerThread = new Thread(new ThreadStart(WaitForImageEventData));
					// The event thread exists only when at least one capture kind is supported;
					// without it, no capture or guidance events are raised. Marking it as a
					// background thread keeps it from holding the process open.
					EventWorkerThread.IsBackground = true;
					// Start the thread running.
					EventWorkerThread.Start();
				}
			}
			else
			{
				// Reached when the source is unknown or ITCIMAGER_Open fails. ImageOpenSuccess
				// stays false, so Dispose(bool) later skips every native shutdown call and leaves
				// numberOfInstance unchanged.
				ImageOpenSuccess = false;
				MyHelper.message = "Failed on ITCDeviceOpen.";
				MyHelper.ImgCapResult = OpenRes;
			}
		}

		/// <summary>
		/// Builds the 28- or 30-byte video conditioning table. Byte 0 is the group ID, byte 1 the
		/// field ID, and bytes 2 and 3 the count of bytes that follow (24 = 28 - 4, or 26 = 30 -
		/// 4); the entries named in the comments come next. CommandSize is returned by reference so
		/// the caller can pass the length to ImageConditioning.
		/// </summary>
		private void CreateVideoImageConditioningCommand(ref Int32 CommandSize)
		{
			if (supportColorConversionExOption == true)
			{
				// The extended layout appends two more bytes after the output compression quality
				// entry, and the length word grows by the same two bytes, from 24 to 26.
				CommandSize = 30;
				VideoImageSettingCommand = new byte[CommandSize];
				VideoImageSettingCommand[0] = 106;//Controls Group ID 
				VideoImageSettingCommand[1] = 192;//Controls Field ID 
				VideoImageSettingCommand[2] = 0;//Controls Size 1 
				VideoImageSettingCommand[3] = 26;//Controls Size 2 
				VideoImageSettingCommand[4] = 0;//Color Conversion 
				VideoImageSettingCommand[5] = 01;
				VideoImageSettingCommand[6] = 0;//Subsampling 
				VideoImageSettingCommand[7] = 2;
				VideoImageSettingCommand[8] = 0;//Image Rotation 
				VideoImageSettingCommand[9] = 3;
				VideoImageSettingCommand[10] = 0;//Image Lighting Correction 
				VideoImageSettingCommand[11] = 4;
				VideoImageSettingCommand[12] = 0;//ReverseVideo 
				VideoImageSettingCommand[13] = 5;
				VideoImageSettingCommand[14] = 0;//Text Enhancement 
				VideoImageSettingCommand[15] = 7;
				VideoImageSettingCommand[16] = 0;//Contrast Enhancement 
				VideoImageSettingCommand[17] = 9;
				VideoImageSettingCommand[18] = 0;//Brightness 
				VideoImageSettingCommand[19] = 65;
				VideoImageSettingCommand[20] = 0;
				VideoImageSettingCommand[21] = 0;
				VideoImageSettingCommand[22] = 66;//Output Format 
				VideoImageSettingCommand[23] = 0;
				VideoImageSettingCommand[24] = 0;
				VideoImageSettingCommand[25] = 64;
				VideoImageSettingCommand[26] = 0;//Output Compression Quality
				VideoImageSettingCommand[27] = 0;
				VideoImageSettingCommand[28] = 10;
				VideoImageSettingCommand[29] = 0;

            }
            else
            {
                // Without the extended option the table ends at the output compression quality
                // entry. Bytes 2 and 3 must stay equal to the array length minus 4 whenever an
                // entry is added or removed.
                CommandSize = 28;
                VideoImageSettingCommand = new byte[CommandSize];
                VideoImageSettingCommand[0] = 106;//Controls Group ID 
                VideoImageSettingCommand[1] = 192;//Controls Field ID 
                VideoImageSettingCommand[2] = 0;//Controls Size 1 
                VideoImageSettingCommand[3] = 24;//Controls Size 2 
                VideoImageSettingCommand[4] = 0;//Color Conversion 
                VideoImageSettingCommand[5] = 01;
                VideoImageSettingCommand[6] = 0;//Subsampling 
                VideoImageSettingCommand[7] = 2;
                VideoImageSettingCommand[8] = 0;//Image Rotation 
                VideoImageSettingCommand[9] = 3;
                VideoImageSettingCommand[10] = 0;//Image Lighting Correction 
                VideoImageSettingCommand[11] = 4;
                VideoImageSettingCommand[12] = 0;//ReverseVideo 
                VideoImageSettingCommand[13] = 5;
                VideoImageSettingCommand[14] = 0;//Text Enhancement 
                VideoImageSettingCommand[15] = 7;
                VideoImageSettingCommand[16] = 0;//Contrast Enhancement 
                VideoImageSettingCommand[17] = 9;
                VideoImageSettingCommand[18] = 0;//Brightness 
                VideoImageSettingCommand[19] = 65;
                VideoImageSettingCommand[20] = 0;
                VideoImageSettingCommand[21] = 0;
                VideoImageSettingCommand[22] = 66;//Output Format 
                VideoImageSettingCommand[23] = 0;
                VideoImageSettingCommand[24] = 0;
                VideoImageSettingCommand[25] = 64;
                VideoImageSettingCommand[26] = 0;//Output Compression Quality
                VideoImageSettingCommand[27] = 0;
            }
		}

		/// <summary>
		/// Same layout as the video table. Only byte 1, the field ID, differs (193 instead of 192),
		/// so the still-image settings go out under their own field ID.
		/// </summary>
		private void CreateSnapShotImageConditioningCommand(ref Int32 CommandSize)
		{
			if (supportColorConversionExOption == true)
			{
				// Extended form: 30 bytes, with 26 in byte 3.
				CommandSize = 30;
				SnapShotImageSettingCommand = new byte[CommandSize];
				SnapShotImageSettingCommand[0] = 106;//Controls Group ID 
				SnapShotImageSettingCommand[1] = 193;//Controls Field ID 
				SnapShotImageSettingCommand[2] = 0;//Controls Size 1 
				SnapShotImageSettingCommand[3] = 26;//Controls Size 2 
				SnapShotImageSettingCommand[4] = 0;//Color Conversion 
				SnapShotImageSettingCommand[5] = 01;
				SnapShotImageSettingCommand[6] = 0;//Subsampling 
				SnapShotImageSettingCommand[7] = 2;
				SnapShotImageSettingCommand[8] = 0;//Image Rotation 
				SnapShotImageSettingCommand[9] = 3;
				SnapShotImageSettingCommand[10] = 0;//Image Lighting Correction 
				SnapShotImageSettingCommand[11] = 4;
				SnapShotImageSettingCommand[12] = 0;//ReverseVideo 
				SnapShotImageSettingCommand[13] = 5;
				SnapShotImageSettingCommand[14] = 0;//Text Enhancement 
				SnapShotImageSettingCommand[15] = 7;
				SnapShotImageSettingCommand[16] = 0;//Contrast Enhancement 
				SnapShotImageSettingCommand[17] = 9;
				SnapShotImageSettingCommand[18] = 0;//Brightness 
				SnapShotImageSettingCommand[19] = 65;
				SnapShotImageSettingCommand[20] = 0;
				SnapShotImageSettingCommand[21] = 0;
				SnapShotImageSettingCommand[22] = 66;//Output Format 
				SnapShotImageSettingCommand[23] = 0;
				SnapShotImageSettingCommand[24] = 0;
				SnapShotImageSettingCommand[25] = 64;
				SnapShotImageSettingCommand[26] = 0;//Output Compression Quality
				SnapShotImageSettingCommand[27] = 0;
				SnapShotImageSettingCommand[28] = 10;
				SnapShotImageSettingCommand[29] = 0;

            }
            else
            {
                // Plain form: 28 bytes, with 24 in byte 3; it matches the video table except for
                // byte 1.
                CommandSize = 28;
                SnapShotImageSettingCommand = new byte[CommandSize];
                SnapShotImageSettingCommand[0] = 106;//Controls Group ID 
                SnapShotImageSettingCommand[1] = 193;//Controls Field ID 
                SnapShotImageSettingCommand[2] = 0;//Controls Size 1 
                SnapShotImageSettingCommand[3] = 24;//Controls Size 2 
                SnapShotImageSettingCommand[4] = 0;//Color Conversion 
                SnapShotImageSettingCommand[5] = 01;
                SnapShotImageSettingCommand[6] = 0;//Subsampling 
                SnapShotImageSettingCommand[7] = 2;
                SnapShotImageSettingCommand[8] = 0;//Image Rotation 
                SnapShotImageSettingCommand[9] = 3;
                SnapShotImageSettingCommand[10] = 0;//Image Lighting Correction 
                SnapShotImageSettingCommand[11] = 4;
                SnapShotImageSettingCommand[12] = 0;//ReverseVideo 
                SnapShotImageSettingCommand[13] = 5;
                SnapShotImageSettingCommand[14] = 0;//Text Enhancement 
                SnapShotImageSettingCommand[15] = 7;
                SnapShotImageSettingCommand[16] = 0;//Contrast Enhancement 
                SnapShotImageSettingCommand[17] = 9;
                SnapShotImageSettingCommand[18] = 0;//Brightness 
                SnapShotImageSettingCommand[19] = 65;
                SnapShotImageSettingCommand[20] = 0;
                SnapShotImageSettingCommand[21] = 0;
                SnapShotImageSettingCommand[22] = 66;//Output Format 
                SnapShotImageSettingCommand[23] = 0;
                SnapShotImageSettingCommand[24] = 0;
                SnapShotImageSettingCommand[25] = 64;
                SnapShotImageSettingCommand[26] = 0;//Output Compression Quality
                SnapShotImageSettingCommand[27] = 0;

			}
		}

		/// <summary>
		/// Builds the document table under group 119. The whole body is wrapped in a try, and any
		/// exception records -9900 in MyHelper.ImgCapResult.
		/// </summary>
		private void CreateDocCapImageConditioningCommand(ref Int32 CommandSize)
		{
			try
			{
			if (supportColorConversionExOption == true)
			{
				// Document tables are two bytes shorter than the video ones: 28 bytes with 24 in
				// byte 3 in the extended form, so the length word again equals the array length
				// minus 4.
				CommandSize = 28;
				DocCapImageSettingCommand = new byte[CommandSize];
                DocCapImageSettingCommand[0] = 119;//Controls Group ID 
                DocCapImageSettingCommand[1] = 192;//Controls Field ID 
                DocCapImageSettingCommand[2] = 0;//Controls Size 1 
                DocCapImageSettingCommand[3] = 24;//Controls Size 2 
                DocCapImageSettingCommand[4] = 0;//Color Conversion 
                DocCapImageSettingCommand[5] = 01;
                DocCapImageSettingCommand[6] = 0;//Subsampling 
                DocCapImageSettingCommand[7] = 2;
                DocCapImageSettingCommand[8] = 0;//Image Rotation 
                DocCapImageSettingCommand[9] = 3;
                DocCapImageSettingCommand[10] = 0;//Image Lighting Correction 
                DocCapImageSettingCommand[11] = 05;
                DocCapImageSettingCommand[12] = 0;//ReverseVideo 
                DocCapImageSettingCommand[13] = 07;
                DocCapImageSettingCommand[14] = 0;//Text Enhancement 
                DocCapImageSettingCommand[15] = 09;
                DocCapImageSettingCommand[16] = 0;//Contrast Enhancement 
                DocCapImageSettingCommand[17] = 64;
                DocCapImageSettingCommand[18] = 0;//Brightness 
                DocCapImageSettingCommand[19] = 0;
                DocCapImageSettingCommand[20] = 65;
                DocCapImageSettingCommand[21] = 0;//Output Format 
                DocCapImageSettingCommand[22] = 0;
                DocCapImageSettingCommand[23] = 66;
                DocCapImageSettingCommand[24] = 0;
                DocCapImageSettingCommand[25] = 0;
                DocCapImageSettingCommand[26] = 10;//Output Compression Quality
                DocCapImageSettingCommand[27] = 0;
            }
            else
            {
                // Plain form: 26 bytes, with 22 in byte 3 (26 - 4).
                CommandSize = 26;
                DocCapImageSettingCommand = new byte[CommandSize];
                DocCapImageSettingCommand[0] = 119;//Controls Group ID 
                DocCapImageSettingCommand[1] = 192;//Controls Field ID 
                DocCapImageSettingCommand[2] = 0;//Controls Size 1 
                DocCapImageSettingCommand[3] = 22;//Controls Size 2 
                DocCapImageSettingCommand[4] = 0;//Color Conversion 
                DocCapImageSettingCommand[5] = 01;
                DocCapImageSettingCommand[6] = 0;//Subsampling 
                DocCapImageSettingCommand[7] = 2;
                DocCapImageSettingCommand[8] = 0;//Image Rotation 
                DocCapImageSettingCommand[9] = 3;
                DocCapImageSettingCommand[10] = 0;//Image Lighting Correction 
                DocCapImageSettingCommand[11] = 05;
                DocCapImageSettingCommand[12] = 0;//ReverseVideo 
                DocCapImageSettingCommand[13] = 07;
                DocCapImageSettingCommand[14] = 0;//Text Enhancement 
                DocCapImageSettingCommand[15] = 09;
                DocCapImageSettingCommand[16] = 0;//Contrast Enhancement 
                DocCapImageSettingCommand[17] = 64;
                DocCapImageSettingCommand[18] = 0;//Brightness 
                DocCapImageSettingCommand[19] = 0;
                DocCapImageSettingCommand[20] = 65;
                DocCapImageSettingCommand[21] = 0;//Output Format 
                DocCapImageSettingCommand[22] = 0;
                DocCapImageSettingCommand[23] = 66;
                DocCapImageSettingCommand[24] = 0;
                DocCapImageSettingCommand[25] = 0;
            }
			}
			catch (Exception ex)
			{
				ex.Message.GetType();
				MyHelper.ImgCapResult = -9900;
			}
		}

		/// <summary>
		/// Run by worker thread in firing new video image for news display.
		/// </summary>
		private void ReadImagerData()
		{
			Int32 ERes = 0;
			Int32 MsgType = 0;
			// The frame buffer is allocated once, at ResulotionSize bytes, and every call
			// overwrites it. Each frame is decoded by UpdatePictureBox before the next read,
			// because this loop calls it synchronously.
			imgData = new byte[ResulotionSize];

			// Loops while the last native call returned 0. ITCIMAGER_GetVideoMessage fills
			// MsgType, imgSize and imgData for each message.
			while (ERes == 0)
			{
                ERes = DllImportWrapper.ITCIMAGER_GetVideoMessage(this._InstanceHandle, ref MsgType, ref imgSize, imgData);
				
				// Any nonzero result ends the thread. If Dispose has already begun, this thread
				// releases the frame bitmaps itself; Dispose(bool) releases them instead when it
				// finds the thread already finished.
				if (ERes != SUCCESS)
				{
					if (CalledDispose)
					{
						ReleaseVideoBitmaps();
					}
					return;
				}
				Int32 i_switchOn = (Int32) MsgType;
				// Only ready-frame messages are handled. pictureSize is updated even without a
				// PictureBox, so GetImageBufferData can size its buffer.
				if( i_switchOn == MSG_IMAGE_READY )
				{
					pictureSize = imgSize;
					if (CurrentPictureBox != null)
					{	// Update specified PictureBox image.
						UpdatePictureBox(imgData, imgSize);					
					}
				}
			}
		}

		/// <summary>
		/// Decodes one frame into the next ring slot and shows it. The whole body runs under
		/// PicLock, which ReleaseVideoBitmaps also takes, so shutdown cannot dispose the bitmaps in
		/// the middle of an update. The Invoke calls block while the lock is held, so code on the
		/// UI thread must not wait for PicLock while this thread is active.
		/// </summary>
		private void UpdatePictureBox(byte[] imgData, Int32 imgSize)
		{
            Boolean fError = false;
            lock (PicLock)
            {
                if (imgSize > CurrentArraySize)
                {
                    CurrentArraySize = imgSize;
                    thisImageData = new byte[imgSize];
                }
                try
                {
                    // create a new MeoryStream with data
                    ImageMemoryStream = new MemoryStream(imgData, 0, imgSize, false, true);
                    if (ImageMemoryStream != null)
                    {
                        // Advances the ring index before decoding and wraps after the last slot.
                        // For example, from 4, ++ptr gives 5, which is reset to 0; PictureBoxLoad
                        // then reads the same ptr.
                        if (++ptr >= 5)
                        {
                            ptr = 0;
                        }
                        if (bmp[ptr] != null)
                        {
                            bmp[ptr].Dispose();          // pictureBox.image = bmp release image resource
                        }
                        // A corrupt or truncated frame makes the Bitmap constructor throw, and the
                        // catch below turns that into fError.
                        bmp[ptr] = new Bitmap(ImageMemoryStream);

                        // MemoryStream object to Bitmap to display on PictureBox 
                        if (bmp[ptr] != null)
                        {
                            if (this != null)
                            {
                                // Blocks until PictureBoxLoad has run on the UI thread, so ptr
                                // cannot move on before the PictureBox has taken bmp[ptr].
                                FormsCtrl.Invoke(new EventHandler(PictureBoxLoad));
                            }
                        }
                        else
                        {
                            fError = true;
                        }
                    }
                    else
                    {
                        fError = true;
                    }
                }
                catch (Exception ex)
                {
                    ex.Message.GetType();
                    fError = true;
                }

                // Decode and display failures are reported through the Error event with the eighth
                // flag set. The args are built only when no error is still pending, and exceptions
                // from Invoke are swallowed so the video loop keeps running.
                if ((fError == true) && (ErrorEvent != null))
                {
                    if (ErrorArgs == null)
                    {
                        String ErrorMessgage = "The pictureBox failed to load image.";
                        ErrorArgs =
                            new ErrorEventArgs(false, false, false, false, false, false, false, true, ErrorMessgage);
                    }
                    try
                    {
                        FormsCtrl.Invoke(new EventHandler(ErrorInfo));
                    }
                    catch (ArgumentException ex)
                    {
                        ex.Message.GetType();
                    }
                    catch (Exception ex)
                    {
                        ex.Message.GetType();
                    }
                }
            } // end of lock
		}
		/// <summary>
		/// Runs on the UI thread through Invoke while the video thread holds PicLock and waits, so
		/// it reads bmp[ptr] without taking the lock itself. Exceptions from assigning the image
		/// are swallowed.
		/// </summary>
		private void PictureBoxLoad(System.Object mySender, System.EventArgs myArgs)
		{
			if (bmp[ptr] != null)
			{
                try
                {
                    CurrentPictureBox.Image = bmp[ptr];
                }
                catch (Exception ex)
                {
                    ex.Message.GetType();
                }
			}
		}
		/// <summary>
		/// Runs on the video thread once its read ends during Dispose; clears the PictureBox on
		/// the UI thread and then releases the frame bitmaps.
		/// </summary>
		private void ReleaseVideoBitmaps()
		{
			// Taking PicLock first waits for any UpdatePictureBox that is in progress to finish.
			lock (PicLock)
			{
				if (CurrentPictureBox != null)
				{
					try
					{
						// The PictureBox is cleared on the UI thread before the bitmaps are
						// disposed, so it is not left holding a disposed image.
						FormsCtrl.Invoke(new EventHandler(PictureBoxClear));
					}
					catch (Exception ex)
					{
						ex.Message.GetType();
					}
				}
				// Slots are nulled after disposal, so a second call finds nothing to release.
				for (Int32 ind = 0; ind < bmp.Length; ind++)
				{
					if (bmp[ind] != null)
					{
						bmp[ind].Dispose();
						bmp[ind] = null;
					}
				}
			}
		}
		/// <summary>
		/// UI-thread half of ReleaseVideoBitmaps; any exception from clearing the image is
		/// swallowed.
		/// </summary>
		private void PictureBoxClear(System.Object mySender, System.EventArgs myArgs)
		{
			try
			{
				CurrentPictureBox.Image = null;
			}
			catch (Exception ex)
			{
				ex.Message.GetType();
			}
		}

		/// <summary>
		/// Run by the worker thread which is used to wait a change, a call of this function maybe return with a SNAPSHOT_EVENT or
		/// a DEVICE_REMOVAL_EVENT, construct and call it's related delegate while the device removed.
		/// </summary>
		private void WaitForImageEventData()
		{
            // Runs until a native wait fails, Dispose sets CalledDispose, or a closed or fatal
            // event has been reported. Each recognised event is turned into args and raised on the
            // UI thread through a blocking Invoke, so at most one event is being handled at a
            // time.
            Int32 ERes = 0;
			byte[] CaptureData = null;
			// Starting size of the payload buffer. The buffer only ever grows, as traced at the
			// retry below.
			Int32 InitialCaptureDataSize = 1024;
			Int32 CaptureEvent = 0;
			// Keeps waiting for events until a native call fails or Dispose sets CalledDispose;
			// the checks after the switch can also end the loop.
			while ((ERes == 0) & (!CalledDispose))
			{
				Int32 CaptureDataSize = 0;
				if (CaptureData == null)
				{
					CaptureData = new byte[InitialCaptureDataSize];
				}
				// Wait for get a image capture event.
				if (!CalledDispose)
				{
					// Call native method to wait to image capture event SNAPSHOT_EVENT.
                    ERes = DllImportWrapper.ITCIMAGER_GetImageEventData(ref CaptureEvent, CaptureData, InitialCaptureDataSize, ref CaptureDataSize);
					// When the call returns this code, CaptureDataSize holds the size the payload
					// needs, so the buffer is reallocated to that size and the call is repeated
					// once. For example, an event needing 3000 bytes sets InitialCaptureDataSize
					// to 3000, and later events reuse the larger buffer.
					if ((-1056702437) == ERes)
					{
						InitialCaptureDataSize = CaptureDataSize;
						CaptureData = new byte[InitialCaptureDataSize];
                        ERes = DllImportWrapper.ITCIMAGER_GetImageEventData(ref CaptureEvent, CaptureData, InitialCaptureDataSize, ref CaptureDataSize);
					}

				}
                // ERes equals zero means the capture event wait successfully.
                if (ERes != 0)
                {
                    return;
                }

                // CaptureEvent selects the handler. Event IDs the switch does not list are
                // ignored, and the loop waits again.
                switch (CaptureEvent)
                {
                    case (Int32) CaptureEventID.DOCUMENT_CAPTURE:
						// A document event with a payload carries the saved file's path as UTF-16
						// text, and CaptureDataSize counts bytes. The last decoded character is
						// dropped, and an empty remainder raises nothing. A zero-length payload is
						// reported as an Error with the file-name flag set instead.
						if (CaptureDataSize > 0)
						{
							if ((DocumentCaptureEvent != null) && ERes == 0)
							{
								// Example: a 14-byte payload decodes to 7 characters, such as a
								// 6-character path plus one trailing character, and imageFileName
								// keeps the first 6.
								String fileName = System.Text.Encoding.Unicode.GetString(CaptureData, 0, CaptureDataSize);
								String imageFileName = fileName.Substring(0, fileName.Length - 1);
								if (imageFileName.Length > 0)
								{
									if( docArgs == null )
									{
                                    	docArgs = new DocumentCaptureEventArgs(imageFileName.ToString(),false);
									}
                                    // Only ArgumentException from Invoke is caught here, while the
                                    // error paths in this method also catch any other exception.
                                    try
                                    {
                                        FormsCtrl.Invoke(new EventHandler(DocCaptureInfo));
                                    }
                                    catch (ArgumentException ex)
                                    {
                                        ex.Message.GetType();
                                    }
								}
							}
						}
                        else if (ErrorEvent != null)
                        {
                            if (ErrorArgs == null)
                            {
                                Boolean fNoFileNameError = true;
                                String NoFileNameMessage = "Can not create image file with current file location and file name";
                                ErrorArgs =
                                    new ErrorEventArgs(false, false, false, false, false, fNoFileNameError, false,
                                                       false, NoFileNameMessage);
                            }
                            try
                            {
                                FormsCtrl.Invoke(new EventHandler(ErrorInfo));
                            }
                            catch (ArgumentException ex)
                            {
                                ex.Message.GetType();
                            }
                            catch (Exception ex)
                            {
                                ex.Message.GetType();
                            }
                        }
                        break;

					case (Int32) CaptureEventID.SNAPSHOT_CAPTURE:
                        // ITCIMAGER_SetSnapShotReadyEvent is called first, whatever the payload
                        // size and whether or not a handler is subscribed.
                        DllImportWrapper.ITCIMAGER_SetSnapShotReadyEvent();
                        if (CaptureDataSize > 0)
                        {
                            if (this.SnapShotCaptureEvent != null && ERes == 0)
							{
								// Same UTF-16 decoding as in the document case, with the last
								// character dropped. Unlike that case, no empty-name check is made
								// before raising.
								String fileName = System.Text.Encoding.Unicode.GetString(CaptureData, 0, CaptureDataSize);
								String imageFileName = fileName.Substring(0, fileName.Length - 1);
								if( snapArgs == null )
								{
									snapArgs = new SnapShotCaptureEventArgs(imageFileName.ToString());
								}
                                try
                                {
                                    // Only ArgumentException and NullReferenceException from the
                                    // Invoke are caught.
                                    if (SnapShotCaptureEvent != null)
                                    {
                                        FormsCtrl.Invoke(new EventHandler(SnapShotCaptureInfo));
                                    }
                                }
                                catch (ArgumentException ex)
                                {
                                    ex.Message.GetType();
                                }
                                catch (NullReferenceException nex)
                                {
                                    nex.Message.GetType();
                                }
                            }
						}
						else  if (ErrorEvent != null)
						{
							if( ErrorArgs == null )
							{
								Boolean fNoFileNameError = true;
								String NoFileNameMessage = "Can not create image file with current file location and file name";
								ErrorArgs = 
									new ErrorEventArgs(false, false, false, false, false, fNoFileNameError, false, false, NoFileNameMessage);
							}
                            try
                            {
                                FormsCtrl.Invoke(new EventHandler(ErrorInfo));
                            }
                            catch (ArgumentException ex)
                            {
                                ex.Message.GetType();
                            }
                            catch (Exception ex)
                            {
                                ex.Message.GetType();
                            }
						}
						break;

                    // Both signature event IDs share this branch. The plain ID carries only a file
                    // name. The extended ID carries the file name and, after a colon, XML data,
                    // which the split below separates.
                    case (Int32) CaptureEventID.SIGNATURE_CAPTURE_EX:
                    case (Int32) CaptureEventID.SIGNATURE_CAPTURE:
						if (CaptureDataSize > 0)
						{
							// Process the resulting SIGNATURE_CAPTURE event.
							String imageFileName = String.Empty;
							Boolean IsXMLDataExist = false;
							String XMLData = String.Empty;
							byte[] tmpImageData = null;
							int tmpImageDataSize = 0;
							if ((SignatureCaptureEvent != null) && ERes == 0)
							{
								String strPathAndFileName = System.Text.Encoding.Unicode.GetString(CaptureData, 0, CaptureDataSize);
								// Plain event: the last character is dropped, as for snapshots,
								// and no XML is reported.
								if(CaptureEvent == (Int32) CaptureEventID.SIGNATURE_CAPTURE)
								{
									imageFileName = strPathAndFileName.Substring(0, strPathAndFileName.Length - 1);
									IsXMLDataExist = false;
									XMLData = String.Empty;
									tmpImageData = null;
									tmpImageDataSize = 0;
								}
								if(CaptureEvent == (Int32) CaptureEventID.SIGNATURE_CAPTURE_EX)
								{
									// Splitting on ':' into exactly two parts means name plus XML:
									// part 0 is used unchanged as the file name, and part 1 minus
									// its last character as the XML. Any other part count uses the
									// whole text minus its last character as the file name, with
									// no XML. Example: sig.bmp:<Signature>...</Signature> plus one
									// trailing character gives the file name sig.bmp.
									String[] imageNames = strPathAndFileName.Split(':');
									if(imageNames.Length > 0)
									{
										imageFileName = imageNames[0];
										if (imageNames.Length == 2)
										{
											if (imageNames[1] != null)
											{
												string tmpStr = imageNames[1];
												XMLData = tmpStr.Substring(0, tmpStr.Length - 1);
											}
										}
                                        else
                                        {
                                            imageFileName = strPathAndFileName.Substring(0, strPathAndFileName.Length - 1);
                                        }
										// An empty XML part leaves IsXMLDataExist false and the
										// image bytes null.
										if(XMLData.Length > 0)
										{	
											IsXMLDataExist = true;
											// Process XML message to get XML data and IDENTIFIER
											// <?xml version="1.0" ?>  
											// <Signature>
											// <Data>3FA5800CAF1F80050000D0070000C30200000100010032430B18FD0</Data>  
											// <STC_IDENTIFIER>21565</STC_IDENTIFIER>  
											// </Signature>
											xmlReader = new XmlTextReader(new StringReader(XMLData));
											XmlDocument xmlDoc = new XmlDocument();
											if (xmlReader != null)
											{
												// With XmlResolver set to null the reader resolves
												// no external entities or DTDs, so only the payload
												// string itself is parsed.
												xmlReader.XmlResolver = null;
												xmlDoc.Load(xmlReader);
												xmlReader.Close();
												// The text of each Data element is Base64-decoded
												// into tmpImageData; when there are several, the
												// last one wins. Convert.FromBase64String throws
												// FormatException on text that is not valid Base64.
												foreach (XmlNode xmlData in xmlDoc.GetElementsByTagName("Data"))
												{
													string DateData = xmlData.InnerText;
													tmpImageData = Convert.FromBase64String(DateData);
												}
												// The STC_IDENTIFIER text is parsed as a decimal
												// integer and stored in tmpImageDataSize, which
												// becomes the fifth constructor argument of
												// SignatureCaptureEventArgs.
												foreach (XmlNode xmlIdentifier in xmlDoc.GetElementsByTagName("STC_IDENTIFIER"))
												{
													string IdentifierStr = xmlIdentifier.InnerText;
													tmpImageDataSize = Int32.Parse(IdentifierStr);
												}
												xmlReader = null;
											}
											xmlDoc = null;
										}
                                        else
                                        {
                                            IsXMLDataExist = false;
                                        }
                                    }
								}
								// If this is the first time the event has occurred, we need to initialize the
								// SignatureCaptureEventArgs class by passing in the path to the file, and the call
								// back delegate to caller "internal Control FormsCtrl"
								if( signatureArgs == null )
								{
									signatureArgs = new SignatureCaptureEventArgs(imageFileName, IsXMLDataExist,XMLData,tmpImageData,tmpImageDataSize);
								}
								// Talk to the users interface thread with a blocking invoke. We could allow this to be a fire forget
								// and go back and continue to process events, but in the likely event the use will be calling
								// an API on teh user interface thread, we don't want this to return while 
								// handling the event and process a second event on the same thread while the first send is still being
								// processed.
                                try
                                {
                                    FormsCtrl.Invoke(new EventHandler(SignatureCaptureInfo));
                                }
                                catch (ArgumentException ex)
                                {
                                    ex.Message.GetType();
                                }
							}
						}
                        else  if (ErrorEvent != null)
                        {
                            if (ErrorArgs == null)
                            {
                                Boolean fNoFileNameError = true;
                                String NoFileNameMessage = "Can not create image file with current file location and file name";
                                ErrorArgs =
                                    new ErrorEventArgs(false, false, false, false, false, fNoFileNameError, false, false,
                                                       NoFileNameMessage);
                            }
                            try
                            {
                                FormsCtrl.Invoke(new EventHandler(ErrorInfo));
                            }
                            catch (ArgumentException ex)
                            {
                                ex.Message.GetType();
                            }
                            catch (Exception ex)
                            {
                                ex.Message.GetType();
                            }
                        }
						break; // break of case (Int32) CaptureEventID.SIGNATURE_CAPTURE:

					// For this event ID the payload is read as raw bytes. Bytes 0 and 1 select one
					// of three cases, each checked in turn below, and bytes 4 and 5 carry the
					// detail.
					case (Int32) CaptureEventID.IMAGE_ISCP_EVENT:
                        // Process the resulting DOCUMENT_CAPTURE_EVENT event.
						if( (CaptureData[0] == DOCCAP_EVENT) && (CaptureData[1] == DOCCAP_FAILURE_EVENT) )
						{
                            Boolean fFrameScan = false;
                            Boolean fDecode = false;
                            Boolean fMdiScan = false;
                            Boolean fScanAngle = false;
                            // Byte 5 sets at most one of the four guidance flags: 0x03 frame scan,
                            // 0x04 decode, 0x05 MDI scan, 0x07 scan angle. Any other value leaves
                            // all four false but still raises Guidance when there is a subscriber.
                            if (CaptureData[5] == 0x03)
                            {
                                fFrameScan = true;
                            }
                            if (CaptureData[5] == 0x04)
                            {
                                fDecode = true;
                            }
                            if (CaptureData[5] == 0x05)
                            {
                                fMdiScan = true;
                            }
                            if (CaptureData[5] == 0x07)
                            {
                                fScanAngle = true;
                            }
							if (GuideEvent != null)
							{
								if (guidArgs == null)
								{
                                    guidArgs =
                                        new GuidanceEventArgs(fFrameScan, fDecode, fMdiScan, fScanAngle);
								}
                                try
                                {
                                    FormsCtrl.Invoke(new EventHandler(GuidanceInfo));
                                }
                                catch (ArgumentException ex)
                                {
                                    ex.Message.GetType();
                                }
							}
						}
						// A success payload raises DocumentCapture with an empty file name and
						// true as the second constructor argument, unlike the file-name path
						// above, which passes false.
						if( (CaptureData[0] == DOCCAP_EVENT) && (CaptureData[1] == DOCCAP_SUCCESS_EVENT) )
						{
						    if ((DocumentCaptureEvent != null) && ERes == 0)
						    {
						        String imageFileName = "";
						        if( docArgs == null )
						        {
						            docArgs = new DocumentCaptureEventArgs(imageFileName,true);
						        }
                                try
                                {
                                    FormsCtrl.Invoke(new EventHandler(DocCaptureInfo));
                                }
                                catch (ArgumentException ex)
                                {
                                    ex.Message.GetType();
                                }
						    }
						}
						if( (CaptureData[0] == IMAGE_CONDITIONING_ERROR_GID) && (CaptureData[1] == IMAGE_CONDITIONING_ERROR_FID) )
						{
						    Boolean fConditioningErrorDescriptor = true;
						    String ErrorMessgage = "";
						    // Byte 4 picks the message for codes 0 to 4. Any other code leaves the
						    // message empty but still raises Error with the seventh flag set.
						    if(CaptureData[4] == 0x00)
						    {
						        ErrorMessgage = "Unknown operator ID";
						    }
						    else if(CaptureData[4] == 0x01)
						    {
						        ErrorMessgage = "Same operator ID appearing more the once";
						    }
						    else if(CaptureData[4] == 0x02)
						    {
						        ErrorMessgage = "Incompatibles operators";
						    }
						    else if(CaptureData[4] == 0x03)
						    {
						        ErrorMessgage = "Parameter(s) out of range";
						    }
						    else if(CaptureData[4] == 0x04)
						    {
						        ErrorMessgage = "Internal error";
						    }
						    if( ErrorEvent != null )
						    {
						        if( ErrorArgs == null )
						        {
                                    ErrorArgs = new ErrorEventArgs(false, false, false, false, false, false, fConditioningErrorDescriptor, false, ErrorMessgage);
						        }
                                try
                                {
                                    FormsCtrl.Invoke(new EventHandler(ErrorInfo));
                                }
                                catch (ArgumentException ex)
                                {
                                    ex.Message.GetType();
                                }
                                catch (Exception ex)
                                {
                                    ex.Message.GetType();
                                }
						    }
						}

                        break;

					case (Int32) CaptureEventID.STORAGE_LIMIT_WARNING:
					case (Int32) CaptureEventID.STORAGE_LIMIT_ERROR:
					case (Int32) CaptureEventID.IMAGE_CAPTURE_CLOSED:
					case (Int32) CaptureEventID.IMAGE_CAPTURE_ERROR:
					case (Int32) CaptureEventID.FILENAME_SAVE_ERROR:
					case (Int32) CaptureEventID.FATAL_ERROR:
						// These six event IDs share one Error path. Each sets exactly one flag and
						// a message, and the flags are passed in the order warning, storage,
						// closed, capture, fatal, file save, conditioning, with the last position
						// being the flag UpdatePictureBox sets.
						Boolean fwarning = false;
						Boolean fStorageError = false;
						Boolean fCloseError = false;
						Boolean fCaptureError = false;
						Boolean fFatalError = false;
						Boolean fFileSaveError = false;
                        Boolean fErrorDescriptor = false;
						String ErrorMessage = "";
						if (CaptureEvent == (Int32) CaptureEventID.STORAGE_LIMIT_WARNING)
						{
							fwarning = true;
							ErrorMessage = "Warning: exceeding the storage memory limit.";
						}
						if (CaptureEvent == (Int32) CaptureEventID.STORAGE_LIMIT_ERROR)
						{
							fStorageError = true;
							ErrorMessage = "Exceed the storage memory limit";
						}
						if (CaptureEvent == (Int32) CaptureEventID.IMAGE_CAPTURE_CLOSED)
						{
							fCloseError = true;
							ErrorMessage = "Image Capture is closed";
						}
						if (CaptureEvent == (Int32) CaptureEventID.IMAGE_CAPTURE_ERROR)
						{
							fCaptureError = true;
							// A capture-error payload is shown as hex text with its bytes in
							// reverse order. For a four-byte payload 0x78, 0x56, 0x34, 0x12, the
							// loop reads bytes 3, 2, 1, 0, and the message becomes 12345678.
							if (CaptureDataSize > 0)
							{
								byte[] tmpImageData = new byte[CaptureDataSize];
								for (Int32 ind = 0; ind < CaptureDataSize; ind++)
								{
									tmpImageData[ind] = CaptureData[3 - ind];
								}
								ErrorMessage = BitConverter.ToString(tmpImageData).Replace("-", string.Empty);
							}
							else
							{
								ErrorMessage = "An image capture error";
							}
						}
						if (CaptureEvent == (Int32) CaptureEventID.FATAL_ERROR)
						{
							fFatalError = true;
							ErrorMessage = "An fatal error. The Image Capture is closed";
						}
						if (CaptureEvent == (Int32) CaptureEventID.FILENAME_SAVE_ERROR)
						{
							fFileSaveError = true;
							// The save-error payload, when there is one, is decoded as UTF-16 and
							// used as the message unchanged, without dropping a last character.
							if (CaptureDataSize > 0)
							{
								ErrorMessage = System.Text.Encoding.Unicode.GetString(CaptureData, 0, CaptureDataSize);
							}
							else
							{
								ErrorMessage = "Can not save image file with current file location or file name";
							}
						}
                        if (this.ErrorEvent != null)
                        {
							if( ErrorArgs == null )
							{
                                ErrorArgs =
                                    new ErrorEventArgs(fwarning, fStorageError, fCloseError, fCaptureError, fFatalError,
                                                       fFileSaveError, fErrorDescriptor, false, ErrorMessage);
							}
                            try
                            {
                                FormsCtrl.Invoke(new EventHandler(ErrorInfo));
                            }
                            catch (ArgumentException ex)
                            {
                                ex.Message.GetType();
                            }
                            catch (Exception ex)
                            {
                                ex.Message.GetType();
                            }
                        }
                        break;
                }
				// The loop ends after a closed or fatal event has been reported.
				if (( CaptureEvent == (Int32) CaptureEventID.IMAGE_CAPTURE_CLOSED) 
					| (CaptureEvent == (Int32) CaptureEventID.FATAL_ERROR))
				{
					return;
				}

				// Dispose may have set CalledDispose while this iteration was blocked in the
				// native wait.
				if (CalledDispose)
				{
					return;
				}
			}
		}

        /// <summary>
        /// DocCaptureInfo and the four handlers below run on the UI thread through Invoke. Each one
        /// raises its event if anyone is subscribed and then clears its args field, which lets the
        /// worker build fresh args for the next event of that kind.
        /// </summary>
        private void DocCaptureInfo(System.Object mySender, System.EventArgs myArgs)
        {
            if( DocumentCaptureEvent != null )
            {	// Raise the event by using the () operator.
                DocumentCaptureEvent(this, docArgs);
            }
            docArgs = null;				// clear DocumentCaptureEventArgs
        }
        /// <summary>
        /// ErrorArgs is cleared even when nobody is subscribed, so a stale error is not delivered
        /// with a later one.
        /// </summary>
        private void ErrorInfo(System.Object mySender, System.EventArgs myArgs)
        {
            if( ErrorEvent != null )
            {	// Raise the event by using the () operator.
                ErrorEvent(this, ErrorArgs);
            }
            ErrorArgs = null;		// clear ErrorEventArgs
        }
        private void SnapShotCaptureInfo(System.Object mySender, System.EventArgs myArgs)
        {
            if( SnapShotCaptureEvent != null )
            {	// Raise the event by using the () operator.
                this.SnapShotCaptureEvent(this, snapArgs);
            }
            snapArgs = null;		// clear SnapShotCaptureEventArgs
        }
        private void SignatureCaptureInfo(System.Object mySender, System.EventArgs myArgs)
        {
            if( SignatureCaptureEvent != null )
            {	// Raise the event by using the () operator.
                SignatureCaptureEvent(this, signatureArgs);
            }
            signatureArgs = null;	// clear SignatureCaptureEventArgs
        }
        private void GuidanceInfo(System.Object mySender, System.EventArgs myArgs)
        {
            if( GuideEvent != null )
            {	// Raise the event by using the () operator.
                GuideEvent(this, guidArgs);
            }
            guidArgs = null;		// clear GuidanceEventArgs
        }

		/// <summary>
		/// Reads the IMAGER_CAPABILITY attribute, a comma-separated list, into a 255-character
		/// buffer and sets the static support flags from exact token matches. If that read fails,
		/// snapshot and signature are marked unsupported, and document support is decided by
		/// probing the document-capture-enable setting. A missing snapshot token is then covered by
		/// OldImageCaptureSupport, and a missing signature token triggers a second probe.
		/// </summary>
		private void GetImagerCapability()
		{
			Int32 Inread = -1;
			Int32 BufferSize = 255;
			Int32 RetBufferSize = 0;

			// All three static flags are cleared first, so a shorter capability list from this
			// device does not inherit values set by a previous instance.
			SupportSnapShotData = false;
			SupportSigatureCaptureData = false;
			SupportDocumentCaptureData = false;
			StringBuilder ucRetBuffer = new StringBuilder(BufferSize);
			Inread = DllImportWrapper.ITCIMAGER_GetAttribute((int)CaptureAttributeID.IMAGER_CAPABILITY, ucRetBuffer, BufferSize, ref RetBufferSize);
			if (Inread == SUCCESS)
			{
				string StrRetBuffer = ucRetBuffer.ToString();
				char[] CommaSep = {','};
				string[] StrArray = StrRetBuffer.Split(CommaSep);
				if (StrArray.Length > 0)
				{
					// Tokens must match exactly, with no trimming and no case folding. Example:
					// ImageCapture,EMDI sets snapshot and document support and leaves signature
					// false, while ImageCapture, EMDI with a space misses EMDI.
					for (Int32 ind = 0; ind < StrArray.Length; ind++)
					{
						if (StrArray[ind] == "ImageCapture")
						{
							SupportSnapShotData = true;
						}
						if (StrArray[ind] == "SignatureCapture")
						{
							SupportSigatureCaptureData = true;
						}
						if (StrArray[ind] == "EMDI")
						{
							SupportDocumentCaptureData = true;
						}
					}
				}
				else
				{
					SupportSnapShotData = false;
					SupportSigatureCaptureData = false;
					SupportDocumentCaptureData = false;
				}
			}
			else
			{
				SupportSnapShotData = false;
				SupportSigatureCaptureData = false;
				try
				{
					// Fallback probe: a successful GetConfigInfo on group 0x77 field 0x40, the
					// same setting DocumentCaptureEnable reads, is taken as document capture
					// support.
					Int32 bytesToGet = 2;
					byte[] cmdBuffer = new byte[bytesToGet];
					cmdBuffer[0] = (byte)0x77; //ImageNoDecode Group ID
					cmdBuffer[1] = (byte)0x40; //Document Capture Enable Field ID
					byte[] ucRetBuffer2 = new byte[1024];
					int actualRetBufferSize = -1;
					bool result = DllImportWrapper.ITCIMAGER_GetConfigInfo(cmdBuffer, bytesToGet, ucRetBuffer2, ref actualRetBufferSize);
					if (result == true)
					{
						SupportDocumentCaptureData = true;
					}
					else
					{
						SupportDocumentCaptureData = false;
					}
				}
				catch (Exception ex)
				{
					ex.Message.GetType();
					SupportDocumentCaptureData = false;
				}
			}
			// Keeps SupportSnapShot true when the list lacks ImageCapture. Because ImgCapInit also
			// sets this flag before the call, SupportSnapShot is true after every successful open
			// unless the notification setter later throws.
			if (SupportSnapShotData == false)
			{
				this.OldImageCaptureSupport = true;
			}
			if (SupportSigatureCaptureData == false)
			{
				try
				{
					// Probe of group 0x76 field 0x40. Success sets only
					// OldSignatureCaptureSupport, not SupportSigatureCaptureData, so
					// SupportSigatureCapture still returns false.
					Int32 bytesToGet = 2;
					byte[] cmdBuffer = new byte[bytesToGet];
					cmdBuffer[0] = (byte)0x76; //SignatureImageConditioning Group ID
					cmdBuffer[1] = (byte)0x40; //enableScanAngle Field ID
					byte[] ucRetBuffer3 = new byte[1024];
					int actualRetBufferSize = -1;
					bool result = DllImportWrapper.ITCIMAGER_GetConfigInfo(cmdBuffer, bytesToGet, ucRetBuffer3, ref actualRetBufferSize);
					if (result == true)
					{
						this.OldSignatureCaptureSupport = true;
					}
					else
					{
						this.OldSignatureCaptureSupport = false;
					}
				}
				catch (Exception ex)
				{
					ex.Message.GetType();
					this.OldSignatureCaptureSupport = false;
				}
			}
            if ((SupportSnapShotData) && (CurrentImageSource == ImagerCapture.CAMERA))
            {
                try
                {
                    String CameraDriverVerStr = MyHelper.getIVADCEDriversVersion();
                    if (CameraDriverVerStr == null)
                    {
                        CameraViewFinderImageRotationSupported = false;
                    }
                    else
                    {
                        Int32[] SupportedDriverVer = new Int32[4] { 1, 10, 0, 244 };
                        string[] CameraDriverVer = new string[4];
                        char[] DotSep = { '.' };
                        CameraDriverVer = CameraDriverVerStr.Split(DotSep);
                        for (Int32 ind = 0; ind < 4; ind++)
                        {
                            if (Int32.Parse(CameraDriverVer[ind]) > SupportedDriverVer[ind])
                            {
                                CameraViewFinderImageRotationSupported = true;
                                break;
                            }
                            else if (Int32.Parse(CameraDriverVer[ind]) < SupportedDriverVer[ind])
                            {
                                CameraViewFinderImageRotationSupported = false;
                                break;
                            }
                            else
                            {
                                if (ind == 3)
                                {
                                    if (Int32.Parse(CameraDriverVer[ind]) == SupportedDriverVer[ind])
                                    {
                                        CameraViewFinderImageRotationSupported = true;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.Message.GetType();
                    CameraViewFinderImageRotationSupported = false;
                }
            }
		}

		/// <summary>
		/// True when the capability list named ImageCapture; otherwise the value of
		/// OldImageCaptureSupport. The conditional returns SupportSnapShotData only when it is
		/// true, so the result is the logical OR of the two flags.
		/// </summary>
		public Boolean SupportSnapShot
		{
			get
			{
				return SupportSnapShotData == true ? SupportSnapShotData : OldImageCaptureSupport;
			}
		}

		/// <summary>
		/// Reads the static flag directly, with no fallback, and Dispose in any instance sets it
		/// false.
		/// </summary>
		public Boolean SupportSigatureCapture
		{
			get
			{
				return SupportSigatureCaptureData;
			}
		}

		public Boolean SupportDocumentCapture
		{
			get
			{
				return SupportDocumentCaptureData;
			}
		}

		/// <summary>
		/// Stores the conditioning version in a static field and turns on the extended
		/// colour-conversion option for version 1.1 or later. For example, reply bytes 1 and 0 give
		/// 1.0 and leave the option off.
		/// </summary>
		private void GetOtherCapability()
		{
            // Find ImageConditioning Version From device
            ImageConditioningVersion = this.GetImageConditioningVersion();
			if (ImageConditioningVersion >= 1.1)
			{
				supportColorConversionExOption = true;
			}
			else
			{
				supportColorConversionExOption = false;
			}
		}

		/// <summary>
		/// Queries group IMAGE_CONDITIONING_ERROR_GID, field 0x80, and builds the version as reply
		/// byte 2 plus byte 3 in tenths: bytes 1 and 1 give 1.1, and bytes 2 and 0 give 2.0. A
		/// failed query returns 0.0, which turns the extended option off.
		/// </summary>
		private Double GetImageConditioningVersion()
		{
			Boolean fInRead = false;
            Int32 inputLength = 2;
            Int32 output_size = -1;
            byte[] inputVal = new byte[inputLength];
            byte[] ucOutputVal = new byte[64];
            Double ImageConditioningVer = 0.0;
            inputVal[0] = (byte)IMAGE_CONDITIONING_ERROR_GID;
            inputVal[1] = (byte)0x80;
            fInRead = DllImportWrapper.ITCIMAGER_GetImageConditioningStatus(inputVal, inputLength, ucOutputVal, ref output_size);
            if (fInRead == true)
            {
				ImageConditioningVer = ucOutputVal[2] + (ucOutputVal[3] / 10.0);
			}
			else
			{
				fInRead = false;
				ImageConditioningVer = 0.0;
			}
			return ImageConditioningVer;
		}


		/// <summary>
		/// Captures a still image.  Blocks until the snapshot is completed.
		/// </summary>
		public void SnapShot()
		{
			if (!ImageOpenSuccess || CalledDispose)
			{
				MyHelper.ImgCapResult = -2;
			}
			if (!SupportSnapShot)
			{
				MyHelper.ImgCapResult = -9999;
			}

            // A nonzero return is recorded together with a message. The file name of the capture
            // reaches subscribers only through a SNAPSHOT_CAPTURE event handled in
            // WaitForImageEventData.
            Int32 Inread = DllImportWrapper.ITCIMAGER_ImageSnapShot();

			if (Inread != 0)
			{
				MyHelper.message = "Failed on Snapshot().";
				MyHelper.ImgCapResult = Inread;
			}
		}

		/// <summary>
		/// Public disposal: runs Dispose(true), sets the same flags again and suppresses
		/// finalization, so the finalizer does not repeat the native shutdown.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			CalledDispose = true;
			ImageOpenSuccess = false;
			this._InstanceHandle = 0;
			GC.SuppressFinalize(this);
		}
		protected override void Dispose(Boolean disposing)
		{
			// Native shutdown runs only when disposing and the open had succeeded.
			// ImageOpenSuccess is cleared at the end, so a second call skips this block and only
			// reaches base.Dispose.
			if (disposing & ImageOpenSuccess == true)
			{
				// Set first, so the event loop and the video thread's exit path see shutdown
				// before the native reads are cancelled.
				CalledDispose = true;
                try
                {
                    if (SupportSnapShot)
                    {
                        // Writes 0, the ReadImage value of SnapShotNotificationType, which moves
                        // snapshot delivery away from files before the device is closed.
                        Int32 SetNo = 0;
                        StringBuilder SetNoStr = new StringBuilder(SetNo.ToString());
                        DllImportWrapper.ITCIMAGER_SetAttribute((int)CaptureAttributeID.SNAPSHOT_NOTIFICATION, SetNoStr);
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }

                // Cancel current ITCIMAGER_GetImageBuffer2
                try
                {
                    if (SupportSnapShot)
                    {
                        CancelReadImage();
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
                // The video thread releases the bitmaps when its read ends; if it has already
                // ended, they are released here.
                if (VideoWorkerThread == null || !VideoWorkerThread.IsAlive)
                {
                    ReleaseVideoBitmaps();
                }
                try
                {
                    if (SupportSigatureCapture)
                    {
                        Int32 SetNo = 0;
                        StringBuilder SetNoStr = new StringBuilder(SetNo.ToString());
                        // Signature notification is likewise set to 0 before the asynchronous
                        // reads are stopped and the device is closed.
                        DllImportWrapper.ITCIMAGER_SetAttribute((int)CaptureAttributeID.SIGCAP_NOTIFICATION, SetNoStr);
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
				try
                {
                    // StopAsync and Close are wrapped separately, so a failure in one does not
                    // skip the other.
                    DllImportWrapper.ITCIMAGER_StopAsync();
                }
                catch (SystemException ex)
                {
                    ex.ToString();
                }
				try
                {
                    DllImportWrapper.ITCIMAGER_Close();
                }
                catch (SystemException ex)
                {
                    ex.ToString();
                }
				isVideoRunning = false;
				// Lowers the live-instance count that ImgCapInit checks. The support flags reset
				// next are static, so other instances see them cleared too.
				numberOfInstance = numberOfInstance - 1;
				ImageOpenSuccess = false;
				this._InstanceHandle = 0;
				SupportSnapShotData = false;
				SupportSigatureCaptureData = false;
				SupportDocumentCaptureData = false;
			}
            try
            {
                // The PictureBox base is disposed whether or not the native block ran.
                base.Dispose(disposing);
            }
            catch (SystemException ex)
            {
                ex.ToString();
            }
		}

		/// <summary>
		/// Finalizer path: runs the public Dispose unless it has already run.
		/// </summary>
		~ImagerCapture()
        {
			if (!CalledDispose) Dispose();
		}


        // *******************************************************
        // Defination of class instance methods
        // *******************************************************
        public enum ImageFormatType : int
        {
            /// <summary>
            /// Values match the format code that ITCIMAGER_GetImageBufferEx returns in t.
            /// GetImageBufferData casts that code directly, so a code not listed here becomes an
            /// unnamed enum value.
            /// </summary>
            TIFF_GROUP4 = 0x02,
            RAW_GRAYSCALE = 0x04,
            JPEG = 0x07
        }
        /// <summary>
        /// Passed by reference to GetImageBufferData, which fills every member on success; a caller
        /// can keep ImageData between calls to avoid reallocation.
        /// </summary>
        public struct ImageFormat
        {
            public byte[] ImageData;
            public Int32 ImageDataSize;
            public Int32 pixelWidth;
            public Int32 pixelHeight;
            public Int32 BitsPerPixel;
			public ImageFormatType imgFormatType;
        }
		
        /// <summary>
        /// Copies the latest frame from the native side into imgFormat. It needs at least one ready
        /// frame (pictureSize above zero, otherwise -202), grows the caller's buffer to pictureSize
        /// + 3072 bytes when it is missing or too small, and retries the native read up to ten
        /// times while it reports zero bytes.
        /// </summary>
        public void GetImageBufferData(ref ImageFormat imgFormat)
		{
			if (!ImageOpenSuccess || CalledDispose)
			{
				MyHelper.ImgCapResult = -2;
			}
			if (!SupportSnapShot)
			{
				MyHelper.ImgCapResult = -200;
			}
			// The array should have enough size to hold both the image data, pixel width, pixel height, bits per pixel, and
			// image data format.
            
            if( pictureSize > 0 )
            {
                // Example: pictureSize 20000 with a null or 15000-byte buffer gives a new
                // 23072-byte array, while a buffer of 20000 bytes or more is reused as it is.
                if (imgFormat.ImageData == null || imgFormat.ImageData.Length < pictureSize)
                {
                    Int32 desiredBigger = pictureSize + 3072;
                    imgFormat.ImageData = new byte[desiredBigger];
                }

                int sz = imgFormat.ImageData.Length;
                int sizeInBytes = 0;
                int w = 0;
                int h = 0;
                int bpp = 0;
                int t = 0;
                int retryCount = 0;

                // Exceptions from the native call are swallowed and count as a failed attempt. The
                // loop stops at the first call that reports a nonzero size, or after ten attempts.
                do
                {
                    try
                    {
                        DllImportWrapper.ITCIMAGER_GetImageBufferEx(imgFormat.ImageData, sz, ref sizeInBytes, ref w, ref h, ref bpp, ref t);
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }
                    retryCount++;
                }
                while ((sizeInBytes == 0) & (retryCount < 10));

                // On failure the members other than ImageData keep their previous values, and -200
                // is recorded.
                if (sizeInBytes > 0)
                {
                    imgFormat.ImageDataSize = sizeInBytes;
                    imgFormat.pixelWidth = w;
                    imgFormat.pixelHeight = h;
                    imgFormat.BitsPerPixel = bpp;
                    imgFormat.imgFormatType = (ImageFormatType)t;
                }
                else
                {
                    MyHelper.ImgCapResult = -200;
                }
            }
            else
            {
                MyHelper.ImgCapResult = -202;
            }
		}



		/// <summary>
		/// Sets the video running status.  If the video is not running, 
		/// it is started.  Otherwise, that video is stopped.
		/// </summary>
        // VideoRunning should be a readonly attibutes, but set method should be remained to stop current async image read for Image Capture.
		public Boolean VideoRunning
		{
			// Set-only. The native call is made when starting, or when stopping while
			// isVideoRunning is true; setting false while already stopped does nothing.
			// isVideoRunning changes only when the native call returns 0, and Dispose(bool) resets
			// it to false.
			set
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
				// Preview control applies only to DEFAULT_SOURCE with snapshot support; otherwise
				// -9999 is recorded.
				if (!SupportSnapShot | CurrentImageSource != DEFAULT_SOURCE)
				{
					MyHelper.ImgCapResult = -9999;
				}

                if (value | isVideoRunning)  // If  false(the set value) and will stay false then no need to run.
                {
                    Int32 Inread = DllImportWrapper.ITCIMAGER_SetVideoRunning(value);
                    if (Inread != 0)
                    {
                        MyHelper.message = "Failed on set VideoRunning with native call IITCImage.Start().";
                        MyHelper.ImgCapResult = Inread;
                    }
                    else
                    {
                        isVideoRunning = value;
                    }
                }
			}
		}

		/// <summary>
		/// The native result is neither returned nor recorded. Dispose(bool) calls this method when
		/// SupportSnapShot is true.
		/// </summary>
		public void CancelReadImage()
		{
            Int32 Inread = DllImportWrapper.ITCIMAGER_CancelReadImage();
		}
		/// <summary>
		/// Gets the image source for this instance. It will be either DEFAULT_SOURCE string or CAMERA
		/// string indicating the current image source.
		/// </summary>
		public String ImageSource
		{
			// Returns the string given to the constructor, even when the open failed.
			get
			{
				return CurrentImageSource;
			}
		} 

		/// <summary>
		/// Trigger Enable attribute.
		/// If trigger is disabled, button or switch are locked.
		/// "0000" = Disabled, "0001" = Enabled, the default value is Disabled.
		/// </summary>
		public TriggerEnableValue TriggerEnable
		{
			// Reads group 0x70 field 0x41 into a 1024-byte reply. Byte 2 holds the setting: 0x01
			// and 0x03 both count as Enable, and any other value counts as Disable. A reply of two
			// bytes or fewer leaves the cached value unchanged, and a failed read records -98.
			get
			{
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                Boolean fInClose;
                Int32 bytesToGet = 2;
                byte[] cmdBuffer = new byte[bytesToGet];
                cmdBuffer[0] = (byte)0x70; //Control Group ID
                cmdBuffer[1] = (byte)0x41; //Trigger Enable Field ID
                byte[] ucOutputVal = new byte[1024];
                Int32 output_size = -1;

                fInClose = DllImportWrapper.ITCIMAGER_GetConfigInfo(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

                if (fInClose == true)
                {
                    if (output_size > 2)
                    {
                        if ((ucOutputVal[2] == 0x01) || (ucOutputVal[2] == 0x03))
                        {
                            TriggerEnableData = TriggerEnableValue.Enable;
                        }
                        else
                        {
							TriggerEnableData = TriggerEnableValue.Disable;
                        }
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -98;
                }
                return TriggerEnableData;
			}
			// Accepts 0 or 1, as checked by MyHelper.TestValues, and sends the three bytes group,
			// field and value. A false result or any exception records -99.
			set
			{
			    if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
				try
				{
					if (MyHelper.TestValues((int)value,0,1,"TriggerEnable"))
					{
                        Int32 tmpLen = 3;
                        Boolean fInClose;
                        byte[] inputVal = new byte[tmpLen];
                        inputVal[0] = (byte)0x70; //Control Group ID
                        inputVal[1] = (byte)0x41; //Trigger Enable Field ID
                        inputVal[2] = (byte)(Int32)value;
                        fInClose = DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal, tmpLen);
                        if (fInClose == false)
                        {
                            MyHelper.ImgCapResult = -99;
                        }
					}
				}
				catch (Exception ex)
				{
					ex.Message.GetType();
					MyHelper.ImgCapResult = -99;
				}
			}
		}

        /// <summary>
        /// Gets or sets the trigger predefined mode.  The default is Toggle Mode.
        /// (0 = toggle mode, 1 = level mode, 2 = aim mode).
        /// </summary>
        public TriggerPredefinedModeValue TriggerPredefinedMode
        {
            // Unlike TriggerEnable, this setting is read with ITCIMAGER_StatusReadCommand, from
            // group 0x40 field 0x51. Byte 2 is cast straight to the enum, so an unknown device
            // value becomes an unnamed enum value. A failed read records -70.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                Boolean fInClose;
                Int32 bytesToGet = 2;
                byte[] cmdBuffer = new byte[bytesToGet];
                cmdBuffer[0] = (byte)0x40; //UserPreferences Predefined Experience Group ID
                cmdBuffer[1] = (byte)0x51; //Trigger Predefined Mode Field ID
                byte[] ucOutputVal = new byte[1024];
                Int32 output_size = -1;

                fInClose = DllImportWrapper.ITCIMAGER_StatusReadCommand(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

                if (fInClose == true)
                {
                    if (output_size > 2)
                    {
                        TriggerPredefinedModeData = (TriggerPredefinedModeValue)ucOutputVal[2];
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -70;
                }
                return TriggerPredefinedModeData;
            }
            // Range 0 to 2, written through ITCIMAGER_ControlCommandSettings, the write half of
            // the status path; a false result or an exception records -72.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                try
                {
                    if (MyHelper.TestValues((int)value,0,2,"TriggerPredefinedMode"))
                    {
                        Int32 tmpLen = 3;
                        Boolean fInClose;
                        byte[] inputVal = new byte[tmpLen];
                        inputVal[0] = (byte)0x40; //UserPreferences Predefined Experience Group ID
                        inputVal[1] = (byte)0x51; //Trigger Predefined Mode Field ID
                        inputVal[2] = (byte)(Int32)value;

                        fInClose = DllImportWrapper.ITCIMAGER_ControlCommandSettings(inputVal, tmpLen);

                        if (fInClose == false)
                        {
                            MyHelper.ImgCapResult = -72;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.Message.GetType();
                    MyHelper.ImgCapResult = -72;
                }
            }
        }
        /// <summary>
        /// Gets or sets the imager predefined mode.  The default is Standard 1D and 2D.
        /// (0 = Standard 1D, 1 = Standard 1D and 2D, 2 = Bright 1D and 2D, 3 = Reflective 1D and 2D).
        /// </summary>
        public ImagerPredefinedModeValue ImagerPredefinedMode
        {
            // Same group 0x40 status path as TriggerPredefinedMode, on field 0x50; a failed read
            // records -120.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                Boolean fInClose;
                Int32 bytesToGet = 2;
                byte[] cmdBuffer = new byte[bytesToGet];
                cmdBuffer[0] = (byte)0x40; //UserPreferences Predefined Experience Group ID
                cmdBuffer[1] = (byte)0x50; //Imager Predefined Mode Field ID
                byte[] ucOutputVal = new byte[1024];
                Int32 output_size = -1;

                fInClose = DllImportWrapper.ITCIMAGER_StatusReadCommand(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

                if (fInClose == true)
                {
                    if (output_size > 2)
                    {
                        ImagerPredefinedModeData = (ImagerPredefinedModeValue)ucOutputVal[2];
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -120;
                }
                return ImagerPredefinedModeData;
            }
            // Unlike most setters, a closed or disposed instance throws NullReferenceException
            // here instead of recording -2. The range is 0 to 3, and a false result records -121.
            // There is no try, so exceptions from the native call reach the caller.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    throw (new NullReferenceException());
                }
                if (MyHelper.TestValues((int)value, 0, 3, "ImagerPredefinedMode"))
                {
                    Int32 tmpLen = 3;
                    Boolean fInClose;
                    byte[] inputVal = new byte[tmpLen];
                    inputVal[0] = (byte)0x40; //UserPreferences Predefined Experience Group ID
                    inputVal[1] = (byte)0x50; //Imager Predefined Mode Field ID
                    inputVal[2] = (byte)(Int32)value;

                    fInClose = DllImportWrapper.ITCIMAGER_ControlCommandSettings(inputVal, tmpLen);

                    if (fInClose == false)
                    {
                        MyHelper.ImgCapResult = -121;
                    }
                }
            }
        }

        /// <summary>
        /// Sets or gets the imager decode mode.  0 = linear (default), 1 = 1D and 2D.
        /// </summary>
        public ImagerDecodeModeType ImagerDecodeMode
        {
            // Read with GetConfigInfo from group 0x7B field 0x40. Byte 2 is cast to the enum when
            // the reply is longer than two bytes, and a failed read records -112.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                Boolean fInClose;
                Int32 bytesToGet = 2;
                byte[] cmdBuffer = new byte[bytesToGet];
                cmdBuffer[0] = (byte)0x7B; //ScanAndDecode Group ID
                cmdBuffer[1] = (byte)0x40; //Imager Mode Field ID
                byte[] ucOutputVal = new byte[1024];
                Int32 output_size = -1;

                fInClose = DllImportWrapper.ITCIMAGER_GetConfigInfo(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

                if (fInClose == true)
                {
                    if (output_size > 2)
                    {
                        ImagerDecodeModeData = (ImagerDecodeModeType)ucOutputVal[2];
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -112;
                }
                return ImagerDecodeModeData;
            }
            // Range 0 to 1, written with SetConfigInfo; a false result records -113. Exceptions
            // are not caught.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (MyHelper.TestValues((int)value,0,1,"ImagerDecodeMode"))
                {
                    Int32 tmpLen = 3;
                    Boolean fInClose;
                    byte[] inputVal = new byte[tmpLen];
                    inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
                    inputVal[1] = (byte)0x40; //Imager Mode Field ID
                    inputVal[2] = (byte)(Int32)value;

                    fInClose = DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal, tmpLen);

                    if (fInClose == false)
                    {
                        MyHelper.ImgCapResult = -113;
                    }
                }
            }
        }

        /// <summary>
        /// Sets or gets the imager lighting mode.  LED illumination option - default (LED_LIGHT_PRIORITY), 
        /// LED aperture option 1 (APERTURE_PRIORITY)
        /// </summary>
        public ImagerLightingModeType ImagerLightingMode
        {
            // Group 0x7B field 0x41, following the same pattern as ImagerDecodeMode; a failed read
            // records -118.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                Boolean fInClose;
                Int32 bytesToGet = 2;
                byte[] cmdBuffer = new byte[bytesToGet];
                cmdBuffer[0] = (byte)0x7B; //ScanAndDecode Group ID
                cmdBuffer[1] = (byte)0x41; //Imager Lighting Mode Field ID
                byte[] ucOutputVal = new byte[1024];
                Int32 output_size = -1;

                fInClose = DllImportWrapper.ITCIMAGER_GetConfigInfo(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

                if (fInClose == true)
                {
                    if (output_size > 2)
                    {
                        ImagerLightingModeData = (ImagerLightingModeType)ucOutputVal[2];
                    }
                }
                else
                {
                    MyHelper.ImgCapResult = -118;
                }
                return ImagerLightingModeData;
            }
            // Range 0 to 1; a false result records -119.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (MyHelper.TestValues((int)value,0,1,"ImagerLightingMode"))
                {
                    Int32 tmpLen = 3;
                    Boolean fInClose;
                    byte[] inputVal = new byte[tmpLen];
                    inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
                    inputVal[1] = (byte)0x41; //Imager Lighting Mode Field ID
                    inputVal[2] = (byte)(Int32)value;

                    fInClose = DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal, tmpLen);

                    if (fInClose == false)
                    {
                        MyHelper.ImgCapResult = -119;
                    }
                }
            }
        }

        /// <summary>
        /// Sets or gets the imager lighting goal.  (0 - 255)
        /// </summary>
        public Int32 ImagerLightingGoal
        {
            // Records -9999 for CAMERA. Unlike the enum getters, this one takes byte 2 of the
            // 200-byte reply without checking the reply length, so it yields 0 to 255; a failed
            // read records -116.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (CurrentImageSource == CAMERA)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                Int32 tmpLen = 2;
                byte[] inputVal = new byte[tmpLen];
                inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
                inputVal[1] = (byte)0x42; //Lighting Goal Field ID
                Int32 output_size = 0;
                byte[] ucOutputVal = new byte[200];

                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(inputVal, tmpLen, ucOutputVal, ref output_size))
                {
                    ImagerLightingGoalData = ucOutputVal[2];
                }
                else
                {
                    {
                        MyHelper.ImgCapResult = -116;
                    }
                }
                return ImagerLightingGoalData;
            }
            // Accepts 0 to 255, the full range of the single value byte the command carries; a
            // false result records -117.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (CurrentImageSource == CAMERA)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                if (MyHelper.TestValues((Int32)value,0,255,"ImagerLightingGoal"))
                {
                    Int32 tmpLen = 3;
                    byte[] inputVal = new byte[tmpLen];
                    inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
                    inputVal[1] = (byte)0x42; //Lighting Goal Field ID
				inputVal[2] = (byte)value; //Lighting Goal value
					if (!DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal,tmpLen)) // SetConfigInfo before. StatusReadCommand here is wrong.
					{
						MyHelper.ImgCapResult = -117;
					}
				}
			}
		}

		public ImagerAimerFlashingValue ImagerAimerFlashing
		{
			// Field 0x44 of group 0x7B. Byte 2 is cast to ImagerAimerFlashingValue without a
			// length check, and a failed read records -110.
			get
			{
			    if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
				Int32 tmpLen = 2;
				byte[] inputVal = new byte[tmpLen];
				inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
				inputVal[1] = (byte)0x44; //Imager Aimer Flashing Field ID
				Int32 output_size = 0;
				byte[] ucOutputVal = new byte[200];

				if (DllImportWrapper.ITCIMAGER_GetConfigInfo(inputVal,tmpLen,ucOutputVal, ref output_size) )
				{
					ImagerAimerFlashingData = (ImagerAimerFlashingValue)ucOutputVal[2];
				}
				else
				{
					{
						MyHelper.ImgCapResult = -110;
					}
				}
				return ImagerAimerFlashingData;
			}
			// Range 0 to 2, one value for each ImagerAimerFlashingValue member; a false result
			// records -111.
			set
			{
			    if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
				if (MyHelper.TestValues((int)value,0,2,"ImagerAimerFlashing"))
				{
					Int32 tmpLen = 3;
					byte[] inputVal = new byte[tmpLen];
					inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
					inputVal[1] = (byte)0x44; //Imager Aimer Flashing Field ID
					inputVal[2] = (byte)(Int32)value; //Imager Aimer Flashing value
					if (!DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal,tmpLen)) // SetConfigInfo before. StatusReadCommand here is wrong.
					{
						MyHelper.ImgCapResult = -111;
					}
				}
			}
		}

		/// <summary>
		/// Sets or gets the imager illumination level.  The default is 100.
		/// </summary>
		public Int32 ImagerIlluminationLevel
		{
			// Field 0x46. Byte 2 is read as an integer without a length check, and a failed read
			// records -114.
			get
			{
			    if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}

				Int32 tmpLen = 2;
				byte[] inputVal = new byte[tmpLen];
				inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
				inputVal[1] = (byte)0x46; //Image Illumination Level Field ID
				Int32 output_size = 0;
				byte[] ucOutputVal = new byte[200];
                if (DllImportWrapper.ITCIMAGER_GetConfigInfo(inputVal,tmpLen,ucOutputVal, ref output_size) )
				{
					ImagerIlluminationLevelData = ucOutputVal[2];
				}
				else
				{
					{
						MyHelper.ImgCapResult = -114;
					}
				}
				return ImagerIlluminationLevelData;
			}
			// Throws NullReferenceException when the instance is closed or disposed. TestValues
			// enforces 0 to 100, and a false result records -115.
			set
			{
			    if (!ImageOpenSuccess || CalledDispose)
				{
					throw (new NullReferenceException());
				}
				if (MyHelper.TestValues(value,0,100,"ImagerIlluminationLevel"))
				{
					Int32 tmpLen = 3;
					byte[] inputVal = new byte[tmpLen];
					inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
					inputVal[1] = (byte)0x46; //Image Illumination Level Field ID
					inputVal[2] = (byte)value; //Image Illumination Level value
					if (!DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal,tmpLen)) // SetConfigInfo before. StatusReadCommand here is wrong.
					{
						MyHelper.ImgCapResult = -115;
					}
				}
			}
		}

		/// <summary>
		/// Strings that describes current scene.
		/// </summary>
		public string CurrentScene
		{
			// The reply for group 0x7B field 0xC0 starts with two echo bytes, then a two-byte
			// big-endian length, then that many ASCII characters from offset 4. Example: bytes 2
			// and 3 of 0x00 0x05 are swapped on a little-endian CPU to read as 5, and five
			// characters are decoded. A failed read returns an empty string and records -322.
			get
			{
			    if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
				string strRetVal = string.Empty;
				Int32 CurSceneLen = -1;
				Int32 tmpLen= 2;
				byte[] inputVal = new byte[tmpLen];
				inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
				inputVal[1] = (byte)0xC0; //CurrentScene Field ID
				Int32 output_size = 0;
				byte[] ucOutputVal = new byte[500];
				if (DllImportWrapper.ITCIMAGER_GetConfigInfo(inputVal,tmpLen,ucOutputVal, ref output_size) )
				{
					byte[] CurSceneLenByte = new byte[2];
					CurSceneLenByte[0] = ucOutputVal[2];
					CurSceneLenByte[1] = ucOutputVal[3]; // Tow bytes to represent the string length.
					if (BitConverter.IsLittleEndian)
					{
						Array.Reverse(CurSceneLenByte);
					}
					CurSceneLen = BitConverter.ToInt16(CurSceneLenByte, 0);
					strRetVal = Encoding.ASCII.GetString( ucOutputVal, 4, CurSceneLen ); // ucOutputVal[0] =  Scanning Ctrl GID ,ucOutputVal[1] = CurrentScene FID.
				}
				else
				{
					{
						MyHelper.ImgCapResult = -322;
					}
				}
				return strRetVal;
			}
			// Builds the group, the field, a big-endian Int16 length and the ASCII text. Example:
			// abc gives 7B C0 00 03 61 62 63 with tmpLen 7. Characters outside ASCII are encoded
			// as '?', so the length still matches. A closed instance throws
			// NullReferenceException, and a false result records -323.
			set
			{
			    if (!ImageOpenSuccess || CalledDispose)
				{
					throw (new NullReferenceException());
				}
				Int16 nStrLen = (Int16)(value.Length);
				Int32 tmpLen = 4 + nStrLen;
				byte[] inputVal = new byte[tmpLen];
				inputVal[0] = (byte)0x7B;//ScanAndDecode Group ID
				inputVal[1] = (byte)0xC0;//CurrentScene Field ID
				byte[] CurSceneLenByte = BitConverter.GetBytes(nStrLen);
				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(CurSceneLenByte);
				}
				inputVal[2] = CurSceneLenByte[0];
				inputVal[3] = CurSceneLenByte[1]; ///two bytes to represents the CurrentScene string
				// tow bytes representation of string length.
				byte[] ucOutputVal = new byte[nStrLen]; 
				ucOutputVal = System.Text.Encoding.ASCII.GetBytes(value);
				ucOutputVal.CopyTo( inputVal, 4 );  // followed by the CurrentScene string.
				if (!DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal,tmpLen)) // The CamCapt_SetConfigInfo is right here.
				{
					MyHelper.ImgCapResult = -323;
				}
			}
		}

		/// <summary>
		/// The location where the captured image or signature image will be stored.
		/// Will be called new value, if you want to read captured image,plase set back your old value.
		/// </summary>
		public string CapturedImageLocation
		{
			// Reads the PREFIX_DOC_FILE_LOC string attribute, which document, snapshot and
			// signature capture share; -9999 is recorded only when none of the three is supported.
			// After a failed read the returned string is empty.
			get
			{
			    if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}

                if ((!SupportDocumentCapture) & (!SupportSnapShot) & (!SupportSigatureCapture))
                {
                    MyHelper.ImgCapResult = -9999;
                }
				
				Int32 Inread = 0;
				string CapLoc = "";
                Inread = RetrieveAttribute((Int32) CaptureAttributeID.PREFIX_DOC_FILE_LOC, ref CapLoc);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on get CapturedImageLocation with IITCImage4.GetCaptureAttribute(PREFIX_DOC_FILE_LOC).";
                    MyHelper.ImgCapResult = Inread;
                }
				this._CapturedImageLocation=CapLoc;
				return this._CapturedImageLocation;
			}
			// Normalises the folder before sending it: it trims spaces, strips every trailing
			// backslash, and adds one leading backslash when missing. Example: " Images\Pics\\ "
			// becomes \Images\Pics. An empty or all-space value is sent as an empty string. A null
			// value throws inside the try and records -12.
			set
			{
			    if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}

                if ((!SupportDocumentCapture) & (!SupportSnapShot) & (!SupportSigatureCapture))
                {
                    MyHelper.ImgCapResult = -9999;
                }

                try
                {
                    Int32 Inread = 0;
                    string CapLoc = value.Trim();
                    CapLoc.Trim();
                    if (CapLoc.Length > 0)
                    {
                        while (CapLoc.EndsWith("\\"))
                        { // trim extra '/'
                            // At least there is one '/' char in this.CapLoc.
                            // We needn't escape '/' char on the device.
                            string strLeft;
                            strLeft = CapLoc.Remove(CapLoc.Length - 1, 1);
                            strLeft.Trim();
                            CapLoc = strLeft;
                        }
                        if (!CapLoc.StartsWith("\\"))
                        {
                            CapLoc = "\\" + CapLoc;
                        }
                        this._CapturedImageLocation = CapLoc;
                    }
                    else
                    {
                        this._CapturedImageLocation = CapLoc;
                    }
                    StringBuilder CapLocStr = new StringBuilder(this._CapturedImageLocation);
                    Inread = DllImportWrapper.ITCIMAGER_SetAttribute((Int32)CaptureAttributeID.PREFIX_DOC_FILE_LOC, CapLocStr);
                    if (Inread != 0)
                    {
                        MyHelper.message = "Failed on set CapturedImageLocation with IITCImage4.SetCaptureAttribute(PREFIX_DOC_FILE_LOC).";
                        MyHelper.ImgCapResult = Inread;
                    }
                }
                catch (Exception ex)
                {
                    ex.Message.GetType();
                    MyHelper.ImgCapResult = -12;
                }
			}
		}

        /// <summary>
        /// Gets or sets the number of bytes to limit storage in the folder specifed in CapturedImageLocation property.
        /// Pass a zero as the second argument to indicate no limit should be set.  Default no limit.
        /// </summary>
        public Int32 FolderMemoryLimit
        {
            // Reads FILE_LOC_MEM_LIMIT as decimal text. An empty string, including the one a
            // failed read leaves, gives 0, the no-limit value in the summary. Non-numeric text
            // makes Int32.Parse throw.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }

                Int32 Inread = 0;
                string MemLimit = "";
                Inread = RetrieveAttribute((Int32) CaptureAttributeID.FILE_LOC_MEM_LIMIT, ref MemLimit);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on get FolderMemoryLimit with IITCImage4.GetCaptureAttribute(FILE_LOC_MEM_LIMIT).";
                    MyHelper.ImgCapResult = Inread;
                }
                if (MemLimit.Length > 0)
                {
                    this._FolderMemoryLimit = Int32.Parse(MemLimit);
                }
                else
                {
                    this._FolderMemoryLimit = 0;
                }
                return this._FolderMemoryLimit;
            }
            // A negative value records -9900. After that check the value is cached and sent as
            // decimal text, and any exception records -20.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                try
                {
                    Int32 Inread = 0;
                    if (value < 0)
                    {
                        MyHelper.ImgCapResult = -9900;
                    }
                    this._FolderMemoryLimit = value;
                    StringBuilder MemLimit = new StringBuilder(this._FolderMemoryLimit.ToString());
                    Inread = DllImportWrapper.ITCIMAGER_SetAttribute(
                        (Int32)CaptureAttributeID.FILE_LOC_MEM_LIMIT,
                        MemLimit);
                    if (Inread != 0)
                    {
                        MyHelper.message =
                            "Failed on set FolderMemoryLimit with IITCImage4.SetCaptureAttribute(FILE_LOC_MEM_LIMIT).";
                        MyHelper.ImgCapResult = Inread;
                    }
                }
                catch (Exception ex)
                {
                    ex.Message.GetType();
                    MyHelper.ImgCapResult = -20;
                }
            }
        }

		/// <summary>
		/// Shared string-attribute reader. It starts with a 255-character buffer, and when the
		/// first call returns the code tested below it retries once with the size that call
		/// reported. Example: an attribute needing 400 characters fails first with RetBufferSize
		/// 400, then is read into a 400-character buffer. OutputString is written only on success,
		/// so callers keep their empty default when the read fails.
		/// </summary>
		private Int32 RetrieveAttribute(Int32 AttriID, ref string OutputString)
		{
			Int32 ERes = 0;
			Int32 BufferSize = 255;
			int RetBufferSize = 0;
			StringBuilder ucRetBuffer = new StringBuilder(BufferSize);
            ERes = DllImportWrapper.ITCIMAGER_GetAttribute(AttriID, ucRetBuffer, BufferSize, ref RetBufferSize);
			if (-1056702437 == ERes)
			{
				BufferSize = RetBufferSize;
				ucRetBuffer = new StringBuilder(BufferSize);
                ERes = DllImportWrapper.ITCIMAGER_GetAttribute(AttriID, ucRetBuffer, BufferSize, ref RetBufferSize);
			}
			if (ERes == 0)
			{
				OutputString = ucRetBuffer.ToString();
			}
			return ERes;
		}

        /// <summary>
        /// Allow location information to be injected into the image data structure. 
        /// If the 'ViewFinderEnable' is enable, this attribute has no effect.
        /// DataType: Boolean, Values: True or False box values in the EMDI control panel.
        /// Trueor "1" - Allow (default)
        /// Falseor "0" - Disable
        /// </summary>
		public Boolean EnableLocation
		{
			// ALLOW_LOCATION_TAGGING is read as text and lower-cased. Only the text true gives
			// true, so 1, an empty string or a failed read all give false.
			get
			{
			    if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}

				Int32 Inread = 0;
				string rlocEnable = "";
				Inread = RetrieveAttribute((Int32) CaptureAttributeID.ALLOW_LOCATION_TAGGING, ref rlocEnable);
				if (Inread != 0)
				{
					MyHelper.message = "Failed on get EnableLocation with IITCImage4.GetCaptureAttribute(ALLOW_LOCATION_TAGGING).";
					MyHelper.ImgCapResult = Inread;
				}
				string enableStr = rlocEnable.ToLower();
				Boolean isEnbale;
				if ( enableStr=="true" )
				{
					isEnbale=true;
				}
				else
				{
					isEnbale=false;
				}
				return isEnbale;
			}
			// Boolean.ToString sends True or False, which the getter's lower-case comparison reads
			// back correctly.
			set
			{
			    if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}

				Int32 Inread = 0;
				string enableStr=value.ToString();
				StringBuilder locEnable = new StringBuilder(enableStr);
				Inread = DllImportWrapper.ITCIMAGER_SetAttribute((Int32) CaptureAttributeID.ALLOW_LOCATION_TAGGING, locEnable);
				if (Inread != 0)
				{
					MyHelper.message = "Failed on set EnableLocation with IITCImage4.SetCaptureAttribute(ALLOW_LOCATION_TAGGING).";
					MyHelper.ImgCapResult = Inread;
				}
			}
		}

        /// <summary>
        /// Reads group 0x6C field 0xD0 with ITCIMAGER_StatusReadCommand and decodes a fixed reply
        /// layout: bytes 4-5 hold the default value, byte 7 a capability bit mask, bytes 8-9 the
        /// increment, bytes 10-11 the minimum and bytes 12-13 the maximum, all 16-bit values
        /// big-endian. A failed read clears only FocusConfigSupported and leaves the other fields
        /// at their zero defaults.
        /// </summary>
        private void GetFocusConfigValue()
        {
            Boolean fInClose;
            Int32 bytesToGet = 2;
            byte[] cmdBuffer = new byte[bytesToGet];
            byte[] ucOutputVal = new byte[1024];
            Int32 output_size = -1;
            cmdBuffer[0] = (byte)0x6C; //Imaging Ctlrs Group ID
            cmdBuffer[1] = (byte)0xD0; //Focus Control Field ID

            fInClose = DllImportWrapper.ITCIMAGER_StatusReadCommand(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

            if (fInClose == true)
            {
                FocusConfigSupported = true;
                byte[] tmpLenByte = new byte[2];
                tmpLenByte[0] = ucOutputVal[4];
                tmpLenByte[1] = ucOutputVal[5];
                // Big-endian to host order: on a little-endian CPU the two bytes are swapped
                // before BitConverter.ToInt16, so bytes 0x01 0x2C read as 300.
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpLenByte);
                }
                DefaultFocusValueData = BitConverter.ToInt16(tmpLenByte, 0);

                // Bit mask for Focus Control Status 
                Int32 bitMask = (Int32)ucOutputVal[7];

                // Example: a mask of 0x0B sets automatic (0x01), manual (0x02) and get-config
                // (0x08) support, and leaves set-config (0x04) and single focus (0x10) false.
                if ((bitMask & 0x01) != 0) // Automatic Control is supported
                {
                    AutomaticControlSupported = true;
                }
                else
                {
                    AutomaticControlSupported = false;
                }

                if ((bitMask & 0x02) != 0) // ManualControl is supported
                {
                    ManualControlSupported = true;
                }
                else
                {
                    ManualControlSupported = false;
                }

                if ((bitMask & 0x04) != 0) // SetConfig is supported since chip level.
                {
                    SetConfigSupported = true;
                }
                else
                {
                    SetConfigSupported = false;
                }

                if ((bitMask & 0x08) != 0) // GetConfig is supported since chip level.
                {
                    GetConfigSupported = true;
                }
                else
                {
                    GetConfigSupported = false;
                }

                if ((bitMask & 0x10) != 0) // Only one focus cycle is allowed. System will do this for you.
                {
                    SingleFocusSupported = true;
                }
                else
                {
                    SingleFocusSupported = false;
                }

                byte[] tmpShortByte = new byte[2];
                tmpShortByte[0] = ucOutputVal[8];
                tmpShortByte[1] = ucOutputVal[9];
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpShortByte);
                }
                FocusIncrementData = BitConverter.ToInt16(tmpShortByte, 0);
                byte[] tmpMinByte = new byte[2];
                tmpMinByte[0] = ucOutputVal[10];
                tmpMinByte[1] = ucOutputVal[11];
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpMinByte);
                }
                MinimumManualFocusValueAllowed = BitConverter.ToInt16(tmpMinByte, 0);
                byte[] tmpMaxByte = new byte[2];
                tmpMaxByte[0] = ucOutputVal[12];
                tmpMaxByte[1] = ucOutputVal[13];
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpMaxByte);
                }
                MaximumManualFocusValueAllowed = BitConverter.ToInt16(tmpMaxByte, 0);
            }
            else
            {
                FocusConfigSupported = false;
            }
        }
        /// <summary>
        /// Default focus value on device.
        /// </summary>
        public Int16 ImagerFocusDefaultValue
        {
            // This getter and the three below it only return values that GetFocusConfigValue
            // cached during construction. They make no device call and record -9999 when the focus
            // block was not read.
            get
            {
                if (!FocusConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                return DefaultFocusValueData;
            }
        }

        /// <summary>
        /// Incremental value on device.
        /// </summary>
        public Int16 ImagerFocusIncrementValue
        {
            get
            {
                if (!FocusConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                return FocusIncrementData;
            }
        }
        /// <summary>
        /// Minimum focal distance.
        /// </summary>
        public Int16 ImagerFocusMinimumValue
        {
            get
            {
                if (!FocusConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                return MinimumManualFocusValueAllowed;
            }
        }
        /// <summary>
        /// Maximum focal distance.
        /// </summary>
        public Int16 ImagerFocusMaximumValue
        {
            get
            {
                if (!FocusConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                return MaximumManualFocusValueAllowed;
            }
        }

        /// <summary>
        /// Gets/sets the imager focus method.  
        /// Values: 
        /// 0 = Manual Focus, 
        /// 1 - 255 = Automatic, 
        /// 1 = Automatic Continuous Focus(The system will automatically perform new autofocus calculations when frame parameters are changed or manually triggered via a single autofocus command), 
        /// 2 = Automatic Single Focus(The system performs an autofocus calculation one time before the frame is valid, until the next single autofocus command), 
        /// 3 = Macro(User defined hyperfocal distance for standard application - fixed focus), 
        /// 4 = Extended(User defined hyperfocal distance used for extended working distance applications - fixed focus).
        /// </summary>
        public ImagerFocusMethodType ImagerFocusMethod
        {
            // Reads group 0x7B field 0x65 and casts byte 2 to the enum; a failed read records -83
            // and returns the cached value.
            get
            {
                if (!FocusConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                if (!(AutomaticControlSupported || ManualControlSupported || SingleFocusSupported))
                {
                    MyHelper.ImgCapResult = -9999;
                }
                Int32 inputLength = 2;
                byte[] inputValue = new byte[inputLength];
                Boolean fInRead;
                Int32 output_size = -1;
                byte[] ucOutputVal = new byte[1024];
                inputValue[0] = (byte)0x7B; //ScanAndDecode Group ID
                inputValue[1] = (byte)0x65; //Imager Focus Method Field ID
                fInRead = DllImportWrapper.ITCIMAGER_GetConfigInfo(
                    inputValue,
                    inputLength,
                    ucOutputVal,
                    ref output_size);
                if (fInRead == true)
                {
                    ImagerFocusMethodData = (ImagerFocusMethodType)ucOutputVal[2];
                }
                else
                {
                    MyHelper.ImgCapResult = -83;
                }
                return ImagerFocusMethodData;
            }
            // Requires CAMERA and focus support, and checks the requested mode against the bit
            // mask: 0 needs manual, 1 automatic and 2 single-focus support. Modes 3 and 4 have no
            // extra check, and the range 0 to 4 is passed to TestValues.
            set
            {
				if (CurrentImageSource != ImagerCapture.CAMERA)
				{
					MyHelper.ImgCapResult = -9999;
				}
                if (!FocusConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                Int32 tmpValue=(Int32)value;
                if ((tmpValue==0)& !ManualControlSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                if ((tmpValue==1)& !AutomaticControlSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                if ((tmpValue==2)& !SingleFocusSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                MyHelper.TestValues((Int32)value,0,4,"ImagerFocusMethod");
                
                Int32 inputLength = 3;
                byte[] inputValue = new byte[inputLength];
                Boolean fInsetConfig;
                inputValue[0] = (byte)0x7B; //ScanAndDecode Group ID
                inputValue[1] = (byte)0x65; //Imager Focus Method Field ID
                inputValue[2] = (byte)(Int32)value;
                // Prefers ITCIMAGER_SetConfigInfo2, which returns a status code: NOT_SUPPORT
                // records -9800, and any other nonzero code records -84. If that call throws
                // MissingMethodException, the boolean ITCIMAGER_SetConfigInfo is used instead,
                // with -84 recorded on false.
                try
                {
                    Int32 resVal = DllImportWrapper.ITCIMAGER_SetConfigInfo2(inputValue, inputLength);
                    if (resVal == NOT_SUPPORT)
                    {
						MyHelper.ImgCapResult = -9800; // This is a hardware error.
					}
					else if (resVal != SUCCESS)
					{
						MyHelper.ImgCapResult = -84;
					}
				}
				catch (MissingMethodException)
				{
					fInsetConfig=DllImportWrapper.ITCIMAGER_SetConfigInfo(inputValue, inputLength);
                    if (fInsetConfig == false)
					{
						MyHelper.ImgCapResult = -84;
					}
				}
            }
        }

        /// <summary>
        /// Get the SDK Focus Config status value for Focus Config.
        /// </summary>
        public Boolean isImagerFocusConfigSupported
        {
            // These four flags come straight from GetFocusConfigValue and, unlike the value
            // getters, do not check whether the device is open.
            get
            {
                return FocusConfigSupported;
            }
        }

        /// <summary>
        /// Get the SDK Manual Control value for Focus Config.
        /// </summary>
        public Boolean isImagerManualFocusSupported
        {
            get
            {
                return ManualControlSupported;
            }
        }
        /// <summary>
        /// Get the SDK Automatic Control value for Focus Config.
        /// </summary>
        public Boolean isImagerAutomaticContinuousFocusSupported
        {
            get
            {
                return AutomaticControlSupported;
            }
        }
        /// <summary>
        /// Get the SDK Single Control value for Focus Config.
        /// </summary>
        public Boolean isImagerAutomaticSingleFocusSupported
        {
            get
            {
                return SingleFocusSupported;
            }
        }

        /// <summary>
        /// Change focus condition.
        /// Value: 0 = Single Focus.
        /// </summary>
		public void ImagerFocusControl(ImagerFocusControlType Focus)
        {
            // After checking focus and single-focus support, sends the only allowed value, 0
            // (TestValues range 0 to 0), to group 0x7B field 0x65 through
            // ITCIMAGER_ControlCommandSettings rather than SetConfigInfo; a false result records
            // -87.
            if (!ImageOpenSuccess || CalledDispose)
            {
                MyHelper.ImgCapResult = -2;
            }
            if (!FocusConfigSupported)
            {
				MyHelper.ImgCapResult = -9999;
            }
            
            if (!SingleFocusSupported)
            {
                MyHelper.ImgCapResult = -9999;
            }
            MyHelper.TestValues((Int32)Focus, 0, 0, "ImagerFocusControl");

            Int32 tmpLen = 3;
            byte[] inputVal = new byte[tmpLen];
            Boolean fInClose;
            inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
            inputVal[1] = (byte)0x65; //Imager Focus Method Field ID
            inputVal[2] = (byte)(Int32)Focus;

            fInClose = DllImportWrapper.ITCIMAGER_ControlCommandSettings(inputVal, tmpLen);

            if (fInClose == false)
            {
                MyHelper.ImgCapResult = -87;
            }
        }

        /// <summary>
        /// Return current focal distance.
        /// </summary>
		public Int16 ImagerManualFocusSetting
        {
            // Needs the get-config bit. Reads field 0x95 and combines reply bytes 2 and 3 as a
            // big-endian Int16; a failed read records -85 and returns the last cached value.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!FocusConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                if (!GetConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                Int32 inputLength = 2;
                byte[] ucRetBuffer2 = new byte[inputLength];
                Boolean fInRead;
				byte[] ucOutputVal = new byte[1024];
                Int32 output_size = -1;
                ucRetBuffer2[0] = (byte)0x7B; //ScanAndDecode Group ID
                ucRetBuffer2[1] = (byte)0x95; //Imager Manual Focus Setting Field ID

                fInRead = DllImportWrapper.ITCIMAGER_GetConfigInfo(ucRetBuffer2, inputLength, ucOutputVal, ref output_size);
                if (fInRead == true)
                {
                    byte[] tmpByte = new byte[2];
                    tmpByte[0] = ucOutputVal[2];
                    tmpByte[1] = ucOutputVal[3];
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(tmpByte);
                    }
                    ManualFocusSettingData = BitConverter.ToInt16(tmpByte, 0);
                }
                else
                {
                    MyHelper.ImgCapResult = -85;
                }
                return ManualFocusSettingData;
            }
            // Needs the set-config bit, and the value is checked against the minimum and maximum
            // read at construction. Example: 300 becomes little-endian bytes 2C 01, swapped to 01
            // 2C, so the command is 7B 95 01 2C; a false result records -86.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!FocusConfigSupported)
                {
					MyHelper.ImgCapResult = -9999;
                }
                if (!SetConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                MyHelper.TestInt16tValues(value, MinimumManualFocusValueAllowed, MaximumManualFocusValueAllowed,
                                          "ImagerManualFocusSetting");
                Int32 inputLength = 4;
                byte[] ucRetBuffer2 = new byte[inputLength];
                Boolean fInsetConfig;
                byte[] tmpByte = BitConverter.GetBytes(value);
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpByte);
                }
                ucRetBuffer2[0] = (byte)0x7B; //ScanAndDecode Group ID
                ucRetBuffer2[1] = (byte)0x95; //Imager Manual Focus Setting Field ID
                ucRetBuffer2[2] = tmpByte[0];
                ucRetBuffer2[3] = tmpByte[1];
                fInsetConfig = DllImportWrapper.ITCIMAGER_SetConfigInfo(ucRetBuffer2, inputLength);

                if (fInsetConfig == false)
                {
                    MyHelper.ImgCapResult = -86;
                }
            }
        }
        /// <summary>
        /// Same reply layout as GetFocusConfigValue, read from field 0xD1. Only bits 0x01
        /// (automatic), 0x04 (set-config) and 0x08 (get-config) of byte 7 are used.
        /// </summary>
        private void GetFlashConfigValue()
        {
            Boolean fInClose;
            Int32 bytesToGet = 2;
            byte[] cmdBuffer = new byte[bytesToGet];
            byte[] ucOutputVal = new byte[1024];
            Int32 output_size = -1;
            cmdBuffer[0] = (byte)0x6C; //Imaging Ctlrs Group ID
            cmdBuffer[1] = (byte)0xD1; //Strobe Control Field ID

            fInClose = DllImportWrapper.ITCIMAGER_StatusReadCommand(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

            if (fInClose == true)
            {
                FlashConfigSupported = true;
                byte[] tmpLenByte = new byte[2];
                tmpLenByte[0] = ucOutputVal[4];
                tmpLenByte[1] = ucOutputVal[5];
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpLenByte);
                }
                FlashDefaultValueData = BitConverter.ToInt16(tmpLenByte, 0);

                // Bit mask for Flash Status 
                Int32 bitMask = (Int32)ucOutputVal[7];

                if ((bitMask & 0x01) != 0) // Automatic flash is supported
                {
                    FlashAutomaticSupported = true;
                }
                else
                {
                    FlashAutomaticSupported = false;
                }

                if ((bitMask & 0x04) != 0) // SetConfig is supported since chip level.
                {
                    FlashSetConfigSupported = true;
                }
                else
                {
                    FlashSetConfigSupported = false;
                }

                if ((bitMask & 0x08) != 0) // GetConfig is supported since chip level.
                {
                    FlashGetConfigSupported = true;
                }
                else
                {
                    FlashGetConfigSupported = false;
                }

                byte[] tmpShortByte = new byte[2];
                tmpShortByte[0] = ucOutputVal[8];
                tmpShortByte[1] = ucOutputVal[9];
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpShortByte);
                }
                FlashIntensityIncrementData = BitConverter.ToInt16(tmpShortByte, 0);
                byte[] tmpMinByte = new byte[2];
                tmpMinByte[0] = ucOutputVal[10];
                tmpMinByte[1] = ucOutputVal[11];
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpMinByte);
                }
                FlashIntensityMinimumValueAllowed = BitConverter.ToInt16(tmpMinByte, 0);
                byte[] tmpMaxByte = new byte[2];
                tmpMaxByte[0] = ucOutputVal[12];
                tmpMaxByte[1] = ucOutputVal[13];
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpMaxByte);
                }
                FlashIntensityMaximumValueAllowed = BitConverter.ToInt16(tmpMaxByte, 0);
            }
            else
            {
                FlashConfigSupported = false;
            }
        }
        /// <summary>
        /// Default flash value on device.
        /// </summary>
        public Int16 ImagerFlashDefaultValue
        {
            // This and the other flash limit getters return values cached at construction by
            // GetFlashConfigValue. They make no device call and record -9999 when the flash block
            // was not read.
            get
            {
                if (!FlashConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                return FlashDefaultValueData;
            }
        }

        /// <summary>
        /// Incremental value on device.
        /// </summary>
        public Int16 ImagerFlashIncrementValue
        {
            get
            {
                if (!FlashConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                return FlashIntensityIncrementData;
            }
        }

        /// <summary>
        /// Get the SDK Flash Config status value.
        /// </summary>
        public Boolean isImagerFlashConfigSupported
        {
            // Flags from the construction-time flash read, returned without an open check.
            get
            {
                return FlashConfigSupported;
            }
        }

        /// <summary>
        /// Get the Automatic Flash status value.
        /// </summary>
        public Boolean isImagerAutomaticFlashSupported
        {
            get
            {
                return FlashAutomaticSupported;
            }
        }

        /// <summary>
        /// Minimum intensity, default is "0".
        /// </summary>
        public Int16 ImagerFlashMinimumValue
        {
            get
            {
                if (!FlashConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                return FlashIntensityMinimumValueAllowed;
            }
        }

        /// <summary>
        /// Maximum intensity, default is "0".
        /// </summary>
        public Int16 ImagerFlashMaximumValue
        {
            get
            {
                if (!FlashConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                return FlashIntensityMaximumValueAllowed;
            }
        }

        /// <summary>
        /// Gets/sets the imager flash method.  Values: 
        /// 0 = No Flash, 1 - 100 = Manual(intensity) , 1 = Always Flash, 
        /// 2 = Automatically flash flash as necessary.
        /// </summary>
        public ImagerFlashMethodType ImagerFlashMethod
        {
            // Reads field 0x66 and casts byte 2 to the enum; a failed read records -88.
            get
            {
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!FlashConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                Int32 inputLength = 2;
                Boolean fInRead;
                byte[] inputValue = new byte[inputLength];
                Int32 output_size = -1;
                byte[] ucOutputVal = new byte[1024];
                inputValue[0] = (byte)0x7B; //ScanAndDecode Group ID
                inputValue[1] = (byte)0x66; //Imager Flash Method Field ID
                fInRead = DllImportWrapper.ITCIMAGER_GetConfigInfo(
                    inputValue,
                    inputLength,
                    ucOutputVal,
                    ref output_size);
				if (fInRead == true)
				{
					FlashMethodData = (ImagerFlashMethodType)ucOutputVal[2];
				}
				else
				{
					MyHelper.ImgCapResult = -88;
				}
				return FlashMethodData;
			}
			// Range 0 to 2, and mode 2 also needs the automatic bit. Written with SetConfigInfo; a
			// false result records -89.
			set
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!FlashConfigSupported)
                {
					MyHelper.ImgCapResult = -9999;
                }
                Int32 tmpValue = (Int32)value;
                MyHelper.TestValues((Int32)value,0,2,"ImagerFlashMethod");
                // Manual flash is not supported here 
                // Some device might support these manual flash option but we don't config as 
                // manual flash, We will not allow developers operate manual flash intensity control.
                if ((tmpValue == 2) & !FlashAutomaticSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
				Int32 inputLength = 3;
				byte[] inputValue = new byte[inputLength];
				inputValue[0] = (byte)0x7B; //ScanAndDecode Group ID
				inputValue[1] = (byte)0x66; //Imager Flash Method Field ID
				inputValue[2] = (byte)(Int32)value;

				bool fInsetConfig = DllImportWrapper.ITCIMAGER_SetConfigInfo(
					inputValue,
					inputLength);

				if (fInsetConfig == false)
				{
					MyHelper.ImgCapResult = -89;
				}
			}	
		}
		
        /// <summary>
        /// Gets/sets the SDK flash setting value.
        /// </summary>
		public Int16 ImagerFlashSetting
		{
            // Needs the flash get-config bit. Reads field 0x96 as a big-endian Int16 from reply
            // bytes 2-3; a failed read records -90.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!FlashConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                if (!FlashGetConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                Int32 inputLength = 2;
                Boolean fInRead;
                byte[] ucRetBuffer2 = new byte[inputLength];
                Int32 output_size = -1;
                byte[] ucOutputVal = new byte[1024];
                ucRetBuffer2[0] = (byte)0x7B; //ScanAndDecode Group ID
                ucRetBuffer2[1] = (byte)0x96; //Imager Flash Setting Field ID

                fInRead = DllImportWrapper.ITCIMAGER_GetConfigInfo(ucRetBuffer2, inputLength, ucOutputVal, ref output_size);
                if (fInRead == true)
                {
                    byte[] tmpByte = new byte[2];
                    tmpByte[0] = ucOutputVal[2];
                    tmpByte[1] = ucOutputVal[3];
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(tmpByte);
                    }
                    FlashSettingData = BitConverter.ToInt16(tmpByte, 0);
                }
                else
                {
                    MyHelper.ImgCapResult = -90;
                }
                return FlashSettingData;
            }
            // Needs the set-config bit. The value is checked against the flash minimum and maximum
            // and sent big-endian as bytes 2-3 of a four-byte command; a false result records -91.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!FlashConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                if (!FlashSetConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                MyHelper.TestInt16tValues(value, FlashIntensityMinimumValueAllowed, FlashIntensityMaximumValueAllowed,
                                          "ImagerFlashSetting");
                Int32 inputLength = 4;
                byte[] ucRetBuffer2 = new byte[inputLength];
                Boolean fInsetConfig;
                byte[] tmpByte = BitConverter.GetBytes(value);
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpByte);
                }
                ucRetBuffer2[0] = (byte)0x7B; //ScanAndDecode Group ID
                ucRetBuffer2[1] = (byte)0x96; //Imager Flash Setting Field ID
                ucRetBuffer2[2] = tmpByte[0];
                ucRetBuffer2[3] = tmpByte[1];
                fInsetConfig = DllImportWrapper.ITCIMAGER_SetConfigInfo(ucRetBuffer2, inputLength);

                if (fInsetConfig == false)
                {
                    MyHelper.ImgCapResult = -91;
                }
            }
        }
        /// <summary>
        /// Reads field 0xD2 with the same layout as focus and flash, using bits 0x01 automatic,
        /// 0x02 manual, 0x04 set-config and 0x08 get-config. Unlike the other two readers, it first
        /// checks that the device is open.
        /// </summary>
        private void GetTorchConfigValue()
        {
            if (!ImageOpenSuccess || CalledDispose)
            {
                MyHelper.ImgCapResult = -2;
            }
            Boolean fInClose;
            Int32 bytesToGet = 2;
            byte[] cmdBuffer = new byte[bytesToGet];
            byte[] ucOutputVal = new byte[1024];
            Int32 output_size = -1;
            cmdBuffer[0] = (byte)0x6C; //Imaging Ctlrs Group ID
            cmdBuffer[1] = (byte)0xD2; //Torch Control Field ID

            fInClose = DllImportWrapper.ITCIMAGER_StatusReadCommand(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

            if (fInClose == true)
            {
                TorchConfigSupported = true;
                byte[] tmpLenByte = new byte[2];
                tmpLenByte[0] = ucOutputVal[4];
                tmpLenByte[1] = ucOutputVal[5];
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpLenByte);
                }
                TorchDefaultValueData = BitConverter.ToInt16(tmpLenByte, 0);

                // Bit mask for Torch Control Status 
                Int32 bitMask = (Int32)ucOutputVal[7];

                if ((bitMask & 0x01) != 0) // Automatic is supported
                {
                    TorchAutomaticSupported = true;
                }
                else
                {
                    TorchAutomaticSupported = false;
                }

                if ((bitMask & 0x02) != 0) // Manual is supported
                {
                    TorchManualSupported = true;
                }
                else
                {
                    TorchManualSupported = false;
                }

                if ((bitMask & 0x04) != 0) // SetConfig is supported since chip level.
                {
                    TorchSetConfigSupported = true;
                }
                else
                {
                    TorchSetConfigSupported = false;
                }

                if ((bitMask & 0x08) != 0) // GetConfig is supported since chip level.
                {
                    TorchGetConfigSupported = true;
                }
                else
                {
                    TorchGetConfigSupported = false;
                }

                byte[] tmpShortByte = new byte[2];
                tmpShortByte[0] = ucOutputVal[8];
                tmpShortByte[1] = ucOutputVal[9];
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpShortByte);
                }
                TorchIntensityIncrementData = BitConverter.ToInt16(tmpShortByte, 0);
                byte[] tmpMinByte = new byte[2];
                tmpMinByte[0] = ucOutputVal[10];
                tmpMinByte[1] = ucOutputVal[11];
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpMinByte);
                }
                TorchIntensityMinimumValueAllowed = BitConverter.ToInt16(tmpMinByte, 0);
                byte[] tmpMaxByte = new byte[2];
                tmpMaxByte[0] = ucOutputVal[12];
                tmpMaxByte[1] = ucOutputVal[13];
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpMaxByte);
                }
                TorchIntensityMaximumValueAllowed = BitConverter.ToInt16(tmpMaxByte, 0);
            }
            else
            {
                TorchConfigSupported = false;
            }
        }

        /// <summary>
        /// Default Torch value on device.
        /// </summary>
        public Int16 ImagerTorchDefaultValue
        {
            // The four torch limit getters return values cached by GetTorchConfigValue, recording
            // -2 or -9999 when their checks fail.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!TorchConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }

				return TorchDefaultValueData;
			}
		}

        /// <summary>
        /// Incremental value on device.
        /// </summary>
        public Int16 ImagerTorchIncrementValue
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!TorchConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                return TorchIntensityIncrementData;
            }
        }

        /// <summary>
        /// Minimum intensity, default is "0".
        /// </summary>
        public Int16 ImagerTorchIntensityMinimumValue
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!TorchConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                return TorchIntensityMinimumValueAllowed;
            }
        }

        /// <summary>
        /// Maximum intensity, default is "0".
        /// </summary>
        public Int16 ImagerTorchIntensityMaximumValue
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!TorchConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                return TorchIntensityMaximumValueAllowed;
            }
        }

        /// <summary>
        /// Gets/sets the imager torch method.  
        /// Values: 
        /// 0 = Manual Torch, 
        /// 1 - 100 = Manual(intensity) , 
        /// 1 = Automatic Torch, 
        /// 3 = Ambient Automatic.
        /// </summary>
        public ImagerTorchMethodType ImagerTorchMethod
        {
            // Reads field 0x67 and casts byte 2 to the enum; it needs automatic or manual support,
            // and a failed read records -93.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!TorchConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                if (!(TorchAutomaticSupported || TorchManualSupported))
                {
                    MyHelper.ImgCapResult = -9999;
                }
                Int32 inputLength = 2;
                byte[] inputValue = new byte[inputLength];
                Boolean fInRead;
                Int32 output_size = -1;
                byte[] ucOutputVal = new byte[1024];
                inputValue[0] = (byte)0x7B; //ScanAndDecode Group ID
                inputValue[1] = (byte)0x67; //Imager Torch Method Field ID
                fInRead = DllImportWrapper.ITCIMAGER_GetConfigInfo(
                    inputValue,
                    inputLength,
                    ucOutputVal,
                    ref output_size);
				if (fInRead == true)
				{
					ImagerTorchMethodData = (ImagerTorchMethodType)ucOutputVal[2];
				}
				else
				{
					MyHelper.ImgCapResult = -93;
				}
				return ImagerTorchMethodData;
			}
			// Mode 0 needs manual support and mode 1 automatic support, while mode 2 has no extra
			// check. The range is 0 to 2, and a false result records -94.
			set
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!TorchConfigSupported)
                {
					MyHelper.ImgCapResult = -9999;
                }

                Int32 tmpValue=(Int32)value;
                if ((tmpValue==0)& !TorchManualSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                if ((tmpValue==1)& !TorchAutomaticSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                MyHelper.TestValues((Int32)value,0,2,"ImagerTorchMethod");
				Int32 inputLength = 3;
				byte[] inputValue = new byte[inputLength];
				inputValue[0] = (byte)0x7B; //ScanAndDecode Group ID
				inputValue[1] = (byte)0x67; //Imager Torch Method Field ID
				inputValue[2] = (byte)(Int32)value;

				bool fInsetConfig = DllImportWrapper.ITCIMAGER_SetConfigInfo(
					inputValue,
					inputLength);

				if (fInsetConfig == false)
				{
					MyHelper.ImgCapResult = -94;
				}
			}	
		}
		
        /// <summary>
        /// Gets/sets the SDK torch intensity setting value.
        /// </summary>
		public Int16 ImagerTorchIntensitySetting
		{
            // Field 0x97, a big-endian Int16 in reply bytes 2-3; needs the torch get-config bit,
            // and a failed read records -95.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!TorchConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                if (!TorchGetConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                Int32 inputLength = 2;
                Boolean fInRead;
                byte[] ucRetBuffer2 = new byte[inputLength];
                Int32 output_size = -1;
                byte[] ucOutputVal = new byte[1024];
                ucRetBuffer2[0] = (byte)0x7B; //ScanAndDecode Group ID
                ucRetBuffer2[1] = (byte)0x97; //Imager Torch Intensity Setting Field ID

                fInRead = DllImportWrapper.ITCIMAGER_GetConfigInfo(ucRetBuffer2, inputLength, ucOutputVal, ref output_size);
                if (fInRead == true)
                {
                    byte[] tmpByte = new byte[2];
                    tmpByte[0] = ucOutputVal[2];
                    tmpByte[1] = ucOutputVal[3];
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(tmpByte);
                    }
                    TorchIntensitySettingData = BitConverter.ToInt16(tmpByte, 0);
                }
                else
                {
                    MyHelper.ImgCapResult = -95;
                }
                return TorchIntensitySettingData;
            }
            // Checked against the torch minimum and maximum and sent as a four-byte command with
            // the value big-endian; a false result records -96.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!TorchConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                if (!TorchSetConfigSupported)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                MyHelper.TestInt16tValues(value, TorchIntensityMinimumValueAllowed, TorchIntensityMaximumValueAllowed,
                                          "ImagerTorchIntensitySetting");
                Int32 inputLength = 4;
                byte[] ucRetBuffer2 = new byte[inputLength];
                Boolean fInsetConfig;
                byte[] tmpByte = BitConverter.GetBytes(value);
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tmpByte);
                }
                ucRetBuffer2[0] = (byte)0x7B; //ScanAndDecode Group ID
                ucRetBuffer2[1] = (byte)0x97; //Imager Torch Setting Field ID
                ucRetBuffer2[2] = tmpByte[0];
                ucRetBuffer2[3] = tmpByte[1];
                fInsetConfig = DllImportWrapper.ITCIMAGER_SetConfigInfo(ucRetBuffer2, inputLength);

                if (fInsetConfig == false)
                {
                    MyHelper.ImgCapResult = -96;
                }
            }
        }
        /// <summary>
        /// Change manual torch control condition.
        /// </summary>
		public void ImagerManualTorchControl(ImagerManualTorchControlType TorchStatus)
        {
            // Sends 0 or 1 to field 0x67, the field ImagerTorchMethod writes, but through
            // ITCIMAGER_ControlCommandSettings. It needs manual torch support, and a false result
            // records -97.
            if (!ImageOpenSuccess || CalledDispose)
            {
                MyHelper.ImgCapResult = -2;
            }
            if (!TorchConfigSupported)
            {
				MyHelper.ImgCapResult = -9999;
            }

            if (!TorchManualSupported)
            {
                MyHelper.ImgCapResult = -9999;
            }
            MyHelper.TestValues((Int32)TorchStatus, 0, 1, "ImagerManualTorchControl");

            Int32 tmpLen = 3;
            byte[] inputVal = new byte[tmpLen];
            Boolean fInClose;
            inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
            inputVal[1] = (byte)0x67; //Imager Torch Method Field ID
            inputVal[2] = (byte)(Int32)TorchStatus;

            fInClose = DllImportWrapper.ITCIMAGER_ControlCommandSettings(inputVal, tmpLen);

            if (fInClose == false)
            {
                MyHelper.ImgCapResult = -97;
            }
        }

        /// <summary>
        /// If enabled, the viewfinder window will be displayed during pictures capture.
        /// </summary>
		public Boolean ViewFinderEnable
		{
			// CAMERA only. VIEWFINDER_ENABLE is read as text, and only a case-insensitive true
			// gives true.
			get
			{
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (CurrentImageSource != CAMERA)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                Int32 Inread = 0;
				string CamViewEnable = "";
				Inread = RetrieveAttribute((Int32) CaptureAttributeID.VIEWFINDER_ENABLE, ref CamViewEnable);
				if (Inread != 0)
				{
					MyHelper.message = "Failed on get ViewFinderEnable with IITCImage4.GetCaptureAttribute(VIEWFINDER_ENABLE).";
					MyHelper.ImgCapResult = Inread;
				}

				string enableStr = CamViewEnable.ToLower();
				Boolean isEnable;
				if ( enableStr=="true" )
				{
					isEnable=true;
				}
				else
				{
					isEnable=false;
				}
				return isEnable;
			}
			// Sends True or False as text, the form the getter reads back.
			set
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (CurrentImageSource != CAMERA)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                Int32 Inread = 0;
				string enableStr=value.ToString();
				StringBuilder CamViewEnable = new StringBuilder(enableStr);
				Inread = DllImportWrapper.ITCIMAGER_SetAttribute((Int32) CaptureAttributeID.VIEWFINDER_ENABLE, CamViewEnable);
				if (Inread != 0)
				{
					MyHelper.message = "Failed on set ViewFinderEnable with IITCImage4.SetCaptureAttribute(VIEWFINDER_ENABLE).";
					MyHelper.ImgCapResult = Inread;
				}
			}
		}

        /// <summary>
        /// Set the coordinates of the viewfinder window to be displayed on the screen during picture capture. 
        /// The coordinates are defined such that the origin (0,0) starts in the upper right corner of the screen. 
        /// The format for the viewfinder coordinates is Left,Top,Right,Bottom in one string, eg. “40,40,280,200”.
        /// NOTE: Will be called new value, if you want to reset system default value, just use this attribute’s setter
        /// and pass a blank or empty string .
        /// </summary>
		public void SetViewFinderCoordinates(Int32 LeftPosition, Int32 TopPositon, Int32 RightPosition, Int32 BottomPosition)
		{
		    // Negative coordinates, or a rectangle with zero or negative width or height, record
		    // -9900. The values are then joined as Left,Top,Right,Bottom, so 40, 40, 280, 200
		    // becomes 40,40,280,200, which is sent as the VIEWFINDER_RECT attribute.
		    if (!ImageOpenSuccess || CalledDispose)
		    {
		        MyHelper.ImgCapResult = -2;
		    }
            if (CurrentImageSource != CAMERA)
            {
                MyHelper.ImgCapResult = -9999;
            }

            if (LeftPosition < 0 || TopPositon < 0 || RightPosition < 0 || BottomPosition < 0)
            {
                MyHelper.ImgCapResult = -9900;
            }
            if (RightPosition - LeftPosition <= 0 || BottomPosition - TopPositon <= 0)
            {
                MyHelper.ImgCapResult = -9900;
            }

			PictureBoxLeft=LeftPosition;
			PictureBoxTop=TopPositon;
			PictureBoxRight=RightPosition;
			PictureBoxButtom=BottomPosition;

			string strCapCoord=PictureBoxLeft.ToString()+","+PictureBoxTop.ToString()+","+PictureBoxRight.ToString()+","+PictureBoxButtom.ToString();
			Int32 Inread = 0;
			StringBuilder CapCoord = new StringBuilder(strCapCoord);
			Inread = DllImportWrapper.ITCIMAGER_SetAttribute((Int32) CaptureAttributeID.VIEWFINDER_RECT, CapCoord);
			if (Inread != 0)
			{
				MyHelper.message = "Failed on SetViewFinderCoordinates with IITCImage4.SetCaptureAttribute(VIEWFINDER_RECT).";
				MyHelper.ImgCapResult = Inread;
			}
		}
		/// <summary>
		/// After set by just call initial setter methods, Return our PictureBox’s location, width & height.
		/// </summary>
		/// <returns></returns>
		public string GetViewFinderCoordinates()
		{
		    // Returns the attribute text as the device reports it, in the same comma-separated
		    // form, or an empty string when the read fails.
		    if (!ImageOpenSuccess || CalledDispose)
		    {
		        MyHelper.ImgCapResult = -2;
		    }

			Int32 Inread = -1;
			string ViewFinderCoordinates = "";
			Inread = RetrieveAttribute((Int32) CaptureAttributeID.VIEWFINDER_RECT, ref ViewFinderCoordinates);
			if (Inread != 0)
			{
				MyHelper.message = "Failed on get GetViewFinderCoordinates with IITCImage4.GetCaptureAttribute(VIEWFINDER_RECT).";
				MyHelper.ImgCapResult = Inread;
			}
			return ViewFinderCoordinates;
		}

        /// <summary>
        /// Set CKeypad.SetButtonAction(Int32 whichButton, Int32 whichAction).
        /// Take a button ID and an action type to set a device's button action.
        /// Set the specified button action.
        /// Each action can be assigned to a single button only, only one button can be set to perform Configuration Mode.
        /// Actions only one button can be set to perform Configuration Mode must back to a default state.
        /// </summary>
		public void SetButtonAction(ButtonID inputButtonID, ButtonActionType inputButtonActionType)
		{
		    // Passes both enum values as integers to ITCIMAGER_SetDeviceButtonAction; a nonzero
		    // result is recorded.
		    if (!ImageOpenSuccess || CalledDispose)
		    {
		        MyHelper.ImgCapResult = -2;
		    }
            Int32 Inread = -1;
            Inread = DllImportWrapper.ITCIMAGER_SetDeviceButtonAction((Int32)inputButtonID, (Int32)inputButtonActionType);
            if (Inread != 0)
            {
                MyHelper.message = "Failed on SetButtonAction with CKeypad.SetButtonAction().";
                MyHelper.ImgCapResult = Inread;
            }
		}

        /// <summary>
        /// Use CKeypad.GetButtonAction(Int32 whichButton, Int32 whichAction) to get device's button action.
        /// Get the specified button action.
        /// </summary>
		public void GetButtonAction(ButtonID inputButtonID, ref ButtonActionType returnButtonActionType)
		{
		    // returnButtonActionType is changed only on success; on failure the caller's value
		    // stays as it was.
		    if (!ImageOpenSuccess || CalledDispose)
		    {
		        MyHelper.ImgCapResult = -2;
		    }
            Int32 Inread = -1;
            Int32 ucRetActType = 0;
            Inread = DllImportWrapper.ITCIMAGER_GetDeviceButtonAction((Int32)inputButtonID, ref ucRetActType);
			if (Inread != 0)
			{
				MyHelper.message = "Failed on GetButtonAction with CKeypad.GetButtonAction().";
				MyHelper.ImgCapResult = Inread;
				return ;
			}
			returnButtonActionType=(ButtonActionType) ucRetActType;
		}

        /// <summary>
        /// Most Video* properties from here to VideoBrightness follow one pattern: record -2 when
        /// closed and -9999 without snapshot support, then read or write the matching member of
        /// VideoImageConditioning. VideoImageRotation and VideoColorConversionEx differ, as noted
        /// at each.
        /// </summary>
        public ImageConditioning.ContrastEnhancementValue VideoContrastEnhancement
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return VideoImageConditioning.ContrastEnhancement;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                VideoImageConditioning.ContrastEnhancement = value;
            }
        }

        public ImageConditioning.TextEnhancementValue VideoTextEnhancement
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return VideoImageConditioning.TextEnhancement;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                VideoImageConditioning.TextEnhancement = value;
            }
        }
        /// <summary>
        /// For DEFAULT_SOURCE this delegates to VideoImageConditioning. For CAMERA it works with
        /// the device directly on group 0x7B field 0x48, which needs the driver version check from
        /// GetImagerCapability.
        /// </summary>
        public ImageConditioning.ImageRotationValue VideoImageRotation
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                ImageConditioning.ImageRotationValue ImgRotation = ImageConditioning.ImageRotationValue.None;
                if (CurrentImageSource == CAMERA)
                {
                    if (!CameraViewFinderImageRotationSupported)
                    {
                        MyHelper.ImgCapResult = -9999;
                    }
                    Int32 tmpLen = 2;
                    byte[] inputVal = new byte[tmpLen];
                    byte[] ucOutputVal = new byte[1024];
                    Int32 output_size = -1;
                    Boolean fInRead;
                    inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
                    inputVal[1] = (byte)0x48; //Image Rotation Field ID

                    fInRead = DllImportWrapper.ITCIMAGER_GetConfigInfo(inputVal, tmpLen, ucOutputVal, ref output_size);
                    if (fInRead == true)
                    {
                        // Read configuration data successfully.
                        int imageRotationType = ucOutputVal[2];
                        // Device codes map as 0 to None, 2 to Degrees_90, 1 to Degrees_180 and 3
                        // to Degrees_270; any other code records -9999 and returns None.
                        switch (imageRotationType)
                        {
                            case 0:
                                ImgRotation = ImageConditioning.ImageRotationValue.None;
                                break;
                            case 2:
                                ImgRotation = ImageConditioning.ImageRotationValue.Degrees_90;
                                break;
                            case 1:
                                ImgRotation = ImageConditioning.ImageRotationValue.Degrees_180;
                                break;
                            case 3:
                                ImgRotation = ImageConditioning.ImageRotationValue.Degrees_270;
                                break;
                            default:
                                MyHelper.ImgCapResult = -9999;
                                break;
                        }
                    }
                    else
                    {
                        MyHelper.ImgCapResult = -9999;
                    }
                }
                else
                {
                    ImgRotation = VideoImageConditioning.ImageRotation;
                }
                return ImgRotation;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                if (CurrentImageSource == CAMERA)
                {
                    if (!CameraViewFinderImageRotationSupported)
                    {
                        MyHelper.ImgCapResult = -9999;
                    }
                    if (MyHelper.TestValues((Int32)value, 0, 3, "ImageRotation"))
                    {
                        Int32 tmpLen = 3;
                        byte[] inputVal = new byte[tmpLen];
                        Boolean fInsetConfig;
                        inputVal[0] = (byte)0x7B; //ScanAndDecode Group ID
                        inputVal[1] = (byte)0x48; //Image Rotation Field ID
                        // Inverse of the getter's mapping: enum value 1 (Degrees90) is sent as
                        // 0x02 and value 2 (Degrees180) as 0x01, while 0 and 3 pass through
                        // unchanged.
                        switch ((Int32)(value))
                        {
                            case 0:		//None
                                inputVal[2] = 0x00; //CONDITION_ROTATION_NONE 
                                break;
                            case 1:		//Degrees90
                                inputVal[2] = 0x02; //CONDITION_ROTATION_90 
                                break;
                            case 2:		//Degrees180
                                inputVal[2] = 0x01; //CONDITION_ROTATION_180 
                                break;
                            case 3:		//Degrees270
                                inputVal[2] = 0x03; //CONDITION_ROTATION_270 
                                break;
                        }

                        fInsetConfig = DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal, tmpLen);
                        if (fInsetConfig == false)
                        {
                            MyHelper.ImgCapResult = -9999;
                        }
                    }
                }
                else
                {
                    VideoImageConditioning.ImageRotation = value;
                }
            }
        }

        public ImageConditioning.SubsamplingValue VideoSubsampling
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }

                return VideoImageConditioning.Subsampling;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                VideoImageConditioning.Subsampling = value;
            }
        }

        public Int32 VideoNoiseReduction
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                return VideoImageConditioning.NoiseReduction;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                VideoImageConditioning.NoiseReduction = value;
            }
        }

        public ImageConditioning.ImageLightingCorrectionValue VideoImageLightingCorrection
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                return VideoImageConditioning.ImageLightingCorrection;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                VideoImageConditioning.ImageLightingCorrection = value;
            }
        }

        public ImageConditioning.ReverseVideoValue VideoReverseImage
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                return VideoImageConditioning.ReverseVideo;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                VideoImageConditioning.ReverseVideo = value;
            }
        }

        public ImageConditioning.ColorConversionValue VideoColorConversion
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                return VideoImageConditioning.ColorConversion;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                // With the extended option on, setting ColorConversion also sets
                // ColorConversionEx: value 0 gives NoColorConversion and any other value gives
                // Grayscale, which keeps the two settings consistent.
                VideoImageConditioning.ColorConversion = value;
                if (supportColorConversionExOption == true)
                {
                    if ((Int32)value == 0)
                    {
                        VideoImageConditioning.ColorConversionEx = ImageConditioning.ColorConversionExValue.NoColorConversion;
                    }
                    else
                    {
                        VideoImageConditioning.ColorConversionEx = ImageConditioning.ColorConversionExValue.Grayscale;
                    }
                }
            }
        }

        /// <summary>
        /// Makes no snapshot-support check. The setter ignores the value without any report when
        /// the extended option is off.
        /// </summary>
        public ImageConditioning.ColorConversionExValue VideoColorConversionEx
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                return VideoImageConditioning.ColorConversionEx;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (supportColorConversionExOption == true)
                {
                    VideoImageConditioning.ColorConversionEx = value;
                }
            }
        }

        public ImageConditioning.ColorConversionBrightnessThresholdValue VideoColorConversionBrightnessThreshold
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                return VideoImageConditioning.ColorConversionBrightnessThreshold;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                VideoImageConditioning.ColorConversionBrightnessThreshold = value;
            }
        }

        public ImageConditioning.OutputCompressionValue VideoOutputCompression
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return VideoImageConditioning.OutputCompression;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                VideoImageConditioning.OutputCompression = value;
            }
        }

        public Int32 VideoOutputCompressionQuality
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return VideoImageConditioning.OutputCompressionQuality;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                VideoImageConditioning.OutputCompressionQuality = value;
            }
        }

        public Int32 VideoBrightness
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                return VideoImageConditioning.Brightness;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }

                VideoImageConditioning.Brightness = value;
            }
        }

        /// <summary>
        /// Gets or sets the SnapshotNotification state.  The default is 1 (Notify with files).
        /// </summary>
        SnapShotNotificationType SnapShotNotification
        {
            // Private, since no access modifier is given. The attribute text is parsed with
            // Int32.Parse, so an empty string left by a failed read throws FormatException.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                Int32 Inread = 0;
                string SnapshotNotification = "";
                Inread = RetrieveAttribute((Int32)CaptureAttributeID.SNAPSHOT_NOTIFICATION, ref SnapshotNotification);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on get SnapShotNotification with IITCImage4.GetCaptureAttribute(SNAPSHOT_NOTIFICATION).";
                    MyHelper.ImgCapResult = Inread;
                }
                SnapshotNotificationData = (SnapShotNotificationType)Int32.Parse(SnapshotNotification);
                return SnapshotNotificationData;
            }
            // Range 0 to 1. ImgCapInit sets StoredInFiles (1), and Dispose(bool) writes 0 directly
            // through ITCIMAGER_SetAttribute.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                MyHelper.TestValues((Int32)value,0,1,"SnapshotNotification");
                Int32 Inread = 0;
                Int32 iTmp = (Int32)value;
                StringBuilder SnapShotNotification = new StringBuilder(iTmp.ToString());
                Inread = DllImportWrapper.ITCIMAGER_SetAttribute((Int32) CaptureAttributeID.SNAPSHOT_NOTIFICATION, SnapShotNotification);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on set SnapShotNotification with IITCImage4.SetCaptureAttribute(SNAPSHOT_NOTIFICATION).";
                    MyHelper.ImgCapResult = Inread;
                }
            }
        }
        /// <summary>
        /// Gets or sets the SnapShotFileNameTemplate Attribute.
        /// IInput the name for this image.  Formatting options include name000.  The zeroes will be replaced by a sequence number.
        /// For instance, if snapshot00000.png is given as the file name, the first file written will be named "snapshot00000.png".
        /// The next will be named "snapshot00001" and so on.  The sequence number never resets, but it can roll over.
        /// </summary>

        public string SnapShotFileNameTemplate
        {
            // Rereads SNAPSHOT_FILE_NAME_SPEC on every call; a failed read returns and caches an
            // empty string.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                Int32 Inread = 0;
                string ImgDocument = "";
                Inread = RetrieveAttribute((Int32) CaptureAttributeID.SNAPSHOT_FILE_NAME_SPEC, ref ImgDocument);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on get SnapShotFileNameTemplate with IITCImage4.GetCaptureAttribute(SNAPSHOT_FILE_NAME_SPEC).";
                    MyHelper.ImgCapResult = Inread;
                }
                this._SnapShotFileNameTemplate = ImgDocument;
                return this._SnapShotFileNameTemplate;
            }
            // Leading and trailing spaces are trimmed before the template is cached and sent; a
            // null value throws NullReferenceException from Trim.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
                    MyHelper.ImgCapResult = -9999;
                }
                Int32 Inread = 0;
                string ImgDocument = value.Trim();
                this._SnapShotFileNameTemplate = ImgDocument;
                StringBuilder ImgDocSet = new StringBuilder(this._SnapShotFileNameTemplate);
                Inread = DllImportWrapper.ITCIMAGER_SetAttribute((Int32) CaptureAttributeID.SNAPSHOT_FILE_NAME_SPEC, ImgDocSet);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on set SnapShotFileNameTemplate with IITCImage4.SetCaptureAttribute(SNAPSHOT_FILE_NAME_SPEC).";
                    MyHelper.ImgCapResult = Inread;
                }
            }
        }

        /// <summary>
        /// Gets or sets the SnapShotMaxFileNumber.
        /// Max files number on device. (1~MAXUINT!, 0 default.)
        /// </summary>
        public UInt32 SnapShotMaxFileNumber
        {
            // Parsed with UInt32.Parse; empty text, including after a failed read, gives 0.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }

                Int32 Inread = 0;
                string MaxFileNumber = "";
                Inread = RetrieveAttribute((Int32) CaptureAttributeID.SNAPSHOT_MAX_SEQUENCE_NUM, ref MaxFileNumber);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on get SnapShotMaxFileNumber with IITCImage4.GetCaptureAttribute(SNAPSHOT_MAX_SEQUENCE_NUM).";
                    MyHelper.ImgCapResult = Inread;
                }
                if (MaxFileNumber.Length > 0)
                {
                    this.SnapShotMaxFileNumberData = UInt32.Parse(MaxFileNumber);
                }
                else
                {
                    this.SnapShotMaxFileNumberData = 0;
                }
                return this.SnapShotMaxFileNumberData;
            }
            // TestUintValues enforces 1 to UInt32.MaxValue; the value is then cached and sent as
            // decimal text.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MyHelper.TestUintValues(value,1,UInt32.MaxValue,"SnapShotMaxFileNumber");
                Int32 Inread = 0;
                this.SnapShotMaxFileNumberData = value;
                StringBuilder SnapShotMaxFileNumber = new StringBuilder(this.SnapShotMaxFileNumberData.ToString());
                Inread = DllImportWrapper.ITCIMAGER_SetAttribute(
                    (Int32)CaptureAttributeID.SNAPSHOT_MAX_SEQUENCE_NUM,
                    SnapShotMaxFileNumber);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on set SnapShotMaxFileNumber with IITCImage4.SetCaptureAttribute(SNAPSHOT_MAX_SEQUENCE_NUM).";
                    MyHelper.ImgCapResult = Inread;
                }
            }
        }

        /// <summary>
        /// Gets or sets the SnapShotNextFileNumber.Next file number for this instance.
        /// It will start at zero and increment by 1 each time the property is read.
        /// It can roll over.
        /// </summary>
        public UInt32 SnapShotNextFileNumber
        {
            // Reads SNAPSHOT_NEXT_SEQUENCE_NUM on every call, so the result follows the device's
            // counter rather than the cached field.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }

                Int32 Inread = 0;
                string NextFileNumber = "";
                Inread = RetrieveAttribute((Int32) CaptureAttributeID.SNAPSHOT_NEXT_SEQUENCE_NUM, ref NextFileNumber);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on get SnapShotNextFileNumber with IITCImage4.GetCaptureAttribute(SNAPSHOT_NEXT_SEQUENCE_NUM).";
                    MyHelper.ImgCapResult = Inread;
                }
                if (NextFileNumber.Length > 0)
                {
                    this.SnapShotNextFileNumberData = UInt32.Parse(NextFileNumber);
                }
                else
                {
                    this.SnapShotNextFileNumberData = 0;
                }
                return this.SnapShotNextFileNumberData;
            }
            // Same 1 to UInt32.MaxValue range as the maximum file number; sent as decimal text.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MyHelper.TestUintValues(value,1,UInt32.MaxValue,"SnapShotNextFileNumber");
                Int32 Inread = 0;
                this.SnapShotNextFileNumberData = value;
                StringBuilder SnapShotNextFileNumber = new StringBuilder(this.SnapShotNextFileNumberData.ToString());
                Inread = DllImportWrapper.ITCIMAGER_SetAttribute(
                    (Int32)CaptureAttributeID.SNAPSHOT_NEXT_SEQUENCE_NUM,
                    SnapShotNextFileNumber);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on set SnapShotNextFileNumber with IITCImage4.SetCaptureAttribute(SNAPSHOT_NEXT_SEQUENCE_NUM).";
                    MyHelper.ImgCapResult = Inread;
                }
            }
        }
        /// <summary>
        /// The SnapShot* conditioning properties below mirror the Video* ones but act on
        /// SnapShotImageConditioning, the wrapper built with sub-command 0xC1. Unlike
        /// VideoImageRotation, SnapShotImageRotation has no CAMERA branch.
        /// </summary>
        public ImageConditioning.ContrastEnhancementValue SnapShotContrastEnhancement
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.ContrastEnhancement;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                SnapShotImageConditioning.ContrastEnhancement = value;
            }
        }

        public ImageConditioning.TextEnhancementValue SnapShotTextEnhancement
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.TextEnhancement;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }

                SnapShotImageConditioning.TextEnhancement = value;
            }
        }

        public ImageConditioning.ImageRotationValue SnapShotImageRotation
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.ImageRotation;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                SnapShotImageConditioning.ImageRotation = value;
            }
        }

        public ImageConditioning.SubsamplingValue SnapShotSubsampling
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.Subsampling;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                SnapShotImageConditioning.Subsampling = value;
            }
        }

        public Int32 SnapShotNoiseReduction
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.NoiseReduction;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                SnapShotImageConditioning.NoiseReduction = value;
            }
        }

        public ImageConditioning.ImageLightingCorrectionValue SnapShotImageLightingCorrection
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.ImageLightingCorrection;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                SnapShotImageConditioning.ImageLightingCorrection = value;
            }
        }

        public ImageConditioning.ReverseVideoValue SnapShotReverseImage
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.ReverseVideo;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                SnapShotImageConditioning.ReverseVideo = value;
            }
        }

        public ImageConditioning.ColorConversionValue SnapShotColorConversion
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.ColorConversion;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                // Keeps ColorConversionEx in step in the same way as VideoColorConversion when the
                // extended option is on: 0 gives NoColorConversion, and anything else gives
                // Grayscale.
                SnapShotImageConditioning.ColorConversion = value;
                if (supportColorConversionExOption == true)
                {
                    if ((Int32)value == 0)
                    {
                        SnapShotImageConditioning.ColorConversionEx = ImageConditioning.ColorConversionExValue.NoColorConversion;
                    }
                    else
                    {
                        SnapShotImageConditioning.ColorConversionEx = ImageConditioning.ColorConversionExValue.Grayscale;
                    }
                }
            }
        }

        public ImageConditioning.ColorConversionExValue SnapShotColorConversionEx
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.ColorConversionEx;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                // Unlike VideoColorConversionEx, this property also checks snapshot support;
                // without the extended option the value is ignored.
                if (supportColorConversionExOption == true)
                {
                    SnapShotImageConditioning.ColorConversionEx = value;
                }
            }
        }

        public ImageConditioning.ColorConversionBrightnessThresholdValue SnapShotColorConversionBrightnessThreshold
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.ColorConversionBrightnessThreshold;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                SnapShotImageConditioning.ColorConversionBrightnessThreshold = value;
            }
        }

        public ImageConditioning.OutputCompressionValue SnapShotOutputCompression
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.OutputCompression;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                SnapShotImageConditioning.OutputCompression = value;
            }
        }

        public Int32 SnapShotOutputCompressionQuality
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.OutputCompressionQuality;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                SnapShotImageConditioning.OutputCompressionQuality = value;
            }
        }

        public Int32 SnapShotBrightness
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return SnapShotImageConditioning.Brightness;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSnapShot)
                {
					MyHelper.ImgCapResult = -9999;
                }
                SnapShotImageConditioning.Brightness = value;
            }
        }

        public Boolean isSnapShotColorConversionSupported
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                return SnapShotColorConversionSupported;
            }
        }

        /// <summary>
        /// Gets or sets the SignatureNotification state.  The default is 1 (Notify with files).
        /// </summary>
        public SignatureNotificationType SignatureNotification
        {
            // Parsed from the SIGCAP_NOTIFICATION text with Int32.Parse, so empty text left by a
            // failed read throws FormatException.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSigatureCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                Int32 Inread = 0;
                string SigNotification = "";
                Inread = RetrieveAttribute((Int32) CaptureAttributeID.SIGCAP_NOTIFICATION, ref SigNotification);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on get SignatureNotification with IITCImage4.GetCaptureAttribute(SIGCAP_NOTIFICATION).";
                    MyHelper.ImgCapResult = Inread;
                }
                SignatureNotificationData = (SignatureNotificationType)Int32.Parse(SigNotification);
                return SignatureNotificationData;
            }
            // Range 1 to 2, the two SignatureNotificationType members. ImgCapInit sets
            // StoredImageInFiles, and Dispose(bool) writes 0 directly.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSigatureCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MyHelper.TestValues((Int32)value,1,2,"SignatureNotification");
                Int32 Inread = 0;
                Int32 iTmp = (Int32)value;
                StringBuilder SigNotification = new StringBuilder(iTmp.ToString());
                Inread = DllImportWrapper.ITCIMAGER_SetAttribute((Int32) CaptureAttributeID.SIGCAP_NOTIFICATION, SigNotification);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on set SignatureNotification with IITCImage4.SetCaptureAttribute(SIGCAP_NOTIFICATION).";
                    MyHelper.ImgCapResult = Inread;
                }
            }
        }

        /// <summary>
        /// Gets or sets the SignatureFileNameTemplate Attribute.
        /// IInput the name for this image.  Formatting options include name000.  The zeroes will be replaced by a sequence number.
        /// For instance, if snapshot00000.png is given as the file name, the first file written will be named "snapshot00000.png".
        /// The next will be named "snapshot00001" and so on.  The sequence number never resets, but it can roll over.
        /// </summary>
        public string SignatureFileNameTemplate
        {
            // Same read rules as SnapShotFileNameTemplate, applied to SIGCAP_FILE_NAME_SPEC; a
            // failed read returns and caches an empty string.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSigatureCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }

                Int32 Inread = 0;
                string imgSigatureDocument = "";
                Inread = RetrieveAttribute((Int32) CaptureAttributeID.SIGCAP_FILE_NAME_SPEC, ref imgSigatureDocument);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on get SignatureFileNameTemplate with IITCImage4.GetCaptureAttribute(SIGCAP_FILE_NAME_SPEC).";
                    MyHelper.ImgCapResult = Inread;
                }
                this._SignatureFileNameTemplate = imgSigatureDocument;
                return this._SignatureFileNameTemplate;
            }
            // The value is trimmed before it is cached and sent, and a null value throws
            // NullReferenceException from Trim.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSigatureCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                Int32 Inread = 0;
                string imgSigatureDocument = value.Trim();
                this._SignatureFileNameTemplate = imgSigatureDocument;
                StringBuilder imgSigatureDocSet = new StringBuilder(this._SignatureFileNameTemplate);
                Inread = DllImportWrapper.ITCIMAGER_SetAttribute((Int32) CaptureAttributeID.SIGCAP_FILE_NAME_SPEC, imgSigatureDocSet);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on set SignatureFileNameTemplate with IITCImage4.SetCaptureAttribute(SIGCAP_FILE_NAME_SPEC).";
                    MyHelper.ImgCapResult = Inread;
                }
            }
        }
        /// <summary>
        /// Gets or sets the SignatureMaxFileNumber.
        /// Max files allowed on device, 0 default.
        /// </summary>
        public UInt32 SignatureMaxFileNumber
        {
            // SIGCAP_MAX_SEQUENCE_NUM parsed as UInt32; empty text gives 0.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSigatureCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }

                Int32 Inread = 0;
                string maxSigFileNumber = "";
                Inread = RetrieveAttribute((Int32) CaptureAttributeID.SIGCAP_MAX_SEQUENCE_NUM, ref maxSigFileNumber);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on get SignatureMaxFileNumber with IITCImage4.GetCaptureAttribute(SIGCAP_MAX_SEQUENCE_NUM).";
                    MyHelper.ImgCapResult = Inread;
                }
                if (maxSigFileNumber.Length > 0)
                {
                    this.SignatureMaxFileNumberData = UInt32.Parse(maxSigFileNumber);
                }
                else
                {
                    this.SignatureMaxFileNumberData = 0;
                }
                return this.SignatureMaxFileNumberData;
            }
            // Range 1 to UInt32.MaxValue, sent as decimal text.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSigatureCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MyHelper.TestUintValues(value,1,UInt32.MaxValue,"SignatureMaxFileNumber");
                Int32 Inread = 0;
                this.SignatureMaxFileNumberData = value;
                StringBuilder maxSigFileNumber = new StringBuilder(this.SignatureMaxFileNumberData.ToString());
                Inread = DllImportWrapper.ITCIMAGER_SetAttribute(
                    (Int32)CaptureAttributeID.SIGCAP_MAX_SEQUENCE_NUM,
                    maxSigFileNumber);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on set SignatureMaxFileNumber with IITCImage4.SetCaptureAttribute(SIGCAP_MAX_SEQUENCE_NUM).";
                    MyHelper.ImgCapResult = Inread;
                }
            }
        }
        /// <summary>
        /// Gets or sets the SignatureNextFileNumber.Next file number for this instance.
        /// It will start at zero and increment by 1 each time the property is read.
        /// It can roll over.
        /// </summary>
        public UInt32 SignatureNextFileNumber
        {
            // Reread from SIGCAP_NEXT_SEQUENCE_NUM on every call; empty text gives 0.
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSigatureCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }

                Int32 Inread = 0;
                string nextSigFileNumber = "";
                Inread = RetrieveAttribute((Int32) CaptureAttributeID.SIGCAP_NEXT_SEQUENCE_NUM, ref nextSigFileNumber);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on get SignatureNextFileNumber with IITCImage4.GetCaptureAttribute(SIGCAP_NEXT_SEQUENCE_NUM).";
                    MyHelper.ImgCapResult = Inread;
                }
                if (nextSigFileNumber.Length > 0)
                {
                    this.SignatureNextFileNumberData = UInt32.Parse(nextSigFileNumber);
                }
                else
                {
                    this.SignatureNextFileNumberData = 0;
                }
                return this.SignatureNextFileNumberData;
            }
            // Range 1 to UInt32.MaxValue, sent as decimal text.
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportSigatureCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MyHelper.TestUintValues(value,1,UInt32.MaxValue,"SignatureNextFileNumber");
                Int32 Inread = 0;
                this.SignatureNextFileNumberData = value;
                StringBuilder nextSigFileNumber = new StringBuilder(this.SignatureNextFileNumberData.ToString());
                Inread = DllImportWrapper.ITCIMAGER_SetAttribute(
                    (Int32)CaptureAttributeID.SIGCAP_NEXT_SEQUENCE_NUM,
                    nextSigFileNumber);
                if (Inread != 0)
                {
                    MyHelper.message = "Failed on set SignatureNextFileNumber with IITCImage4.SetCaptureAttribute(SIGCAP_NEXT_SEQUENCE_NUM).";
                    MyHelper.ImgCapResult = Inread;
                }
            }
        }
		
        /// <summary>
        /// Cancels a GetSignatureCapture() in progress.
        /// </summary>
		public void CancelSignatureCapture()
		{
            // The result is discarded, and no open check is made.
            Int32 Inread = DllImportWrapper.ITCIMAGER_CancelGetSignatureCapture();
		}
		/// <summary>
		/// EMDI on device enable value.
		/// </summary>
		public DocumentCaptureEnableValue DocumentCaptureEnable
		{
			// Group 0x77 field 0x40, the same setting GetImagerCapability probes when the
			// capability attribute cannot be read. Byte 2 is cast to the enum when the reply
			// exceeds two bytes, and a failed read records -30.
			get
            {
				if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }

				Boolean fInClose;
				Int32 bytesToGet = 2;
				byte[] cmdBuffer = new byte[bytesToGet];
				cmdBuffer[0] = (byte)0x77; //ImageNoDecode Group ID
				cmdBuffer[1] = (byte)0x40; //Document Capture Enable Field ID
				byte[] ucOutputVal = new byte[1024];
				Int32 output_size = -1;

				fInClose = DllImportWrapper.ITCIMAGER_GetConfigInfo(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

				if (fInClose == true)
				{					
					if (output_size > 2)
					{
						EnableDocumentCaptureData = (DocumentCaptureEnableValue)ucOutputVal[2];
					}
				}
				else
				{
					MyHelper.ImgCapResult = -30;
				}
				return EnableDocumentCaptureData;
			}
			// Range 0 to 2; a false result or any exception records -32.
			set
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                try
				{
					if (MyHelper.TestValues((Int32)value,0,2,"EnableDocumentCapture"))
					{
						Boolean fInClose;
						Int32 tmpLen=3;
						byte[] inputVal = new byte[tmpLen];

						inputVal[0] = (byte)0x77; //ImageNoDecode Group ID
						inputVal[1] = (byte)0x40; //Document Capture Enable Field ID
						inputVal[2] = (byte)(Int32)value;

						fInClose = DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal,tmpLen);
						if (fInClose == false)
						{
							MyHelper.ImgCapResult = -32;
						}
					}
				}
				catch (Exception ex)
				{
					ex.Message.GetType();
					MyHelper.ImgCapResult = -32;
				}
			}
		}
		/// <summary>
		/// Determines the level of focus checking required before document image is captured.
		/// </summary>
		public DocumentFocusCheckValue DocumentFocusCheck
		{
			// Field 0x44 of group 0x77; byte 2 is cast to the enum when the reply exceeds two
			// bytes, and a failed read records -34.
			get
            {
				if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }

				Boolean fInClose;
				Int32 bytesToGet = 2;
				byte[] cmdBuffer = new byte[bytesToGet];
				cmdBuffer[0] = (byte)0x77; //ImageNoDecode Group ID
				cmdBuffer[1] = (byte)0x44; //Document Focus Check Field ID
				byte[] ucOutputVal = new byte[1024];
				Int32 output_size = -1;

				fInClose = DllImportWrapper.ITCIMAGER_GetConfigInfo(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

				if (fInClose == true)
				{					
					if (output_size > 2)
					{
						DocumentFocusCheckData = (DocumentFocusCheckValue)ucOutputVal[2];
					}
				}
				else
				{
					MyHelper.ImgCapResult = -34;
				}
				return DocumentFocusCheckData;
			}
			// Range 0 to 2, one value per DocumentFocusCheckValue member; failure or an exception
			// records -36.
			set
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                try
				{
					if (MyHelper.TestValues((Int32)value,0,2,"DocumentFocusCheck"))
					{
						Boolean fInClose;
						Int32 tmpLen=3;
						byte[] inputVal = new byte[tmpLen];

						inputVal[0] = (byte)0x77; //ImageNoDecode Group ID
						inputVal[1] = (byte)0x44; //Document Focus Check Field ID
						inputVal[2] = (byte)(Int32)value;

						fInClose = DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal,tmpLen);
						if (fInClose == false)
						{
							MyHelper.ImgCapResult = -36;
						}
					}
				}
				catch (Exception ex)
				{
					ex.Message.GetType();
					MyHelper.ImgCapResult = -36;
				}
			}
		}
		/// <summary>
		/// Determines the size of the image captured in terms of the area captured by the imager.
		/// Value ranges from 0 to 100.  Default is 100.
		/// </summary>
		public Int32 DocumentImageAreaCaptureRatio
		{
			// Field 0x48; byte 2 of the reply is the percentage, and a failed read records -38.
			get
            {
				if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }

				Boolean fInClose;
				Int32 bytesToGet = 2;
				byte[] cmdBuffer = new byte[bytesToGet];
				cmdBuffer[0] = (byte)0x77; //ImageNoDecode Group ID
				cmdBuffer[1] = (byte)0x48; //Document Ratio Field ID
				byte[] ucOutputVal = new byte[1024];
				Int32 output_size = -1;

				fInClose = DllImportWrapper.ITCIMAGER_GetConfigInfo(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

				if (fInClose == true)
				{					
					if (output_size > 2)
					{
						DocumentImageAreaCaptureRatioData = ucOutputVal[2];
					}
				}
				else
				{
					MyHelper.ImgCapResult = -38;
				}
				return DocumentImageAreaCaptureRatioData;
			}
			// Range 0 to 100, sent as one byte; failure or an exception records -40.
			set
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                try
				{
					if (MyHelper.TestValues(value,0,100,"DocumentImageAreaCaptureRatio"))
					{
						Boolean fInClose;
						Int32 tmpLen=3;
						byte[] inputVal = new byte[tmpLen];

						inputVal[0] = (byte)0x77; //ImageNoDecode Group ID
						inputVal[1] = (byte)0x48; //Document Ratio Field ID
						inputVal[2] = (byte)value;

						fInClose = DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal,tmpLen);
						if (fInClose == false)
						{
							MyHelper.ImgCapResult = -40;
						}
					}
				}
				catch (Exception ex)
				{
					ex.Message.GetType();
					MyHelper.ImgCapResult = -40;
				}
			}
		}
		/// <summary>
		/// Determines if the captured image is image corrected.  Default setting is Enabled.
		/// </summary>
		public DocumentPerspectiveCorrectionValue DocumentPerspectiveCorrection
		{
			// Field 0x50; byte 2 is cast to the enum when the reply exceeds two bytes, and a
			// failed read records -42.
			get
            {
				if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }

				Boolean fInClose;
				Int32 bytesToGet = 2;
				byte[] cmdBuffer = new byte[bytesToGet];
				cmdBuffer[0] = (byte)0x77; //ImageNoDecode Group ID
				cmdBuffer[1] = (byte)0x50; //Perspective Correction Field ID
				byte[] ucOutputVal = new byte[1024];
				Int32 output_size = -1;

				fInClose = DllImportWrapper.ITCIMAGER_GetConfigInfo(cmdBuffer, bytesToGet, ucOutputVal, ref output_size);

				if (fInClose == true)
				{					
					if (output_size > 2)
					{
						DocumentPerspectiveCorrectionData = (DocumentPerspectiveCorrectionValue)ucOutputVal[2];
					}
				}
				else
				{
					MyHelper.ImgCapResult = -42;
				}
				return DocumentPerspectiveCorrectionData;
			}
			// Range 0 to 1; failure or an exception records -44.
			set
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
				}
                try
				{
					if (MyHelper.TestValues((Int32)value,0,1,"DocumentPerspectiveCorrection"))
					{
						Boolean fInClose;
						Int32 tmpLen=3;
						byte[] inputVal = new byte[tmpLen];

						inputVal[0] = (byte)0x77; //ImageNoDecode Group ID
						inputVal[1] = (byte)0x50; //Perspective Correction Field ID
						inputVal[2] = (byte)(Int32)value;

						fInClose = DllImportWrapper.ITCIMAGER_SetConfigInfo(inputVal,tmpLen);
						if (fInClose == false)
						{
							MyHelper.ImgCapResult = -44;
						}
					}
				}
				catch (Exception ex)
				{
					ex.Message.GetType();
					MyHelper.ImgCapResult = -44;
				}
			}
		}


		/// <summary>
		/// Gets or sets the DocumentFileNameTemplate Attribute.
		/// This is the name for this image.  Formatting options include name000.  The zeroes will be replaced by a sequence number.
		/// For instance, if snapshot00000.png is given as the file name, the first file written will be named "snapshot00000.png".
		/// The next will be named "snapshot00001" and so on.  The sequence number never resets, but it can roll over.
		/// </summary>
		public string DocumentFileNameTemplate
		{
			// Rereads DOC_FILE_NAME_SPEC on every call; a failed read returns and caches an empty
			// string.
			get
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }

                Int32 Inread = 0;
				string ImgDocument = "";
				Inread = RetrieveAttribute((Int32) CaptureAttributeID.DOC_FILE_NAME_SPEC, ref ImgDocument);
				if (Inread != 0)
				{
					MyHelper.message = "Failed on get DocumentFileNameTemplate with IITCImage4.GetCaptureAttribute(DOC_FILE_NAME_SPEC).";
					MyHelper.ImgCapResult = Inread;
				}
				this._DocumentFileNameTemplate = ImgDocument;
				return this._DocumentFileNameTemplate;
			}
			// Trimmed before it is cached and sent; a null value throws NullReferenceException
			// from Trim.
			set
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                Int32 Inread = 0;
				string ImgDocument = value.Trim();
				this._DocumentFileNameTemplate = ImgDocument;
				StringBuilder ImgDocSet = new StringBuilder(this._DocumentFileNameTemplate);
				Inread = DllImportWrapper.ITCIMAGER_SetAttribute((Int32) CaptureAttributeID.DOC_FILE_NAME_SPEC, ImgDocSet);
				if (Inread != 0)
				{
					MyHelper.message = "Failed on set DocumentFileNameTemplate with IITCImage4.SetCaptureAttribute(DOC_FILE_NAME_SPEC).";
					MyHelper.ImgCapResult = Inread;
				}
			}
		}
		/// <summary>
		/// Gets or sets the DocumentMaxFileNumber Attribute.
		/// </summary>
		public UInt32 DocumentMaxFileNumber
		{
			// DOCCAP_MAX_SEQUENCE_NUM parsed as UInt32; empty text gives 0.
			get
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }

                Int32 Inread = 0; 
				string maxDocFileNumber = "";
				Inread = RetrieveAttribute((Int32) CaptureAttributeID.DOCCAP_MAX_SEQUENCE_NUM, ref maxDocFileNumber);
				if (Inread != 0)
				{
					MyHelper.message = "Failed on get DocumentMaxFileNumber with IITCImage4.GetCaptureAttribute(DOCCAP_MAX_SEQUENCE_NUM).";
					MyHelper.ImgCapResult = Inread;
				}
				if (maxDocFileNumber.Length>0)
				{
					this.DocumentMaxFileNumberData = UInt32.Parse(maxDocFileNumber);
				}
				else
				{
					this.DocumentMaxFileNumberData = 0;
				}
				return this.DocumentMaxFileNumberData;
			}
			// Range 1 to UInt32.MaxValue, sent as decimal text.
			set
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                Int32 Inread = 0;
				MyHelper.TestUintValues(value,1,UInt32.MaxValue,"DocumentMaxFileNumber");
				this.DocumentMaxFileNumberData = value;
				StringBuilder maxDocFileNumber = new StringBuilder(this.DocumentMaxFileNumberData.ToString());
				Inread = DllImportWrapper.ITCIMAGER_SetAttribute((Int32) CaptureAttributeID.DOCCAP_MAX_SEQUENCE_NUM, maxDocFileNumber);
				if (Inread != 0)
				{
					MyHelper.message = "Failed on set DocumentMaxFileNumber with IITCImage4.SetCaptureAttribute(DOCCAP_MAX_SEQUENCE_NUM).";
					MyHelper.ImgCapResult = Inread;
				}
			}
		}
		/// <summary>
		/// Gets or sets the DocumentNextFileNumber Attribute.
		/// </summary>
		public UInt32 DocumentNextFileNumber
		{
			// Reread from DOCCAP_NEXT_SEQUENCE_NUM on every call; empty text gives 0.
			get
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }

                Int32 Inread = 0; 
				string nextDocFileNumber = "";
                Inread = RetrieveAttribute((Int32)CaptureAttributeID.DOCCAP_NEXT_SEQUENCE_NUM, ref nextDocFileNumber);
				if (Inread != 0)
				{
					MyHelper.message = "Failed on get DocumentNextFileNumber with IITCImage4.GetCaptureAttribute(DOCCAP_NEXT_SEQUENCE_NUM).";
					MyHelper.ImgCapResult = Inread;
				}
				if (nextDocFileNumber.Length>0)
				{
					this.DocumentNextFileNumberData = UInt32.Parse(nextDocFileNumber);
				}
				else
				{
					this.DocumentNextFileNumberData = 0;
				}
				return this.DocumentNextFileNumberData;
			}
			// Range 1 to UInt32.MaxValue, sent as decimal text.
			set
			{
				if (!ImageOpenSuccess || CalledDispose)
				{
					MyHelper.ImgCapResult = -2;
				}
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                Int32 Inread = 0; 
				MyHelper.TestUintValues(value,1,UInt32.MaxValue,"DocumentNextFileNumber");
				this.DocumentNextFileNumberData = value;
				StringBuilder nextDocFileNumber = new StringBuilder(this.DocumentNextFileNumberData.ToString());
                Inread = DllImportWrapper.ITCIMAGER_SetAttribute((Int32)CaptureAttributeID.DOCCAP_NEXT_SEQUENCE_NUM, nextDocFileNumber);
				if (Inread != 0)
				{
					MyHelper.message = "Failed on set DocumentNextFileNumber with IITCImage4.SetCaptureAttribute(DOCCAP_NEXT_SEQUENCE_NUM).";
					MyHelper.ImgCapResult = Inread;
				}
			}
		}
        /// <summary>
        /// The Document* conditioning properties act on MDIImageConditioning, which exists only
        /// when document capture was supported at construction.
        /// </summary>
        public ImageConditioning.ContrastEnhancementValue DocumentContrastEnhancement
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return MDIImageConditioning.ContrastEnhancement;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MDIImageConditioning.ContrastEnhancement = value;
            }
        }

        public ImageConditioning.TextEnhancementValue DocumentTextEnhancement
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return MDIImageConditioning.TextEnhancement;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MDIImageConditioning.TextEnhancement = value;
            }
        }

        public ImageConditioning.ImageRotationValue DocumentImageRotation
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return MDIImageConditioning.ImageRotation;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MDIImageConditioning.ImageRotation = value;
            }
        }

        public Int32 DocumentNoiseReduction
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return MDIImageConditioning.NoiseReduction;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MDIImageConditioning.NoiseReduction = value;
            }
        }

        public ImageConditioning.ImageLightingCorrectionValue DocumentImageLightingCorrection
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return MDIImageConditioning.ImageLightingCorrection;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MDIImageConditioning.ImageLightingCorrection = value;
            }
        }

        public ImageConditioning.ReverseVideoValue DocumentReverseImage
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return MDIImageConditioning.ReverseVideo;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MDIImageConditioning.ReverseVideo = value;
            }
        }

        public Int32 DocumentBrightness
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return MDIImageConditioning.Brightness;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MDIImageConditioning.Brightness = value;
            }
        }
        public ImageConditioning.ColorConversionValue DocumentColorConversion
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return MDIImageConditioning.ColorConversion;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                // Keeps ColorConversionEx consistent when the extended option is on: 0 gives
                // NoColorConversion, and anything else gives Grayscale.
                MDIImageConditioning.ColorConversion = value;
                if (supportColorConversionExOption == true)
                {
                    if ((Int32)value == 0)
                    {
                        MDIImageConditioning.ColorConversionEx = ImageConditioning.ColorConversionExValue.NoColorConversion;
                    }
                    else
                    {
                        MDIImageConditioning.ColorConversionEx = ImageConditioning.ColorConversionExValue.Grayscale;
                    }
                }
            }
        }

        /// <summary>
        /// Makes no document-support check; the setter ignores the value when the extended option
        /// is off.
        /// </summary>
        public ImageConditioning.ColorConversionExValue DocumentColorConversionEx
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                return MDIImageConditioning.ColorConversionEx;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
				if (supportColorConversionExOption == true)
                {
                    MDIImageConditioning.ColorConversionEx = value;
                }
            }
        }

        public ImageConditioning.ColorConversionBrightnessThresholdValue DocumentColorConversionBrightnessThreshold
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return MDIImageConditioning.ColorConversionBrightnessThreshold;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MDIImageConditioning.ColorConversionBrightnessThreshold = value;
            }
        }

        public ImageConditioning.OutputCompressionValue DocumentOutputCompression
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return MDIImageConditioning.OutputCompression;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MDIImageConditioning.OutputCompression = value;
            }
        }

        public Int32 DocumentOutputCompressionQuality
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                return MDIImageConditioning.OutputCompressionQuality;
            }
            set
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
                    MyHelper.ImgCapResult = -2;
                }
                if (!SupportDocumentCapture)
                {
					MyHelper.ImgCapResult = -9999;
                }
                MDIImageConditioning.OutputCompressionQuality = value;
            }
        }

        /// <summary>
        /// Throws NullReferenceException when the instance is closed or disposed, instead of
        /// recording -2.
        /// </summary>
        public Boolean isDocumentColorConversionSupported
        {
            get
            {
                if (!ImageOpenSuccess || CalledDispose)
                {
					throw (new NullReferenceException());
                }
                return DocumentColorConversionSupported;
            }
        }

        /// <summary>
        /// Raw pass-through to ITCIMAGER_SetConfigInfo for settings this class has no property for;
        /// the caller builds the group, field and value bytes. There is no open check, and nothing
        /// is recorded in MyHelper.
        /// </summary>
        public Boolean WriteConfigInfo(byte[] InputCommand, Int32 InputCommandSize)
        {
            Boolean fSettingConfig = false;
            fSettingConfig = DllImportWrapper.ITCIMAGER_SetConfigInfo(InputCommand, InputCommandSize);
            return fSettingConfig;
        }

        /// <summary>
        /// retBufferSize is updated only on success. The properties in this class pass 1024-byte
        /// reply buffers to the same call, and the reply starts with the group and field bytes,
        /// with the value from byte 2.
        /// </summary>
        public Boolean ReadConfigInfo(
            byte[] InputCommand,
            Int32 InputCommandSize,
            byte[] retBuffer,
            ref Int32 retBufferSize)
        {
            Boolean fInClose = false;
            Int32 output_size = -1;
            
            fInClose =
                DllImportWrapper.ITCIMAGER_GetConfigInfo(
                    InputCommand,
                    InputCommandSize,
                    retBuffer, ref output_size);
            if (fInClose == true)
            {
                retBufferSize = output_size;
            }
            return fInClose;
        }

        /// <summary>
        /// Pass-through to ITCIMAGER_ControlCommandSettings, the write path that
        /// TriggerPredefinedMode and ImagerPredefinedMode use.
        /// </summary>
        public Boolean WriteStatusCommand(byte[] InputCommand, Int32 InputCommandSize)
        {
            Boolean fSettingConfig = false;
            fSettingConfig = DllImportWrapper.ITCIMAGER_ControlCommandSettings(InputCommand, InputCommandSize);
            return fSettingConfig;
        }

        /// <summary>
        /// Pass-through to ITCIMAGER_StatusReadCommand, the read path used for the predefined modes
        /// and for the focus, flash and torch blocks; retBufferSize changes only on success.
        /// </summary>
        public Boolean ReadStatus(byte[] InputCommand, Int32 InputCommandSize, byte[] retBuffer, ref Int32 retBufferSize)
        {

            Boolean fInRead = false;
            Int32 output_size = -1;

            fInRead =
                DllImportWrapper.ITCIMAGER_StatusReadCommand(
                    InputCommand,
                    InputCommandSize,
                    retBuffer, ref output_size);
            if (fInRead == true)
            {
                retBufferSize = output_size;
            }
            return fInRead;
        }

        /// <summary>
        /// Sends any numbered string attribute and returns the native code directly instead of
        /// recording it; the IDs this class uses itself are listed in CaptureAttributeID.
        /// </summary>
        public Int32 SetAttribute(Int32 eAttribId, string AttribValue)
        {
            Int32 ERes = 0;
            StringBuilder ucAttrib = new StringBuilder(AttribValue);
            ERes = DllImportWrapper.ITCIMAGER_SetAttribute(eAttribId, ucAttrib);
            return ERes;
        }

        // *******************************************************
        // End of Defination of class instance methods
        // *******************************************************

        // *******************************************************
        // Enumerations used by the class
        // *******************************************************
        public enum ButtonActionType : int
        {
            /// <summary>
            /// Passed as integers to ITCIMAGER_SetDeviceButtonAction and cast back from the integer
            /// ITCIMAGER_GetDeviceButtonAction returns.
            /// </summary>
            Scan = 1,
            RFIDWedge = 2,
            BRI = 3,
            Camera = 4
        }

        public enum ButtonID : int
        {
            /// <summary>
            /// Button identifiers, passed as the first integer argument of both button action
            /// calls.
            /// </summary>
            Handle = 0,
            RightFront = 1,
            Left = 2,
            Center = 3,
            LeftFront = 4
        }

        private enum CaptureAttributeID : int
        {
            /// <summary>
            /// Attribute numbers passed to ITCIMAGER_GetAttribute and ITCIMAGER_SetAttribute.
            /// Values travel as text in both directions, including numbers and True or False.
            /// </summary>
            PREFIX_DOC_FILE_LOC = 1,
            DOC_FILE_NAME_SPEC = 2,
            SNAPSHOT_FILE_NAME_SPEC = 3,
            SIGCAP_FILE_NAME_SPEC = 4,
            FILE_LOC_MEM_LIMIT = 5,
            SNAPSHOT_NOTIFICATION = 6,
            SIGCAP_NOTIFICATION = 7,
            DOCCAP_MAX_SEQUENCE_NUM = 8,
            SIGCAP_MAX_SEQUENCE_NUM = 9,
            SNAPSHOT_MAX_SEQUENCE_NUM = 10,
            DOCCAP_NEXT_SEQUENCE_NUM = 11,
            SIGCAP_NEXT_SEQUENCE_NUM = 12,
            SNAPSHOT_NEXT_SEQUENCE_NUM = 13,
            ALLOW_LOCATION_TAGGING = 14,
            VIEWFINDER_ENABLE = 15,
            VIEWFINDER_RECT = 16,
            IMAGER_CAPABILITY = 17
        }

        private enum CaptureEventID : int
        {
            /// <summary>
            /// Event numbers that ITCIMAGER_GetImageEventData returns in CaptureEvent, matched by
            /// the switch in WaitForImageEventData; IMAGE_CAPTURE_CLOSED and FATAL_ERROR also end
            /// that thread.
            /// </summary>
            IMAGE_CAPTURE_CLOSED = 1,
            IMAGE_CAPTURE_ERROR = 2,
            SNAPSHOT_CAPTURE = 3,
            SIGNATURE_CAPTURE = 4,
            DOCUMENT_CAPTURE = 5,
            IMAGE_ISCP_EVENT = 6,
            FATAL_ERROR = 7,
            STORAGE_LIMIT_WARNING = 8,
            STORAGE_LIMIT_ERROR = 9,
            FILENAME_SAVE_ERROR = 10,
            SIGNATURE_CAPTURE_EX = 11
        }

        public enum DocumentCaptureEnableValue : int
        {
            /// <summary>
            /// Written unchanged as byte 2 of the group 0x77 field 0x40 command and range-checked 0
            /// to 2.
            /// </summary>
            Disable = 0,
            EnableWithDecodes = 1,
            EnableWithoutDecodes = 2
        }

        public enum DocumentFocusCheckValue : int
        {
            /// <summary>
            /// Written as byte 2 of field 0x44 in group 0x77.
            /// </summary>
            Disable = 0,
            Medium = 1,
            High = 2
        }

        public enum DocumentPerspectiveCorrectionValue : int
        {
            /// <summary>
            /// Written as byte 2 of field 0x50 in group 0x77.
            /// </summary>
            Disable = 0,
            Enable = 1
        }

        public enum ImagerAimerFlashingValue : int
        {
            /// <summary>
            /// Written unchanged as byte 2 of group 0x7B field 0x44, and read back by casting reply
            /// byte 2.
            /// </summary>
            AlwaysOn = 0,
            Flashing = 1,
            AlwaysOff = 2
        }

        public enum ImagerDecodeModeType : int
        {
            /// <summary>
            /// Value byte for group 0x7B field 0x40.
            /// </summary>
            LinearImageEmulation = 0,
            Imaging_2D = 1
        }

        public enum ImagerFlashMethodType : int
        {
            /// <summary>
            /// AutomaticallyFlash (2) requires the automatic flash bit from GetFlashConfigValue.
            /// </summary>
            NoFlash = 0,
            AlwaysFlash = 1,
            AutomaticallyFlash = 2
        }

        public enum ImagerFocusControlType : int
        {
            /// <summary>
            /// The only value ImagerFocusControl accepts.
            /// </summary>
            SingleFocus = 0
        }

        public enum ImagerFocusMethodType : int
        {
            /// <summary>
            /// ManualFocus, AutomaticContinuousFocus and AutomaticSingleFocus are checked against
            /// the manual, automatic and single-focus bits; Macro and Extended are not.
            /// </summary>
            ManualFocus = 0,
            AutomaticContinuousFocus = 1,
            AutomaticSingleFocus = 2,
            Macro = 3,
            Extended = 4
        }

        public enum ImagerLightingModeType : int
        {
            /// <summary>
            /// Value byte for group 0x7B field 0x41.
            /// </summary>
            IlluminationLEDPriority = 0,
            AperturePriority = 1
        }

        public enum ImagerManualTorchControlType : int
        {
            /// <summary>
            /// Sent as byte 2 of field 0x67 through the control command path.
            /// </summary>
            TorchOff = 0,
            TorchOn = 1
        }

        public enum ImagerPredefinedModeValue : int
        {
            /// <summary>
            /// Value byte for group 0x40 field 0x50, read and written through the status path.
            /// </summary>
            Standard_1D_Only = 0,
            Standard_1D_2D = 1,
            BrightEnvironment_1D_2D = 2,
            ReflectiveSurface_1D_2D = 3
        }

        public enum ImagerTorchMethodType : int
        {
            /// <summary>
            /// ManualTorch needs the manual bit and AutomaticTorch the automatic bit; AmbientAuto
            /// has no extra check.
            /// </summary>
            ManualTorch = 0,
            AutomaticTorch = 1,
            AmbientAuto = 2
        }

        public enum SignatureNotificationType : int
        {
            /// <summary>
            /// Only these two values pass the SignatureNotification setter; Dispose(bool) still
            /// writes 0 directly.
            /// </summary>
            StoredImageInFiles = 1,
            StoredImageAndBarcodeInFiles = 2
        }

        private enum SnapShotNotificationType : int
        {
            /// <summary>
            /// Private. ReadImage (0) is the value Dispose(bool) writes as text, and StoredInFiles
            /// (1) is the value ImgCapInit sets.
            /// </summary>
            ReadImage = 0,
            StoredInFiles = 1
        }

        public enum TriggerEnableValue : int
        {
            /// <summary>
            /// The getter maps device values 0x01 and 0x03 to Enable, and the setter writes 0 or 1.
            /// </summary>
            Disable = 0,
            Enable = 1
        }

        public enum TriggerPredefinedModeValue : int
        {
            /// <summary>
            /// Value byte for group 0x40 field 0x51.
            /// </summary>
            ToggleMode = 0,
            LevelMode = 1,
            AimMode = 2
        }
    }
}
