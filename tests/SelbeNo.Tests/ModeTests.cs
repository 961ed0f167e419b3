using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>
    /// The order-list modes that GlobalInfo.OpenDatabases makes for the run loop's gfrmMain programs,
    /// each opened by the run loop for its menu code: a document is loaded from the ERP stand-in in
    /// gfrmMain, two lines are entered on gfrmItems, Close completes it and Post posts it.
    /// </summary>
    public class ModeTests : IClassFixture<SysproServerFixture>
    {
        readonly SysproServerFixture server;
        readonly List<string> boxes = new List<string>();
        // With entries set, Run types them in the simple entry style instead, one a tick, each into
        // what the screen asks for: the item details box, the quantity box ("Escape" cancels it), or else the input box.
        Queue<string> entries;
        // With rowPost set, Run posts from the row menu of the list instead of the Actions menu, once
        // the list has its message control back.
        bool rowPost, msgBack, reloadedOffTheUIThread;
        // With errorPost set too, the row posted is in error and No answers whether to ignore the
        // warnings; once posted, all is removed, answering No to cancelling.
        bool errorPost;
        // With view set, Run first opens the row menu's View, notes whether its Return button is
        // within the list's client area, and returns from it.
        bool view, returnShown;
        // With reopen set, Run enters the first line, closes with No, selects the document's row
        // again and enters the other lines on the items screen shown again.
        bool reopen;
        int itemsShown;
        // The first code typed is clicked into the input box; entryUnfocused is set when a later one
        // finds the focus elsewhere.
        bool clicked, entryUnfocused;

        public ModeTests(SysproServerFixture server)
        {
            this.server = server;
        }

        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        static void Invoke(object o, string name) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { o, EventArgs.Empty });

        /// <summary>
        /// Runs the mode from its menu code: loads Document, enters the lines ("stock quantity") and a
        /// stock code the document lacks, closes with Yes and posts from the menu. Returns the last
        /// call of the business object Bo the stand-in received.
        /// </summary>
        XmlNode Run(gclsInfo.eProgram program, string document, string bo, params string[] lines)
        {
            DirectFormTests.Start();
            server.ConnectScreens();
            // The stock list, as the menu downloads it.
            gmdlStockCodes.UpdateStockCodes();
            if (entries != null)
            {
                // Typed as on the demo start, whose site keeps bins: each line asks for its bin.
                GlobalInfo.Info.Bins = true;
                gmdlWarehouses.UpdateWarehouseList();
            }
            gmdlMain.ExitToProgramForm = false;
            // As the run loop's Exit from an earlier screen leaves it.
            My.MyProject.Forms.gfrmItems = null;
            GlobalInfo.Info.setTextEntry(program, entries == null ? "Full" : "Simple");
            GlobalInfo.gblProgram = program;
            boxes.Clear();

            int phase = 0, posts = 0;
            DateTime end = DateTime.Now.AddSeconds(60);
            Timer t = new Timer { Interval = 100 };
            t.Tick += delegate
            {
                List<Form> forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible && !f.IsDisposed).ToList();
                Form box = forms.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    System.Reflection.FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    boxes.Add(text == null ? box.Text : (string)text.GetValue(box));
                    box.DialogResult = (reopen && itemsShown == 1 && boxes.Last() == "Input Complete?")
                        || (errorPost && (boxes.Last().StartsWith("Ignore SYSPRO") || boxes.Last().StartsWith("Cancel "))) ? DialogResult.No : DialogResult.Yes;
                    box.Close();
                    return;
                }
                gfrmMain main = forms.OfType<gfrmMain>().FirstOrDefault();
                gfrmItems items = forms.OfType<gfrmItems>().FirstOrDefault();
                gfrmCreate create = forms.OfType<gfrmCreate>().FirstOrDefault();
                if (DateTime.Now > end)
                {
                    t.Stop();
                    boxes.Add("timed out");
                    foreach (Form f in new Form[] { items, main }.Where(f => f != null)) f.DialogResult = DialogResult.Cancel;
                }
                else if (create != null) create.BeginInvoke(new Action(() => Field<Button>(create, "withEventsField_btnAccept").PerformClick()));
                else if (phase == 0 && main != null)
                {
                    phase = 1;
                    main.BeginInvoke(new Action(() => main.ProcessInput(document)));
                }
                else if (phase == 1 && items != null)
                {
                    phase = 2;
                    bool again = itemsShown++ > 0;
                    items.BeginInvoke(new Action(() =>
                    {
                        // The screen takes input once activated, which a window manager would do;
                        // shown again, it gets no Activated under Mono.
                        if (!again) typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(items, new object[] { EventArgs.Empty });
                        if (entries != null) return;
                        IEnumerable<string> part = !reopen ? lines : again ? lines.Skip(1) : lines.Take(1);
                        foreach (string[] line in (reopen && !again ? part : part.Concat(new[] { "Z999 1" })).Select(l => l.Split(' ')))
                        {
                            Field<TextBox>(items, "tbStock").Text = line[0];
                            Field<TextBox>(items, "withEventsField_tbQty").Text = line[1];
                            Field<Button>(items, "withEventsField_btnSave").PerformClick();
                        }
                        Field<Button>(items, "withEventsField_btnClose").PerformClick();
                    }));
                }
                else if (phase == 2 && items != null && entries != null)
                    items.BeginInvoke(new Action(() => Enter(items, forms.FirstOrDefault(f => f.GetType().Name == "gfrmInputMany"))));
                else if (phase == 1 && main != null && Field<Control>(main, "withEventsField_Verify").Visible)
                    main.BeginInvoke(new Action(() => Field<Button>(Field<Control>(main, "withEventsField_Verify"), "withEventsField_btnContinue").PerformClick()));
                else if (phase == 2 && items == null && main != null && reopen && itemsShown == 1)
                {
                    phase = 1;
                    main.BeginInvoke(new Action(() =>
                    {
                        typeof(gfrmMain).GetField("ClickRow", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, 0);
                        main.GetType().GetMethod("DoAction", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(main, new[] { Enum.Parse(typeof(gfrmMain).GetNestedType("eAction", BindingFlags.NonPublic), "ActionSelect") });
                    }));
                }
                else if (phase == 2 && items == null && main != null)
                {
                    phase = 3;
                    main.BeginInvoke(new Action(() =>
                    {
                        msgBack = Field<gcntlMsg>(GlobalInfo.gblMessage, "cMsg") == Field<gcntlMsg>(main, "msg");
                        typeof(gfrmMain).GetField("ClickRow", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, 0);
                        if (view)
                        {
                            Invoke(main, "cMenuItemView_Click");
                            Button back = Field<Button>(Field<gcntlInfo>(main, "DisplayInfo"), "btnReturn");
                            returnShown = main.ClientRectangle.Contains(main.RectangleToClient(back.RectangleToScreen(back.ClientRectangle)));
                            back.PerformClick();
                        }
                        if (rowPost && msgBack)
                        {
                            posts = Posts();
                            main.dgMain.DataSourceChanged += delegate { reloadedOffTheUIThread |= main.InvokeRequired; };
                            if (errorPost)
                            {
                                GlobalInfo.Status.Current = main.dgMain[0, 1].ToString();
                                GlobalInfo.Status.UpdateState = clsStatus.eState.eStateError;
                            }
                            Invoke(main, "cMenuItemPost_Click");
                            return;
                        }
                        if (!rowPost) Invoke(main, "MenuActionsPost_Click");
                        Field<Button>(main, "withEventsField_btnExit").PerformClick();
                    }));
                }
                else if (phase == 3 && posts > 0 && Posts() > posts)
                {
                    posts = 0;
                    // The list is reloaded once the post is done.
                    main.BeginInvoke(new Action(() =>
                    {
                        System.Threading.Thread.Sleep(1000);
                        if (errorPost) Invoke(main, "MenuActionRemoveAll_Click");
                        Field<Button>(main, "withEventsField_btnExit").PerformClick();
                    }));
                }
            };
            t.Start();
            try
            {
                typeof(clsFrmRunLoop).GetMethod("ProgramRunning", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new clsFrmRunLoop(), null);
            }
            finally
            {
                t.Dispose();
            }
            gmdlMain.ExitToProgramForm = true;
            // The menu's screen is current again once the mode's screens are closed.
            gmdlMain.CurrentForm = string.Empty;
            DirectFormTests.Stop();

            Assert.True(phase == 3, string.Join(" / ", boxes));
            Assert.Contains(boxes, b => b.ToLower().Contains("stock code") || b == "No Match Found");
            XmlNode call = server.Received().SelectNodes("//Call[@BusinessObject='" + bo + "']").Cast<XmlNode>().LastOrDefault();
            Assert.True(call != null, string.Join(" / ", boxes));
            return call;
        }

        void Enter(gfrmItems items, Form details)
        {
            if (entries.Count == 0) { entries = null; Field<Button>(items, "withEventsField_btnClose").PerformClick(); return; }
            gcntlQty qty = Field<gcntlQty>(items, "withEventsField_Qty");
            if (details != null)
            {
                object item = ((System.Collections.IList)details.GetType().GetField("Items").GetValue(details))[0];
                Field<TextBox>(item, "itemControl").Text = entries.Dequeue();
                details.GetType().GetMethod("Accept_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(details, new object[] { details, EventArgs.Empty });
            }
            else if (qty.Visible && entries.Peek() == "Escape")
            {
                entries.Dequeue();
                qty.Cancel();
            }
            else if (qty.Visible)
            {
                Field<TextBox>(qty, "withEventsField_txtInput").Text = entries.Dequeue();
                qty.Accept();
            }
            else
            {
                TextBox input = Field<TextBox>(items, "withEventsField_txtInput");
                if (!clicked) input.Focus();
                clicked = true;
                entryUnfocused |= items.ActiveControl != input;
                input.Text = entries.Dequeue();
                Field<Button>(items, "withEventsField_btnGo").PerformClick();
            }
        }

        int Posts() => server.Received().SelectNodes("//Call[@BusinessObject='EDIGCM']").Count;

        static XmlDocument Xml(string text)
        {
            var doc = new XmlDocument();
            doc.LoadXml(text);
            return doc;
        }

        /// <summary>Runs the mode (see Run) and returns the document it stored for posting, which was then posted.</summary>
        XmlDocument Posted(gclsInfo.eProgram program, string document, params string[] lines)
        {
            XmlDocument posted = Xml(Run(program, document, "EDISXF", lines)["XMLIn"].InnerText);
            XmlNode post = server.Received().SelectNodes("//Call[@BusinessObject='EDIGCM']").Cast<XmlNode>().Last();
            Assert.Equal(posted.DocumentElement.GetAttribute("Number"), Xml(post["XMLParameters"].InnerText).SelectSingleNode("//ID").InnerText);
            return posted;
        }

        static string Counted(XmlDocument posted, string stock) =>
            posted.SelectSingleNode("//Item[@StockCode='" + stock + "']//Counted/@Quantity")?.Value;

        [Fact]
        public void ReceiverIsCountedCompletedAndPosted()
        {
            XmlDocument posted = Posted(gclsInfo.eProgram.eReceipt, "P00002", "A100 10", "B200 15");
            Assert.Equal("Complete", posted.DocumentElement.GetAttribute("Status"));
            Assert.Equal("P00002", posted.SelectSingleNode("/*/Order/@Number").Value);
            Assert.Equal("10", Counted(posted, "A100"));
            Assert.Equal("15", Counted(posted, "B200"));
        }

        [Fact]
        public void TakeIsCountedCompletedAndPosted()
        {
            XmlDocument posted = Posted(gclsInfo.eProgram.eStockTake, "FG", "A100 70", "B200 180");
            Assert.Equal("Complete", posted.DocumentElement.GetAttribute("Status"));
            Assert.Equal("70", Counted(posted, "A100"));
            Assert.Equal("180", Counted(posted, "B200"));
        }

        [Theory]
        [InlineData(gclsInfo.eProgram.eShipping, "S00001", "Shipment", "A100 5", "B200 10")]
        [InlineData(gclsInfo.eProgram.ePickToLP, "S00001", "Shipment", "A100 5", "B200 10")]
        [InlineData(gclsInfo.eProgram.eWavePicking, "S00001", "WavePicking", "A100 5", "B200 10")]
        [InlineData(gclsInfo.eProgram.eLCTVerification, "S00001", "LCT", "A100 5", "B200 10")]
        [InlineData(gclsInfo.eProgram.eBulkJobIssues, "J00001", "JobIssues", "A100 2", "B200 4")]
        [InlineData(gclsInfo.eProgram.eReplenishment, "R1", "Replenishment", "A100 3", "B200 4")]
        [InlineData(gclsInfo.eProgram.eVMI, "V1", "VMI", "A100 3", "B200 4")]
        public void ModeLoadsCompletesAndPostsADocument(gclsInfo.eProgram program, string document, string system, params string[] lines)
        {
            XmlDocument posted = Posted(program, document, lines);
            Assert.Equal(system, posted.DocumentElement.Name);
            var items = posted.SelectNodes("//Item").Cast<XmlElement>()
                .Select(i => i.GetAttribute("StockCode") + " " + Counted(posted, i.GetAttribute("StockCode")));
            Assert.Equal(lines, items);
        }

        [Fact]
        public void ReceiverTypedWithBinsIsClosedAndPosted()
        {
            entries = new Queue<string>(new[] { "A100", "10", "A1", "B200", "15", "A1", "Z999" });
            XmlDocument posted = Posted(gclsInfo.eProgram.eReceipt, "P00002");
            Assert.Equal("10", Counted(posted, "A100"));
            Assert.Equal("15", Counted(posted, "B200"));
            Assert.False(entryUnfocused, "a stock code was typed with the focus off the input box");
        }

        [Fact]
        public void TakeRefusesAnOverQuantityOrAnEscapedOneAndTakesTheNextLine()
        {
            // The quantity box closes on a refused quantity as on Escape; the next entry is a stock code.
            entries = new Queue<string>(new[] { "B200", "201", "A100", "Escape", "A100", "70", "A1", "B200", "180", "A1", "Z999" });
            XmlDocument posted = Posted(gclsInfo.eProgram.eStockTake, "FG");
            Assert.Contains("Quantity remaining exceeded", boxes);
            Assert.DoesNotContain("Invalid Quantity", boxes);
            Assert.Equal("70", Counted(posted, "A100"));
            Assert.Equal("180", Counted(posted, "B200"));
        }

        [Fact]
        public void ReceiverCompletedOnTheItemsScreenIsPostedFromTheRowMenu()
        {
            rowPost = true;
            int before = Posts();
            Run(gclsInfo.eProgram.eReceipt, "P00002", "EDISXF", "A100 10", "B200 15");
            Assert.True(msgBack, "the list's message control is not back after the items screen");
            Assert.True(Posts() > before + 1);
            Assert.False(reloadedOffTheUIThread, "the list was reloaded off the UI thread");
        }

        [Fact]
        public void ReceiverInErrorPostsWithWarningsOnNoAndIsRemovedUncancelledOnNo()
        {
            rowPost = errorPost = true;
            XmlNode post = Run(gclsInfo.eProgram.eReceipt, "P00002", "EDIGCM", "A100 10", "B200 15");
            Assert.Contains("Ignore SYSPRO Warning during posting", boxes);
            Assert.Equal("No", Xml(post["XMLParameters"].InnerText).SelectSingleNode("//IgnoreWarnings").InnerText);
            Assert.Contains(boxes, b => b.StartsWith("Cancel "));
            Assert.DoesNotContain(server.Received().SelectNodes("//Call[@BusinessObject='EDIGCU']").Cast<XmlNode>(), c => c["XMLParameters"].InnerText.Contains("Cancelled"));
        }

        [Fact]
        public void VMIReopenedAfterCloseNoTakesTheOtherLinesAndPostsThemAll()
        {
            reopen = true;
            XmlDocument posted = Posted(gclsInfo.eProgram.eVMI, "V1", "A100 3", "B200 4");
            Assert.Equal(2, itemsShown);
            Assert.Equal("3", Counted(posted, "A100"));
            Assert.Equal("4", Counted(posted, "B200"));
        }

        [Fact]
        public void DemoSettingsGiveReplenishmentAndVMITheFullEntryStyle()
        {
            // Services > Settings on the demo start; the simple style matches only a document's lines,
            // and a new Replenishment or VMI document has none.
            string cwd = Environment.CurrentDirectory;
            try
            {
                DemoStartTests.StartFolder();
                gmdlMain.LoadImages();
                Assert.True(gmdlMain.InitializeSystem());
                GlobalInfo.Info.WebServices = "http://127.0.0.1/";
                GlobalInfo.Info.InitializeSyspro();
                // "New settings loaded" is answered.
                using (Timer t = new Timer { Interval = 100 })
                {
                    t.Tick += delegate { Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")?.Close(); };
                    t.Start();
                    gmdlSettings.UpdateSettings();
                }
                foreach (gclsInfo.eProgram program in new[] { gclsInfo.eProgram.eReplenishment, gclsInfo.eProgram.eVMI })
                {
                    GlobalInfo.Info.Program = program;
                    Assert.Equal(gclsInfo.eTextEntry.eFull, GlobalInfo.Info.TextEntry);
                }
            }
            finally
            {
                DemoStartTests.Reset(cwd);
            }
        }

        [Fact]
        public void RowMenuViewShowsItsReturnButton()
        {
            view = true;
            Run(gclsInfo.eProgram.eReceipt, "P00002", "EDISXF", "A100 10", "B200 15");
            Assert.True(returnShown);
        }

        [Fact]
        public void VerifyPostsTheCountsOfAPallet()
        {
            XmlDocument posted = Xml(Run(gclsInfo.eProgram.eVerify, "S00001", "EDIGCV", "A100 5", "B200 10")["XMLIn"].InnerText);
            Assert.Equal("S00001", posted.SelectSingleNode("/Verify/ID").InnerText);
            Assert.Equal(new[] { "A100 5", "B200 10" }, posted.SelectNodes("//Item").Cast<XmlElement>()
                .Select(i => i["StockCode"].InnerText + " " + decimal.Parse(i["Quantity"].InnerText, CultureInfo.InvariantCulture)));
        }
    }
}
