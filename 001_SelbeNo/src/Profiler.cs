/*
 * Times named code sections and writes a summary of the timings to a log file. Start and Finish
 * take a section name, which Find matches without regard to case, adding a new entry to the shared
 * array the first time a name is seen. Finish measures the span since the last Start for that name
 * in DateTime ticks and folds it into the entry's count, sum, minimum, maximum and a
 * comma-separated record of single samples. Open names the log file with a timestamp suffix and
 * marks it empty. Close either writes the summary for every entry or, if no Finish happened since
 * Open, deletes the file; in both cases it then drops all entries.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace SelbeNo
{
    public class Profiler
    {
		/// <summary>
		/// Initial capacity of each entry's sample record; Finish stops appending once fewer than
		/// eight characters of that builder's capacity remain free.
		/// </summary>
		private const int bufferSize = 1000;
		/// <summary>
		/// Per-name timing state; Create sets minTime to double.MaxValue so the first sample
		/// becomes the minimum.
		/// </summary>
		private struct profileStructure
		{
			/// <summary>
			/// timeStart and timeEnd hold DateTime.Now.Ticks values, so every duration here is in
			/// 100-nanosecond ticks.
			/// </summary>
			public double timeStart;
			public double timeEnd;
			public double sumTime;
			public double minTime;
			public double maxTime;
			public StringBuilder timeRecords;
			public int samples;
			public string profileName;
		}

        /// <summary>
        /// Grows by one element for each new name in Find; it is null until the first Start or
        /// Finish, and null again after Close.
        /// </summary>
        private profileStructure[] mvarProfileLogs;
        private string mvarFileName;
        private bool mvarHasContent;

        /// <summary>
        /// Overwrites the start mark for the name, so repeated Start calls before a Finish keep
        /// only the latest one.
        /// </summary>
        public void Start(string eModule)
        {
            int index = 0;
            index = Find(eModule);
            mvarProfileLogs[index].timeStart = System.DateTime.Now.Ticks;
        }

        public void Finish(string eModule)
        {
            double timeSample = 0;
            string lastSample = null;
            int index = 0;
            index = Find(eModule);

            mvarProfileLogs[index].timeEnd = System.DateTime.Now.Ticks;
            // A Start at tick 1,000,000 and a Finish at tick 1,250,000 give a sample of 250,000
            // ticks.
            timeSample = mvarProfileLogs[index].timeEnd - mvarProfileLogs[index].timeStart;
            mvarProfileLogs[index].samples++;
            mvarProfileLogs[index].sumTime += timeSample;
            if (timeSample > mvarProfileLogs[index].maxTime)
            {
                mvarProfileLogs[index].maxTime = timeSample;
            }
            if (timeSample < mvarProfileLogs[index].minTime)
            {
                mvarProfileLogs[index].minTime = timeSample;
            }
            // The record grows only while at least eight characters of the builder's current
            // capacity are unused; later samples still count toward the statistics but are not
            // listed.
            if (mvarProfileLogs[index].timeRecords.Length < mvarProfileLogs[index].timeRecords.Capacity - 8)
            {
                // The format gives at least two integer digits and three decimals, so 250000
                // becomes 250000.000.
                lastSample = timeSample.ToString("00.000");
                if (mvarProfileLogs[index].timeRecords.Length > 0)
                    mvarProfileLogs[index].timeRecords.Append(", ");
                mvarProfileLogs[index].timeRecords.Append(lastSample);
            }
            // Tells Close to write a summary instead of deleting the file.
            mvarHasContent = true;
        }

        public void Open(string fileName)
        {
            string timeInfo = null;
            timeInfo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            // The given name gets an underscore, a 14-digit local timestamp and a .log extension
            // appended.
            mvarFileName = fileName + "_" + timeInfo + ".log";
            // Create new
            FileInfo fileSpec = new FileInfo(mvarFileName);
            if (fileSpec.Exists)
                fileSpec.Delete();
            using (StreamWriter logger = new StreamWriter(mvarFileName, false))
            {
                logger.WriteLine("Created at: " + Convert.ToString(System.DateTime.Now));
                logger.WriteLine(string.Empty);
                logger.Close();
            }
            // Reset so that a Close with no Finish in between deletes the file instead of writing
            // a summary.
            mvarHasContent = false;
        }

        public void Close()
        {
            int index = 0;
            string timeInfo = null;
            double doubleValue = 0;

            if (mvarHasContent)
            {
                // Opened with append set to false, so the summary replaces what Open wrote.
                using (StreamWriter logger = new StreamWriter(mvarFileName, false))
                {
                    logger.WriteLine(string.Empty);
                    logger.WriteLine("SUMMARY:");
                    logger.WriteLine(string.Empty);
                    for (index = 0; index < mvarProfileLogs.Length; index++)
                    {
                        logger.WriteLine(mvarProfileLogs[index].profileName + ":");
                        logger.WriteLine(" Samples: " + Convert.ToString(mvarProfileLogs[index].samples));
                        if (mvarProfileLogs[index].samples > 0)
                        {
                            logger.WriteLine("   Single: " + mvarProfileLogs[index].timeRecords.ToString());
                            timeInfo = mvarProfileLogs[index].minTime.ToString("00.000");
                            logger.WriteLine("   Minimum: " + Convert.ToString(timeInfo));
                            timeInfo = mvarProfileLogs[index].maxTime.ToString("00.000");
                            logger.WriteLine("   Maximum: " + Convert.ToString(timeInfo));
                            doubleValue = mvarProfileLogs[index].sumTime / mvarProfileLogs[index].samples;
                            timeInfo = doubleValue.ToString("00.000");

                            // With more than two samples, the fastest and slowest are dropped to
                            // give a second average. For example, samples 10, 20, 30 and 100 give
                            // an Average of 40 and a Qualified Average of (160 - 100 - 10) / 2 =
                            // 25.
                            if (mvarProfileLogs[index].samples > 2)
                            {
                                logger.WriteLine(" Average: " + Convert.ToString(timeInfo));
                                mvarProfileLogs[index].sumTime -= mvarProfileLogs[index].maxTime;
                                mvarProfileLogs[index].sumTime -= mvarProfileLogs[index].minTime;
                                doubleValue = mvarProfileLogs[index].sumTime / (mvarProfileLogs[index].samples - 2);
                                timeInfo = doubleValue.ToString("00.000");
                                logger.WriteLine(" Qualified Average: " + Convert.ToString(timeInfo));
                            }
                            else
                            {
                                logger.WriteLine(" Average: " + Convert.ToString(timeInfo));
                            }
                        }
                    }
                    logger.WriteLine(string.Empty);
                    logger.Close();
                }
            }
            else
            {
                FileInfo fileSpec = new FileInfo(mvarFileName);
                if (fileSpec.Exists)
                    fileSpec.Delete();
            }
            // The next Start or Finish rebuilds the entries from scratch through Find.
            mvarProfileLogs = null;
        }
        /// <summary>
        /// Returns the index for a name by linear search over upper-cased names. An unknown name is
        /// appended at the end, so the indices of existing entries never change.
        /// </summary>
        private int Find(string eModule)
        {
            int index = 0;
            string moduleName = null;

            if (mvarProfileLogs == null)
            {
                mvarProfileLogs = new profileStructure[1];
                Create(0, eModule.ToUpper());
                return 0;
            }
            moduleName = eModule.ToUpper();
            for (index = 0; index < mvarProfileLogs.Length; index++ )
            {
                if (mvarProfileLogs[index].profileName == moduleName)
                {
                    return index;
                }
            }
            // After the loop, index equals the old length, so the array grows by one and the new
            // entry goes into that slot.
            System.Array.Resize<profileStructure>(ref mvarProfileLogs, index + 1);
            Create(index, eModule.ToUpper());
            return index;
        }
        private void Create(int index, string name)
        {
            mvarProfileLogs[index].profileName = name.ToUpper();
            mvarProfileLogs[index].maxTime = 0;
            mvarProfileLogs[index].minTime = double.MaxValue;
            mvarProfileLogs[index].samples = 0;
            mvarProfileLogs[index].sumTime = 0;
            mvarProfileLogs[index].timeRecords = new StringBuilder(bufferSize);
        }

    }
}
