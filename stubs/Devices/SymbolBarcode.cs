// Stand-in for the Symbol barcode SDK (Symbol.Barcode), which this machine lacks: a scanner with no
// scan engine. A label comes in through Reader.Trigger, as a trigger pull over a label would: it
// completes the read armed with Actions.Read and raises ReadNotify; GetNextReaderData hands out the
// completed reads in order, else the reader data of the read still armed.
using System;
using System.Collections.Generic;

namespace Symbol
{
    public enum Results
    {
        SUCCESS,
        E_SCN_READPENDING,
        CANCELED
    }
}

namespace Symbol.Barcode
{
    public enum ReaderDataTypes { Text }

    public enum ReaderDataLengths { MaximumLabel }

    public enum ScanTypes { Foreground }

    public class ReaderData : IDisposable
    {
        public bool IsPending;
        public Results Result = Results.CANCELED;
        public string Text = "";

        public ReaderData(ReaderDataTypes type, ReaderDataLengths length)
        {
        }

        public void Dispose()
        {
        }
    }

    public class Reader : IDisposable
    {
        private static Reader opened;
        private readonly Queue<ReaderData> completed = new Queue<ReaderData>();
        private ReaderData armed;
        private bool enabled;

        public event EventHandler ReadNotify;
        public ReaderActions Actions;
        public ReaderParameters Parameters = new ReaderParameters();

        public Reader()
        {
            Actions = new ReaderActions(this);
            opened = this;
        }

        /// <summary>
        /// Reads a label with the open reader; false when no reader is open with a read armed.
        /// </summary>
        public static bool Trigger(string label)
        {
            Reader reader = opened;
            if (reader == null || !reader.enabled || reader.armed == null || !reader.armed.IsPending)
                return false;
            ReaderData data = reader.armed;
            data.Text = label;
            data.Result = Results.SUCCESS;
            data.IsPending = false;
            reader.completed.Enqueue(data);
            if (reader.ReadNotify != null)
                reader.ReadNotify(reader, EventArgs.Empty);
            return true;
        }

        public ReaderData GetNextReaderData()
        {
            return completed.Count > 0 ? completed.Dequeue() : armed;
        }

        public void Dispose()
        {
            if (opened == this)
                opened = null;
            ReadNotify = null;
        }

        public class ReaderActions
        {
            private readonly Reader reader;

            internal ReaderActions(Reader reader)
            {
                this.reader = reader;
            }

            public void Enable()
            {
                reader.enabled = true;
            }

            public void Disable()
            {
                Flush();
                reader.enabled = false;
            }

            public void Read(ReaderData data)
            {
                if (!reader.enabled)
                    throw new InvalidOperationException("The reader is not enabled.");
                if (data.IsPending)
                    throw new InvalidOperationException("A read is already pending on this reader data.");
                data.IsPending = true;
                data.Result = Results.E_SCN_READPENDING;
                reader.armed = data;
            }

            /// <summary>
            /// Cancels the read armed and drops completed reads not yet handed out.
            /// </summary>
            public void Flush()
            {
                if (reader.armed != null && reader.armed.IsPending)
                {
                    reader.armed.IsPending = false;
                    reader.armed.Result = Results.CANCELED;
                }
                reader.completed.Clear();
            }
        }
    }

    public class ReaderParameters
    {
        public ScanTypes ScanType = ScanTypes.Foreground;
        public FeedbackParameters Feedback = new FeedbackParameters();
    }

    public class FeedbackParameters
    {
        public BeepParameters Success = new BeepParameters();
    }

    public class BeepParameters
    {
        public int BeepTime;
    }
}
