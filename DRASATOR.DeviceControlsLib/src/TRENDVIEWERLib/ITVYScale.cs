using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TRENDVIEWERLib
{
	// Summary:
	//     The TVYScale interface represents Y-Scales
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("B1ED5073-E393-4E7B-8139-93853970D4BF")]
	[TypeIdentifier]
	public interface ITVYScale
	{
		/// <summary>
		/// Same DispId 11 as on the general scale; the value in and pX, pY out are VARIANTs, so
		/// callers unbox whichever type the component returns.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int CalculatePoint(
			double value,
			[MarshalAs(UnmanagedType.Struct)] ref object pX,
			[MarshalAs(UnmanagedType.Struct)] ref object pY);

		// Summary:
		//     Gets or sets the text.
		//
		// Returns:
		//     The text.
		[DispId(15)]
		string Text
		{
			// Text crosses as a BSTR in both directions.
			[DispId(15)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get;
			[DispId(15)][param: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
		}

		// Summary:
		//     Gets or sets the color of the fore.
		//
		// Returns:
		//     The color of the fore.
		[DispId(17)]
		uint ForeColor
		{
			// Colour as an unsigned 32-bit value whose layout is set by the component.
			[DispId(17)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get;
			[DispId(17)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
		}

		// Summary:
		//     Gets or sets the interactive.
		//
		// Returns:
		//     The interactive.
		[DispId(18)]
		int Interactive
		{
			// Interactive here is DispId 18, one lower than on the general scale.
			[DispId(18)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get;
			[DispId(18)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
		}

		// Summary:
		//     Gets or sets the visible.
		//
		// Returns:
		//     The visible.
		[DispId(22)]
		int Visible
		{
			[DispId(22)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get;
			[DispId(22)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
		}

		/// <summary>
		/// Res here is DispId 26 against 29 on the general scale.
		/// </summary>
		[DispId(26)]
		double Res
		{
			[DispId(26)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get;
			[DispId(26)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
		}

        /// <summary>
        /// Range uses DispId 32 here, while 37 holds it on the general scale, where 32 is AuxStart.
        /// </summary>
        [DispId(32)]
        object Range
        {
            [DispId(32)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
            // Setter takes an IDispatch object, as the getter returns.
            [DispId(32)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.IDispatch)]
            set;
        }
    }
}
