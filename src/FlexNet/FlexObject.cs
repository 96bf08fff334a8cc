namespace FlexNet
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// This is the base for wrappers that own one native handle and free it through a supplied
	/// delete function.
	/// </summary>
	internal abstract class FlexObject : IDisposable
    {
        #region Flex Object Data members

		protected CommonLibrary AppLibrary = null;
		protected IntPtr Handle = IntPtr.Zero;
		protected bool Disposed = false;

        /// <summary>
        /// Pointer to the Delete function for a native Flex object
        /// </summary>
        [UnmanagedFunctionPointer( CallingConvention.Cdecl )]
        public delegate void ReleaseHandler( IntPtr handle );

        // Set the delete handle to the native Flex object
        protected ReleaseHandler HandleDelete = null;

		#endregion
		
		#region Constructor

		/// <summary>
		/// Constructor
		/// <params>
		///		<param name="commonLibrary"> common library reference</param>
		///		<param name="handleDelete">handle delete function</param>
		/// </params>
		/// </summary>
		public FlexObject( CommonLibrary commonLibrary, ReleaseHandler handleDelete )
		{
			// Save the library instance
			AppLibrary = commonLibrary;

			// Save the delete handler
			HandleDelete = handleDelete;
		}

		#endregion
		
		#region Flex Object Public Properties
		
		/// <summary>
		/// Returns a reference to the native handle
		/// </summary>
		/// <returns>Pointer to the native object</returns>
		public IntPtr GetHandle()
		{
			return Handle;
		}
		#endregion

		#region Flex Object Public Methods
		
		/// <summary>
		/// Dispose of the object
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			// There is no finalizer in this class, so native handles are released only through
			// Dispose.
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Virtual Dispose method
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose( bool disposing )
		{
			// This guard makes repeated Dispose calls no-ops, so the native delete handler runs at
			// most once.
			if( Disposed ){ return; }
			
			// Objects with no handle or no delete function release nothing, but they are still
			// marked disposed.
			if( Handle != IntPtr.Zero && HandleDelete != null )
			{
				HandleDelete( Handle );
				// Handle is cleared so nothing can reuse a freed native pointer.
				Handle = IntPtr.Zero;
			}

			// Set the Disposed Flag
			Disposed = true;
		}
		#endregion
	}

}
