using System;

namespace Intermec.DataCollection2
{
    /// <summary>
    /// Shared state and checks of the imager classes: the last result code and its message, and the
    /// range checks of the property setters.
    /// </summary>
    internal class MyHelper
    {
        public static Int32 ImgCapResult = 0;
        public static String message = "";

        /// <summary>
        /// Either throws ArgumentException or returns true. The bounds are inclusive.
        /// </summary>
        public static bool TestValues(int value, int min, int max, String PropertieName)
        {
            if ((value < min) || (value > max))
            {
                throw new ArgumentException("Invalid Input Exception - Property Name: " + PropertieName + ", allowed value: " + min + " - " + max + ", current Value: " + value);
            }
            return true;
        }

        public static bool TestUintValues(UInt32 value, UInt32 min, UInt32 max, String PropertieName)
        {
            if ((value < min) || (value > max))
            {
                throw new ArgumentException("Invalid Input Exception - Property Name: " + PropertieName + ", allowed value: " + min + " - " + max + ", current Value: " + value);
            }
            return true;
        }

        public static bool TestInt16tValues(Int16 value, Int16 min, Int16 max, String PropertieName)
        {
            return TestValues(value, min, max, PropertieName);
        }

        /// <summary>
        /// The version of the camera driver, "a.b.c.d"; null when no camera driver is installed.
        /// </summary>
        public static String getIVADCEDriversVersion()
        {
            return null;
        }
    }
}
