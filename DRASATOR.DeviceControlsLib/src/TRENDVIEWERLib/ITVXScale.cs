using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TRENDVIEWERLib
{

	// Summary:
	//     The TVXScale interface represents scales including Y-Scales
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("E05401BA-8FF1-4EF7-886A-DEC40BB5E7A1")]
	[TypeIdentifier]
	public interface ITVXScale {
        /// <summary>
        /// DispIds must match the component's dispatch table; calls go by number, not name.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int CalculatePoint(
			double value,
			[MarshalAs(UnmanagedType.Struct)] ref object pX,
			[MarshalAs(UnmanagedType.Struct)] ref object pY);

		// Summary:
		//     Gets or sets the interactive.
		//
		// Returns:
		//     The interactive.
		[DispId(19)]
		int Interactive
		{
			// With PreserveSig the getter result is passed through with no HRESULT-to-exception
			// conversion.
			[DispId(19)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get;
			[DispId(19)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
		}

		// Summary:
		//     Gets or sets the visible.
		//
		// Returns:
		//     The visible.
		[DispId(23)]
		int Visible
		{
			[DispId(23)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get;
			[DispId(23)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
		}

		/// <summary>
		/// Scale properties use different DispIds than the same-named Y-scale members (here Res is
		/// 29, there 26); never copy ids between the two interfaces.
		/// </summary>
		[DispId(29)]
		double Res
		{
			[DispId(29)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get;
			[DispId(29)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
		}

		// Summary:
		//     Gets or sets the shared.
		//
		// Returns:
		//     The shared.
        [DispId(30)]
		int Shared
		{
			[DispId(30)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get;
			[DispId(30)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
		}

        // Summary:
        //     Gets or sets the aux start.
        //
        // Returns:
        //     The aux start.
        [DispId(32)]
        double AuxStart
        {
            [DispId(32)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get;
            [DispId(32)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
        }

        // Summary:
        //     Gets or sets the aux step.
        //
        // Returns:
        //     The aux step.
        [DispId(33)]
        double AuxStep
        {
            [DispId(33)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get;
            [DispId(33)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
        }

        // Summary:
        //     Gets or sets the aux count.
        //
        // Returns:
        //     The aux count.
        [DispId(34)]
		int AuxCount
		{
			[DispId(34)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get;
			[DispId(34)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set;
		}

        /// <summary>
        /// Marshalled as IDispatch, so any value assigned must be a COM-visible object, not a boxed
        /// number.
        /// </summary>
        [DispId(37)]
        object Range
        {
            // Both accessors repeat the property's DispId; a mismatch would route get and set to
            // different members.
            [DispId(37)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
            [DispId(37)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.IDispatch)]
            set;
        }
    }
}
