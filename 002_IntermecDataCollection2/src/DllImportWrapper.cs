/*
 * Declares the native imager library's entry points for the managed classes that drive the camera:
 * opening and closing the port, video streaming, snapshots and image buffers, attributes,
 * configuration and status commands, and the device buttons. Each is a plain P/Invoke with default
 * marshalling. Byte arrays go as pinned buffers that the native side fills in place, so callers
 * must allocate them and pass their true sizes. Sizes and other outputs come back through the ref
 * Int32 arguments.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Intermec.DataCollection2
{
    /// <summary>
    /// Declarations of the imager's native API (ITCImager). Int32 results are 0 on success;
    /// Boolean results tell whether the command was accepted.
    /// </summary>
    internal class DllImportWrapper
    {
        /// <summary>
        /// Given without an extension, the name is resolved by the platform loader, which adds
        /// .dll.
        /// </summary>
        const string ImagerDll = "ITCImager";

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_Open(StringBuilder Port);

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_Close();

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_WinAsyncRead(ref Int32 EventHandle);

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_VideoStartSetting(ref Int32 ResolutionSize);

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_GetVideoMessage(Int32 InstanceHandle, ref Int32 MsgType, ref Int32 ImageSize, byte[] ImageData);

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_SetVideoRunning(Boolean Running);

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_CancelReadImage();

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_StopAsync();

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_GetImageEventData(ref Int32 CaptureEvent, byte[] CaptureData, Int32 CaptureDataSize, ref Int32 ReturnedDataSize);

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_SetSnapShotReadyEvent();

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_ImageSnapShot();

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_GetImageBufferEx(byte[] ImageData, Int32 BufferSize, ref Int32 SizeInBytes, ref Int32 Width, ref Int32 Height, ref Int32 BitsPerPixel, ref Int32 ImageType);

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_CancelGetSignatureCapture();

        /// <summary>
        /// The marshalled buffer holds only RetBuffer's capacity; a BufferSize larger than that
        /// lets the native call write past it.
        /// </summary>
        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_GetAttribute(Int32 AttributeID, StringBuilder RetBuffer, Int32 BufferSize, ref Int32 RetBufferSize);

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_SetAttribute(Int32 AttributeID, StringBuilder AttributeValue);

        /// <summary>
        /// The Boolean results are marshalled by default as a 4-byte BOOL, so any nonzero native
        /// value reads as true.
        /// </summary>
        [DllImport(ImagerDll)]
        public static extern Boolean ITCIMAGER_GetConfigInfo(byte[] InputCommand, Int32 InputCommandSize, byte[] RetBuffer, ref Int32 RetBufferSize);

        [DllImport(ImagerDll)]
        public static extern Boolean ITCIMAGER_SetConfigInfo(byte[] InputCommand, Int32 InputCommandSize);

        /// <summary>
        /// Returns Int32 where SetConfigInfo returns Boolean, so success is tested differently for
        /// each.
        /// </summary>
        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_SetConfigInfo2(byte[] InputCommand, Int32 InputCommandSize);

        [DllImport(ImagerDll)]
        public static extern Boolean ITCIMAGER_GetImageConditioningStatus(byte[] InputCommand, Int32 InputCommandSize, byte[] RetBuffer, ref Int32 RetBufferSize);

        [DllImport(ImagerDll)]
        public static extern Boolean ITCIMAGER_StatusReadCommand(byte[] InputCommand, Int32 InputCommandSize, byte[] RetBuffer, ref Int32 RetBufferSize);

        [DllImport(ImagerDll)]
        public static extern Boolean ITCIMAGER_ControlCommandSettings(byte[] InputCommand, Int32 InputCommandSize);

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_SetDeviceButtonAction(Int32 ButtonID, Int32 ActionType);

        [DllImport(ImagerDll)]
        public static extern Int32 ITCIMAGER_GetDeviceButtonAction(Int32 ButtonID, ref Int32 ActionType);
    }
}
