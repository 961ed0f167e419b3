/*
 * Arranges a panel's child controls in one row or one column and sizes each control on each axis
 * from a mode and a value. AddControl records those rules, and RefreshLayout applies them in two
 * passes. The first pass totals the space claimed by Fixed and SizeToContents controls and counts
 * the remaining controls per axis. The second pass walks the children in collection order, placing
 * each one after the previous one plus the margin and resizing it. Controls hidden through
 * HideControls are skipped in both passes, and the InLayout flag stops the panel's own resizes
 * from starting a nested layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace System.Windows.Forms
{
    public class LinearLayoutPanel : Panel
    {
        /// <summary>
        /// True only while RefreshLayout runs, so that OnResize, raised when the Wrap step changes
        /// the panel height, does not start a second layout pass.
        /// </summary>
        private bool InLayout;
        /// <summary>
        /// Backing delegate for LayoutRefreshed; add and remove are synchronized, so concurrent
        /// subscription changes do not overwrite each other.
        /// </summary>
        private EventHandler layoutRefreshedHandler;
        /// <summary>
        /// LayoutMode returns this value and its setter triggers a new layout, but the layout
        /// passes read only the per-control modes in controlParams.
        /// </summary>
        private LayoutModes distributeMode;
        /// <summary>
        /// Controls hidden through HideControls; both layout passes skip them, so they take up no
        /// space until ShowControls removes them from this list.
        /// </summary>
        private List<Control> HiddenControls = new List<Control>();
        private Orientation oreintation;
        /// <summary>
        /// Sizing rules recorded by AddControl. RefreshLayout looks up an entry for every child
        /// that is not hidden, and any exception ends the pass silently, so every child must be
        /// added through AddControl.
        /// </summary>
        private Dictionary<Control, Params> controlParams = new Dictionary<Control, Params>();
        private int countRefresh;
        /// <summary>
        /// Gap around each control, scaled by Scaling.Scaled. Horizontal is Left plus Right and
        /// Vertical is Top plus Bottom, and both are used when totalling claimed space and when
        /// stepping between controls.
        /// </summary>
        private Padding iMargin = Scaling.Scaled(new Padding(3));
        /// <summary>
        /// When true, the horizontal layout sets the panel's own height to the tallest child plus
        /// the vertical margin and the non-client height.
        /// </summary>
        public bool Wrap = true;
        private DateTime lastRefresh = DateTime.Now;
        public event EventHandler LayoutRefreshed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                layoutRefreshedHandler = (EventHandler)Delegate.Combine(layoutRefreshedHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                layoutRefreshedHandler = (EventHandler)Delegate.Remove(layoutRefreshedHandler, value);
            }
        }
        /// <summary>
        /// Sizing rule for one axis of one control. None keeps the size captured by AddControl,
        /// FillEvenly takes a share of the available space, SizeToContents uses the extent of the
        /// control's own children, Fixed uses the stored value in pixels, and Percent uses the
        /// stored value as a percentage of the available space.
        /// </summary>
        public enum LayoutModes
        {
            None,
            FillEvenly,
            SizeToContents,
            Fixed,
            Percent
        }
        /// <summary>
        /// Rules for one control. OriginalSize is used by None and is restored by RemoveControl,
        /// while X and Y are the values that Fixed and Percent read for width and height.
        /// </summary>
        private struct Params
        {
            public Size OriginalSize;
            public LayoutModes X_LayoutMode;
            public int X;
            public LayoutModes Y_LayoutMode;
            public int Y;
        }

        public LinearLayoutPanel(Orientation oreintation) : base()
        {
            this.oreintation = oreintation;
        }

        /// <summary>
        /// Reads the non-public Control.IsLayoutSuspended property through reflection and returns
        /// false if the property is missing or cannot be read; RefreshLayout does nothing while
        /// this is true.
        /// </summary>
        public bool IsLayoutSuspended
        {
            get
            {
                try
                {
                    PropertyInfo info = typeof(Control).GetProperty("IsLayoutSuspended", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (info != null)
                    {
                        return (bool)info.GetValue(this, null);
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }
        public LayoutModes LayoutMode
        {
            get
            {
                return distributeMode;
            }
            set
            {
                distributeMode = value;
                RefreshLayout();
            }
        }
        /// <summary>
        /// Setting the margin starts a new layout at once, so the new spacing applies straight
        /// away.
        /// </summary>
        public Padding LayoutMargin
        {
            get
            {
                return iMargin;
            }
            set
            {
                iMargin = value;
                RefreshLayout();
            }
        }
        /// <summary>
        /// Set only by the constructor and has no setter, so the stacking direction is fixed for
        /// the life of the panel.
        /// </summary>
        public Orientation Oreintation
        {
            get
            {
                return oreintation;
            }
        }
        /// <summary>
        /// Ignores a control that is already in Controls, so calling this again cannot change an
        /// existing control's rules. Otherwise it records the control's current size and its rules,
        /// adds it to the panel and runs a new layout.
        /// </summary>
        public void AddControl(Control control, LayoutModes x_LayoutMode, int x, LayoutModes y_LayoutMode, int y)
        {
            if (!base.Controls.Contains(control))
            {
                Params r = default;
                r.OriginalSize = control.Size;
                r.X_LayoutMode = x_LayoutMode;
                r.X = x;
                r.Y_LayoutMode = y_LayoutMode;
                r.Y = y;
                // RefreshLayout, called just below, reads this entry for the new control, so the
                // entry is added first.
                controlParams.Add(control, r);
                base.Controls.Add(control);
                RefreshLayout();
            }
        }
        /// <summary>
        /// Hides only controls that belong to the panel and records them so layout skips them, then
        /// runs one new layout after the whole batch.
        /// </summary>
        public void HideControls(IEnumerable<Control> controls)
        {
            using (IEnumerator<Control> enumerator = controls.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Control control = enumerator.Current;
                    if (base.Controls.Contains(control))
                    {
                        HiddenControls.Add(control);
                        control.Visible = false;
                    }
                }
            }
            RefreshLayout();
        }
        /// <summary>
        /// Reverses HideControls for each listed control found in the hidden list, then runs one
        /// new layout; controls made invisible in other ways are left as they are.
        /// </summary>
        public void ShowControls(IEnumerable<Control> controls)
        {
            using (IEnumerator<Control> enumerator = controls.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Control control = enumerator.Current;
                    if (HiddenControls.Contains(control))
                    {
                        HiddenControls.Remove(control);
                        control.Visible = true;
                    }
                }
            }
            RefreshLayout();
        }
        public bool IsControlHidden(Control control)
        {
            return HiddenControls.Contains(control);
        }
        private void onControlVisibleChanged(object sender, EventArgs e)
        {
            RefreshLayout();
        }
        private void resizeControl(Control control, Size size)
        {
            control.Size = size;
        }
        /// <summary>
        /// Measures a control by the largest Right and Bottom among its own child controls, so
        /// SizeToContents follows the children rather than the control's current size. For example,
        /// children ending at (120, 30) and (80, 60) give 120 by 60. A null control, an invisible
        /// control or one with no children gives 0 by 0, and an exception returns the largest
        /// values found so far.
        /// </summary>
        private Size GetSize(Control control)
        {
            int bottom = 0;
            int right = 0;
            if (control == null || !control.Visible)
            {
                return new Size(right, bottom);
            }
            Control.ControlCollection controls = control.Controls;
            try
            {
                IEnumerator enumerator = controls.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Control current = (Control)enumerator.Current;
                    if (current.Bottom > bottom)
                    {
                        bottom = current.Bottom;
                    }
                    if (current.Right > right)
                    {
                        right = current.Right;
                    }
                }
            }
            catch
            {
            }
            return new Size(right, bottom);
        }
        /// <summary>
        /// Returns at once while layout is suspended or while the panel has no parent. Otherwise
        /// pass one totals the claimed width and height and counts fill controls per axis, and pass
        /// two places and sizes the children for the current orientation. Exceptions are swallowed,
        /// InLayout is cleared in the finally block, and LayoutRefreshed is raised after either
        /// pass ends.
        /// </summary>
        public void RefreshLayout()
        {
            if (IsLayoutSuspended || base.Parent == null)
            {
                return;
            }
            int totalWidth = 0;
            int totalHeight = 0;
            int totalFillEvenlyWidthControls = 0;
            int totalFillEvenlyHeightControls = 0;
            InLayout = true;
            try
            {
                IEnumerator enumerator = base.Controls.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Control current = (Control)enumerator.Current;
                    if (HiddenControls.Contains(current))
                    {
                        continue;
                    }
                    // None and Percent fall through to the else branch together with FillEvenly,
                    // so they add to the fill count and claim no space in the total.
                    if (controlParams[current].X_LayoutMode == LayoutModes.Fixed)
                    {
                        totalWidth += controlParams[current].X + iMargin.Horizontal;
                    }
                    else if (controlParams[current].X_LayoutMode == LayoutModes.SizeToContents)
                    {
                        totalWidth += GetSize(current).Width + iMargin.Horizontal;
                    }
                    else
                    {
                        totalFillEvenlyWidthControls++;
                    }
                    if (controlParams[current].Y_LayoutMode == LayoutModes.Fixed)
                    {
                        totalHeight += controlParams[current].Y + iMargin.Vertical;
                    }
                    else if (controlParams[current].Y_LayoutMode == LayoutModes.SizeToContents)
                    {
                        totalHeight += GetSize(current).Height + iMargin.Vertical;
                    }
                    else
                    {
                        totalFillEvenlyHeightControls++;
                    }
                }
                // Row layout: controls are placed left to right, and each one's height is worked
                // out against the full client height.
                if (oreintation == Orientation.Horizontal)
                {
                    int X = 0;
                    // The available width is the client width less the claimed width and one outer
                    // margin. For example, with a client width of 500, two Fixed controls of 100
                    // and a margin of 3 on each side, totalWidth is 212 and widthRemaining is 500
                    // - (212 + 6) = 282.
                    int widthRemaining = (this.ClientRectangle.Width - (totalWidth + iMargin.Horizontal));
                    int height = this.ClientRectangle.Height;
                    // The difference between the outer height and the client height, such as
                    // borders. Wrap adds it back so that the client area, not the outer bounds,
                    // fits the tallest child.
                    int heightOffset = (base.Height - this.ClientRectangle.Height);
                    // Clamped to at least 1, so a panel smaller than its fixed content still gives
                    // a positive base to the fill and percent calculations.
                    if (widthRemaining < 1)
                    {
                        widthRemaining = 1;
                    }
                    if (height < 1)
                    {
                        height = 1;
                    }
                    int maxHeight = 0;
                    try
                    {
                        IEnumerator layoutEnumerator = base.Controls.GetEnumerator();
                        while (layoutEnumerator.MoveNext())
                        {
                            Control current = (Control)layoutEnumerator.Current;
                            if (HiddenControls.Contains(current))
                            {
                                continue;
                            }
                            // Each control is placed at the top margin and at the running X plus
                            // the left margin; Location is written only when it differs from the
                            // new value.
                            Point newLocation = new Point(X + LayoutMargin.Left, LayoutMargin.Top);
                            if (current.Location != newLocation)
                            {
                                current.Location = newLocation;
                            }
                            int width = 0;
                            int height3 = 0;
                            switch (controlParams[current].Y_LayoutMode)
                            {
                                case LayoutModes.None:
                                    {
                                        height3 = controlParams[current].OriginalSize.Height;
                                        break;
                                    }

                                case LayoutModes.FillEvenly:
                                    {
                                        // FillEvenly across the row takes the full client height
                                        // less the vertical margin.
                                        height3 = (height - LayoutMargin.Vertical);
                                        break;
                                    }

                                case LayoutModes.SizeToContents:
                                    {
                                        height3 = GetSize(current).Height;
                                        break;
                                    }

                                case LayoutModes.Fixed:
                                    {
                                        height3 = controlParams[current].Y;
                                        break;
                                    }

                                case LayoutModes.Percent:
                                    {
                                        // The percentage is taken of the client height less the
                                        // vertical margin. For example, a client height of 100, a
                                        // margin of 3 on each side and Y = 50 give (100 - 6) * 50
                                        // * 0.01 = 47.
                                        height3 = (int)((double)((height - LayoutMargin.Vertical)) * controlParams[current].Y * 0.01);
                                        break;
                                    }
                            }
                            switch (controlParams[current].X_LayoutMode)
                            {
                                case LayoutModes.None:
                                    {
                                        width = controlParams[current].OriginalSize.Width;
                                        break;
                                    }

                                case LayoutModes.FillEvenly:
                                    {
                                        // Integer share of the available width, less this
                                        // control's horizontal margin. For example, with
                                        // widthRemaining 282, two fill controls and a margin of 3
                                        // on each side, each gets 282 / 2 - 6 = 135.
                                        width = widthRemaining / totalFillEvenlyWidthControls - iMargin.Horizontal;
                                        break;
                                    }

                                case LayoutModes.SizeToContents:
                                    {
                                        width = GetSize(current).Width;
                                        break;
                                    }

                                case LayoutModes.Fixed:
                                    {
                                        width = controlParams[current].X;
                                        break;
                                    }

                                case LayoutModes.Percent:
                                    {
                                        // Percent width subtracts only the right margin. For
                                        // example, X = 25 with widthRemaining 282 gives (int)70.5
                                        // - 3 = 67.
                                        width = (int)((double)controlParams[current].X * 0.01 * (double)widthRemaining) - iMargin.Right;
                                        break;
                                    }
                            }
                            // Tracks the tallest computed height so that Wrap can fit the panel
                            // height to it.
                            if (height3 > maxHeight)
                            {
                                maxHeight = height3;
                            }
                            // ConstrainedSize returns the requested width and height as a Size,
                            // and the control is resized only if its size differs.
                            Size newSize = ConstrainedSize(width, height3, current);
                            if (current.Size != newSize)
                            {
                                resizeControl(current, newSize);
                            }
                            // Advances by the computed width plus the right margin, not by the
                            // control's actual size. Together with the left margin added at
                            // placement, neighbouring controls are separated by Left plus Right.
                            X += width + iMargin.Right;
                        }
                    }
                    catch
                    {
                    }
                    // Wrap fits the panel height to its content. For example, a tallest child of
                    // 40, margins of 3 and 3 and a heightOffset of 4 give a panel height of 50.
                    // The resulting OnResize is ignored because InLayout is still true.
                    if (Wrap)
                    {
                        int newHeight = maxHeight + iMargin.Vertical + heightOffset;
                        if (newHeight != base.Height)
                        {
                            base.Height = newHeight;
                        }
                    }
                }
                else
                {
                    // Column layout: controls are stacked top to bottom, and each one's width is
                    // worked out against the full client width.
                    int Y = 0;
                    // The available height is the client height less the claimed height; unlike
                    // the row layout, no outer margin is subtracted here.
                    int heightRemaining = this.ClientRectangle.Height - totalHeight;
                    int width = base.Width;
                    // The width each control can use across the column: the client width less the
                    // horizontal margin.
                    int widthRemaining = (this.ClientRectangle.Width - iMargin.Horizontal);
                    if (heightRemaining < 1)
                    {
                        heightRemaining = 1;
                    }
                    if (widthRemaining < 1)
                    {
                        widthRemaining = 1;
                    }
                    int maxWidth = 0;
                    int maxRight = 1;
                    // This loop has no try block of its own, so an exception here ends the pass
                    // through the outer catch, leaving the remaining controls where they were.
                    IEnumerator layoutEnumerator = base.Controls.GetEnumerator();
                    while (layoutEnumerator.MoveNext())
                    {
                        Control current = (Control)layoutEnumerator.Current;
                        if (HiddenControls.Contains(current))
                        {
                            continue;
                        }
                        Point newLocation = new Point(iMargin.Left, Y + iMargin.Top);
                        if (current.Location != newLocation)
                        {
                            current.Location = newLocation;
                        }
                        int width3 = 0;
                        int height = 0;
                        switch (controlParams[current].X_LayoutMode)
                        {
                            case LayoutModes.None:
                                {
                                    width3 = controlParams[current].OriginalSize.Width;
                                    break;
                                }

                            case LayoutModes.FillEvenly:
                                {
                                    // FillEvenly across the column takes the full available width.
                                    width3 = widthRemaining;
                                    break;
                                }

                            case LayoutModes.SizeToContents:
                                {
                                    width3 = GetSize(current).Width;
                                    break;
                                }

                            case LayoutModes.Fixed:
                                {
                                    width3 = controlParams[current].X;
                                    break;
                                }

                            case LayoutModes.Percent:
                                {
                                    width3 = (int)((double)widthRemaining * (double)controlParams[current].X * 0.01);
                                    break;
                                }
                        }
                        switch (controlParams[current].Y_LayoutMode)
                        {
                            case LayoutModes.None:
                                {
                                    height = controlParams[current].OriginalSize.Height;
                                    break;
                                }

                            case LayoutModes.FillEvenly:
                                {
                                    // Integer share of the available height, less the vertical
                                    // margin, with the count guarded against zero. For example,
                                    // heightRemaining 300, three fill controls and margins of 3
                                    // give 300 / 3 - 6 = 94.
                                    height = (totalFillEvenlyHeightControls > 0) ? ((heightRemaining / totalFillEvenlyHeightControls) - iMargin.Vertical) : (heightRemaining - iMargin.Vertical);
                                    break;
                                }

                            case LayoutModes.SizeToContents:
                                {
                                    height = GetSize(current).Height;
                                    break;
                                }

                            case LayoutModes.Fixed:
                                {
                                    height = controlParams[current].Y;
                                    break;
                                }

                            case LayoutModes.Percent:
                                {
                                    // For example, Y = 50 with heightRemaining 300 and margins of
                                    // 3 gives 150 - 6 = 144.
                                    height = (int)((double)controlParams[current].Y * 0.01 * (double)heightRemaining) - iMargin.Vertical;
                                    break;
                                }
                        }
                        if (width3 > maxWidth)
                        {
                            maxWidth = width3;
                        }
                        Size newSize = ConstrainedSize(width3, height, current);
                        if (current.Size != newSize)
                        {
                            resizeControl(current, newSize);
                        }
                        // The next top comes from the control's actual Bottom after resizing plus
                        // the top margin, and placement adds the top margin again. So a Bottom of
                        // 50 with a Top margin of 3 puts the next control at 56.
                        Y = current.Bottom + iMargin.Top;
                        if (current.Right > maxRight)
                        {
                            maxRight = current.Right;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                InLayout = false;
            }
            if (layoutRefreshedHandler != null)
            {
                layoutRefreshedHandler.Invoke(this, new EventArgs());
            }
        }
        /// <summary>
        /// Runs a new layout on every size change made from outside; it is skipped while InLayout
        /// is set, so the height change made by Wrap does not start another pass.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (!InLayout)
            {
                RefreshLayout();
            }
        }
        /// <summary>
        /// Restores the size the control had when it was added, drops its rules, removes it and
        /// runs a new layout; a control that is not in the panel is ignored.
        /// </summary>
        public void RemoveControl(Control control)
        {
            if (base.Controls.Contains(control))
            {
                control.Size = controlParams[control].OriginalSize;
                controlParams.Remove(control);
                base.Controls.Remove(control);
                RefreshLayout();
            }
        }
        protected override void Dispose(bool disposing)
        {
            controlParams.Clear();
            base.Dispose(disposing);
        }
        private static Size ConstrainedSize(int width, int height, Control control)
        {
            Size constrained = new Size(width, height);
            return constrained;
        }

    }
}
