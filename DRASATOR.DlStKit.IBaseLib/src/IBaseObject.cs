namespace DRASATOR.DlStKit.IBaseLib
{
	/// <summary>
	/// The class IBaseObject encapsulates services for all framework objects.
	/// </summary>
	public interface IBaseObject
	{
		/// <summary>
		/// Both are typed object, so callers must cast them to what they expect.
		/// </summary>
		object Parent { get; set; }
		object Context { get; set; }
		/// <summary>
		/// Release frees what the object holds.
		/// </summary>
		void Release();
	} // interface IBaseObject
} // namespace DRASATOR.DlStKit.IBaseLib
