/*
 * Exercises the ImagerCapture and ImageConditioning library through its public members. Settings
 * written through one instance are checked through a second open. A snapshot and a video frame are
 * triggered and then awaited by pumping the message loop with PumpUntil. Range and parse checks
 * are checked for the exception or result code they leave. Each test opens its own imager in a
 * using block, so it is disposed before any later open. Result codes are read from the static
 * MyHelper.ImgCapResult, which a test resets to 0 before the call under check.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Intermec.DataCollection2;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>
    /// The imager library (002) through its public calls, against the imager stand-in (stubs/Intermec).
    /// </summary>
    public class ImagerTests
    {
        static string NewDir()
        {
            // The "N" format gives 32 hex digits with no dashes, so repeated or parallel runs get
            // separate snapshot directories.
            string dir = Path.Combine(Path.GetTempPath(), "selbeno-imager-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // The library raises its events on the thread that opened the imager.
        static void PumpUntil(Func<bool> done)
        {
            // Polls at most 100 times with a 30 ms sleep each, about three seconds plus the
            // pumping time. It returns even if done never became true, leaving the test's later
            // asserts to report the failure.
            for (int i = 0; i < 100 && !done(); i++)
            {
                // DoEvents runs the queued messages that carry the library's events to the test's
                // handlers.
                Application.DoEvents();
                Thread.Sleep(30);
            }
        }

        [Fact]
        public void SettingsAreKeptByTheImagerAndReadBackByTheNextOpen()
        {
            string dir = NewDir();
            using (ImagerCapture ic = new ImagerCapture())
            {
                Assert.True(ic.SupportSnapShot);
                ic.TriggerEnable = ImagerCapture.TriggerEnableValue.Disable;
                ic.ImagerIlluminationLevel = 42;
                // The trailing backslash added here is the one the second open strips, as the
                // assertion on the location shows.
                ic.CapturedImageLocation = dir + "\\";
                ic.SnapShotContrastEnhancement = ImageConditioning.ContrastEnhancementValue.White_text_on_black_background;
                ic.SnapShotImageRotation = ImageConditioning.ImageRotationValue.Degrees_180;
                ic.SnapShotBrightness = 7;
            }
            // A second instance reads the values back, so each assert checks what the first
            // instance left behind and not a field of one object.
            using (ImagerCapture ic = new ImagerCapture())
            {
                Assert.Equal(ImagerCapture.TriggerEnableValue.Disable, ic.TriggerEnable);
                Assert.Equal(42, ic.ImagerIlluminationLevel);
                // Trailing backslashes dropped, a leading one added.
                Assert.Equal("\\" + dir, ic.CapturedImageLocation);
                // The conditioning command is read back from the device when the imager opens.
                Assert.Equal(ImageConditioning.ContrastEnhancementValue.White_text_on_black_background, ic.SnapShotContrastEnhancement);
                Assert.Equal(ImageConditioning.ImageRotationValue.Degrees_180, ic.SnapShotImageRotation);
                Assert.Equal(7, ic.SnapShotBrightness);
                // Video conditioning was never set, so it reads back as None: snapshot and video
                // settings are kept apart.
                Assert.Equal(ImageConditioning.ContrastEnhancementValue.None, ic.VideoContrastEnhancement);
            }
        }

        [Fact]
        public void SnapShotIsSavedAsNumberedFileOfTheViewfinderSize()
        {
            string dir = NewDir();
            using (ImagerCapture ic = new ImagerCapture())
            {
                string file = null;
                // The handler only records the file name; the test thread waits for it with
                // PumpUntil after SnapShot returns.
                ic.SnapShotCapture += (s, e) => file = e.SnapshotFile;
                ic.CapturedImageLocation = dir;
                ic.SnapShotFileNameTemplate = "shot000.bmp";
                // With template shot000.bmp and next number 7, the zeros take the number and give
                // shot007.bmp; the counter then moves to 8.
                ic.SnapShotNextFileNumber = 7;
                // Corners (10,20) and (330,260) give a viewfinder of 330-10 by 260-20, that is 320
                // by 240, the bitmap size checked below.
                ic.SetViewFinderCoordinates(10, 20, 330, 260);

                ic.SnapShot();
                PumpUntil(() => file != null);

                Assert.Equal("shot007.bmp", Path.GetFileName(file));
                Assert.Equal(8u, ic.SnapShotNextFileNumber);
                using (Bitmap bmp = new Bitmap(file))
                {
                    Assert.Equal(new Size(320, 240), bmp.Size);
                    // The centre pixel of a 320 by 240 image is (160,120); it is expected white.
                    Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(160, 120).ToArgb());
                }
            }
        }

        [Fact]
        public void VideoFrameIsReadAsBlankImageOfTheViewfinderSize()
        {
            using (ImagerCapture ic = new ImagerCapture())
            {
                ImagerCapture.ImageFormat img = new ImagerCapture.ImageFormat();
                // A 200 by 100 viewfinder from (0,0), so the raw grayscale frame is 200*100 =
                // 20000 bytes, one per pixel.
                ic.SetViewFinderCoordinates(0, 0, 200, 100);
                // Reset first, so the code read below can only come from this call.
                MyHelper.ImgCapResult = 0;
                ic.GetImageBufferData(ref img);
                Assert.Equal(-202, MyHelper.ImgCapResult);   // no frame yet

                // A frame exists only while video runs; the loop re-reads the buffer on each pump
                // until it holds data.
                ic.VideoRunning = true;
                PumpUntil(() => { ic.GetImageBufferData(ref img); return img.ImageDataSize > 0; });
                ic.VideoRunning = false;

                Assert.Equal(200, img.pixelWidth);
                Assert.Equal(100, img.pixelHeight);
                Assert.Equal(ImagerCapture.ImageFormatType.RAW_GRAYSCALE, img.imgFormatType);
                Assert.Equal(200 * 100, img.ImageDataSize);
                // The first byte of the blank grayscale frame is 255.
                Assert.Equal(255, img.ImageData[0]);
            }
        }

        [Fact]
        public void ChecksRaiseTheirErrors()
        {
            using (ImagerCapture ic = new ImagerCapture())
            {
                // An illumination level above 100 surfaces from the setter as an ArgumentException
                // that names the allowed range.
                ArgumentException range = Assert.Throws<ArgumentException>(() => ic.ImagerIlluminationLevel = 101);
                Assert.Contains("ImagerIlluminationLevel, allowed value: 0 - 100", range.Message);

                // A setter that catches the range check records its own code instead.
                MyHelper.ImgCapResult = 0;
                // 2 fails the range check inside the TriggerEnable setter; the setter keeps the
                // error to itself, so only the recorded code shows it.
                ic.TriggerEnable = (ImagerCapture.TriggerEnableValue)2;
                Assert.Equal(-99, MyHelper.ImgCapResult);

                // A conditioning entry whose id has both high bits set cannot be parsed.
                byte[] reply = { 0x6A, 0xC3, 0, 3, 0, 0xC5, 1 };
                // Writing the reply succeeds; the error appears only when ImageConditioning parses
                // the same bytes, given the reply's first two bytes as its other arguments.
                Assert.True(ic.WriteConfigInfo(reply, reply.Length));
                ImageConditioningException bad = Assert.Throws<ImageConditioningException>(
                    () => new ImageConditioning(reply, reply.Length, 0x6A, 0xC3));
                // The exception carries the error code in hResult as well as a fixed message.
                Assert.Equal(ErrorCode.INVALID_IMG_CONDTIONG_ID, bad.hResult);
                Assert.Equal("Invalid Image Conditioning ID.", bad.Message);
            }
        }
    }
}
