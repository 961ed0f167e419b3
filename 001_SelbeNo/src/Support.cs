using System;
using System.Collections.Generic;
using System.Drawing;

namespace SelbeNo
{
    public enum eControlType {
			TextBox, Button, RadioButton, CheckBox, Panel, DateTimePicker, Other
	}

	/// <summary>
	/// New field kinds go at the end so the existing numeric values stay the same.
	/// </summary>
	public enum eFieldType {
		Unknown, Warehouse, StockCode, Quantity, Bin, Serial, 
		Lot, Reference, Notation, Job, Operation, PO, SO, ClearButton, Other,
		Shipment, Plate, ParentPlate, Dispatch, Issue, Line, Customer, Location, InspectionRef, WavePick,
		Operator, Not_Used_1, OnHand, Button, DocNum, Password, Description, Date, Email, EmployeeName
	}

	public enum eEntryType {
		Order, Dispatch, Shipment, Job, Issue, Unknown, Save, Restore, WavePick
	}

	// all custom controls need to support this interface at a minimum
	//
	public interface IIndividualSystem
	{
		void Settings();

		// For the two New functions below this is a way to know if the supporting
		// data being displayed in some of these interfaces is new, or should not be
		// updated from the web service.  Like a Sales Order where we might have changed
		// specifics and don't want confusion by the supporting data changing.
		bool Update
		{
			get;
			set;
		}
		bool RetrieveNew();
		/// <summary>
		/// The list overload lets the caller pass the values to be treated as new.
		/// </summary>
		bool RetrieveNew( System.Collections.Generic.List<string> cNew );

		// if the Item exists in this instance of this interface make it current.
		// For Velnovia, it usually is processing a valid scan
		bool Check( ref string Item, bool ClearLast );

		// retrieve data and populate the fields; usually based on a web service 
		// XMLFile will be populated with the file name if we determine that we
		// are working with a local XML file
		bool RetrieveAndLoad( string XMLFile );

        // this alternate version can support loading data not neccesarily sent back
        // for a call to Syspro (i..e locations in WavePick instead of BIN on each line item)
        bool RetrieveAndLoad(string XMLFile, bool Update);

        eFieldType EntryType();
		/// <summary>
		/// Takes an entry kind but returns a field kind, so callers switching screens get the field
		/// that should take focus next.
		/// </summary>
		eFieldType EntryType( eEntryType NewEntryType );

		// Is Item a valid entry for the type of field
		// Items like pallet numbers that can be essentially any value have
		// no means of validation and should always return true
		bool Validate( ref string Item );

        bool AlternatePost();
	}

    public interface IScanner
    {
        bool InitReader();
        void TermReader();
        void StartRead();
        void StopRead();
        bool Status();
        /// <summary>
        /// The handler is settable so a form can attach its own scan handling; TriggerEvent has the
        /// same signature and can be assigned here.
        /// </summary>
        EventHandler EventHandler
        {
            get;
            set;
        }
        
        void TriggerEvent(object sender, EventArgs e);
        /// <summary>
        /// Read-only; holds the data from the last read for the handler to pick up.
        /// </summary>
        string LastData { get; }
    }

    public interface IWideMode
    {
        bool WideMode
        {
            get;
            set;
        }
    }


    public interface INetwork
    {
        /// <summary>
        /// Raised when the network state changes so the signal display can be refreshed.
        /// </summary>
        event EventHandler Changed;

        string ErrorMessage
        {
            get;
            set;
        }

        bool Initialize();
        void Terminate();

        // To get the network image icon (to display cradle connected to PC if 
        //  the ActiveSync connection isn't open
        Image SetSignal();
        int Strength();
        string Signal();
        string SetSignalName();
    }
}
