namespace DRASATOR.IDBConnection
{
	/// <summary>
	/// Every contract method returns one of these codes instead of throwing.
	/// </summary>
	public enum DBError
	{
		OK				= 0x00,					//Operation executed sucessfully
		NotFound		= 0x01,					//Interface or method not found
		NoPermission	= 0x02,					//Not authorized
		NotConnected	= 0x03,					//No connection to the database
		InvalidParamter	= 0x04,					//Parameter not valid
		InternalError	= 0x05,					//Internal software error
		TransActionFailed= 0x06,				//Transaction error
		/// <summary>
		/// The details of Other come from GetLastException, not from the code itself.
		/// </summary>
		Other			= 0x07,					//Other error, call GetLastException method
	};
}
