using System;

namespace Intermec.DataCollection2
{
    // Summary:
    //     Represents the method that will handle the BarcodeRead, BarcodeRead2, and
    //     BarcodeScan events.
    //
    // Parameters:
    //   sender:
    //     The source of the event.
    //
    //   bre:
    //     A BarcodeReadEventArgs that contains the event data.
    public delegate void BarcodeReadEventHandler(Object sender, BarcodeReadEventArgs bre);

    // Summary:
    //     Represents the method that will handle the Scanner.NoBarcodeRead event.
    //
    // Parameters:
    //   sender:
    //     The source of the event.
    //
    //   noBre:
    //     The event data.
    public delegate void NoBarcodeReadEventHandler(object sender, NoBarcodeReadEventArgs noBre);

    // Summary:
    //     Represents the method that will handle the Scanner.BarcodeReadError event.
    //
    // Parameters:
    //   sender:
    //     The source of the event.
    //
    //   breErr:
    //     The event data.
    public delegate void BarcodeReadErrorEventHandler(object sender, BarcodeReadErrorEventArgs breErr);

    // Summary:
    //     Represents the method that will handle the SignatureCapture.SigComplete event.
    //
    // Parameters:
    //   sender:
    //     The source of the event.
    //
    //   SigCaptureEventArgs:
    //     The event data.
    public delegate void SignatureCaptureEvenHandler(Object sender, SignatureCaptureEventArgs SigCaptureEventArgs);

    // Summary:
    //     Represents the method that will handle the DocumentCapture.DocumentCaptured
    //     event
    //
    // Parameters:
    //   sender:
    //     The source of the event.
    //
    //   DocCaptureEventArgs:
    //     The event data
    public delegate void DocumentCaptureEventHandler(Object sender, DocumentCaptureEventArgs DocCaptureEventArgs);

    // Summary:
    //     Represents the method that will handle the SnapShot.ImageSaved event.
    //
    // Parameters:
    //   sender:
    //     The source of the event.
    //
    //   SnapCaptureEventArgs:
    //     The event data.
    public delegate void SnapShotEventHandler(Object sender, SnapShotCaptureEventArgs SnapCaptureEventArgs);
    
    // Summary:
    //     Represents the method that will handle the Scanner.ScannerNotify event.
    //
    // Parameters:
    //   sender:
    //     The source of the event.
    //
    //   snotify:
    //     The event data.
    public delegate void ScannerNotifyEventHandler(object sender, ScannerNotifyEventArgs snotify);

    // Summary:
    //     Specifies a delegate for handling you the Scanner.Error or Digimarc.Error
    //     events.
    //
    // Parameters:
    //   sender:
    //     The event sender.
    //
    //   CaptureErrorArgs:
    //     The arguments of the event.
    public delegate void ErrorEventHandler(Object sender, ErrorEventArgs CaptureErrorArgs);

    // Summary:
    //     Defines a delegate that points to a method that handles the Scanner.GuidanceChange
    //     event.
    //
    // Parameters:
    //   sender:
    //     The event sender.
    //
    //   CaptureGuidanceArgs:
    //     The event arguments.
    public delegate void GuidanceEventHandler(Object sender, GuidanceEventArgs CaptureGuidanceArgs);


}
