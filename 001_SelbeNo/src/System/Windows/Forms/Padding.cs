/*
 * Holds four integer edge widths (left, top, right, bottom) as a mutable value type, with derived
 * totals for the horizontal and vertical sums and a combined Size. The arithmetic operators work
 * edge by edge. Equality, hashing and the text form all read the same four values through the
 * public properties, so two paddings are equal exactly when every edge matches.
 */
using System.Drawing;

namespace System.Windows.Forms
{
    public struct Padding
    {

    	/// <summary>
    	/// Never assigned, so it keeps the default value with all four edges zero.
    	/// </summary>
    	public static readonly Padding Empty;
    	int iTop;
    	int iRight;
    	int iLeft;
    	int iBottom;
    	
    	#region Constructor, Methods, Property Access, Operators, Equals/GetHashCode/ToString
    	
    	#region Constructor
    	public Padding(int all)
    	{
    		this.iTop = all;
    		this.iRight = all;
    		this.iLeft = all;
    		this.iBottom = all;
    	}
    	
    	public Padding(int left, int top, int right, int bottom)
    	{
    		this.iLeft = left;
    		this.iTop = top;
    		this.iRight = right;
    		this.iBottom = bottom;
    	}
    	#endregion
    	#region Properties
    	/// <summary>
    	/// Sum of the side edges; for Padding(2, 3, 4, 5) this is 2 + 4 = 6.
    	/// </summary>
    	public int Horizontal {
    		get { return Left + Right; }
    	} 
    	
    	#region Property Access
    	public int Top {
    		get { return iTop; }
    		set { iTop = value; }
    	}
    	
    	public int Right {
    		get { return iRight; }
    		set { iRight = value; }
    	}
    	
    	public int Left {
    		get { return iLeft; }
    		set { iLeft = value; }
    	}
    	
    	public int Bottom {
    		get { return iBottom; }
    		set { iBottom = value; }
    	}
    	#endregion
    	/// <summary>
    	/// Returns the shared value only when all four edges match, otherwise -1. For example,
    	/// Padding(5) gives 5 and Padding(1, 5, 5, 5) gives -1. Edges that are all -1 also give -1.
    	/// The setter overwrites every edge.
    	/// </summary>
    	public int All {
    		get
            {
                if (this.Top == this.Bottom && this.Top == this.Left && this.Top == this.Right)
                {
                    return this.Top;
                }
                return -1;
    		}
    		set {
    			Top = value;
    			Bottom = value;
    			Left = value;
    			Right = value;
    		}
    	} 
    	#endregion

    	#region Additional Properties
    	/// <summary>
    	/// Width is Horizontal and height is Vertical, so Padding(2, 3, 4, 5) yields a Size of 6 by
    	/// 8.
    	/// </summary>
    	public Size Size {
    		get { return new Size(Horizontal, Vertical); }
    	}
    	
    	public int Vertical {
    		get { return Top + Bottom; }
    	}
    	#endregion

    	#region Methods
    	public static Padding Add(Padding p1, Padding p2)
    	{
    		return (p1 + p2);
    	}
    	
    	/// <summary>
    	/// Edges are subtracted with no clamping, so the result can have negative edges.
    	/// </summary>
    	public static Padding Subtract(Padding p1, Padding p2)
    	{
    		return (p1 - p2);
    	}
    	
    	public override bool Equals(object other)
    	{
            Padding padding;
    		bool flag;
    		// Unboxing a null or a non-Padding object throws, and the catch turns either case into
    		// false instead of an exception.
    		try
            {
    			padding = (Padding)other;
    			flag = ((this.Left == padding.Left) && (this.Right == padding.Right) && (this.Top == padding.Top) && (this.Bottom == padding.Bottom));
    		}
            catch
            {
    			flag = false;
    		}
    		return flag;
    	}
    	
    	public override int GetHashCode()
    	{
    		// Starts from a fixed offset, then for each edge multiplies by a prime and XORs in
    		// that edge. The order of the edges matters to the result.
    		int i = unchecked((int)2166136261);
    		i = ((i * 16777619) ^ this.Left.GetHashCode());
    		i = ((i * 16777619) ^ this.Right.GetHashCode());
    		i = ((i * 16777619) ^ this.Top.GetHashCode());
    		i = ((i * 16777619) ^ this.Bottom.GetHashCode());
    		return i;
    	}
    	
    	public override string ToString()
    	{
    		return ("{Left=" + this.Left.ToString() + ",Top=" + this.Top.ToString() + ",Right=" + this.Right.ToString() + ",Bottom=" + this.Bottom.ToString() + "}");
    	}
    	#endregion

    	#region Operators
    	public static Padding operator +(Padding p1, Padding p2)
    	{
    		return new Padding(p1.Left + p2.Left, p1.Top + p2.Top, p1.Right + p2.Right, p1.Bottom + p2.Bottom);
    	}
    	
    	public static Padding operator -(Padding p1, Padding p2)
    	{
    		return new Padding(p1.Left - p2.Left, p1.Top - p2.Top, p1.Right - p2.Right, p1.Bottom - p2.Bottom);
    	}
    	
    	public static bool operator ==(Padding p1, Padding p2)
    	{
    		return ((p1.Left == p2.Left) && (p1.Right == p2.Right) && (p1.Top == p2.Top) && (p1.Bottom == p2.Bottom));
    	}
    	
    	public static bool operator !=(Padding p1, Padding p2)
    	{
    		return !((p1.Left == p2.Left) && (p1.Right == p2.Right) && (p1.Top == p2.Top) && (p1.Bottom == p2.Bottom));
    	}
    	#endregion
    	#endregion
    }
}
