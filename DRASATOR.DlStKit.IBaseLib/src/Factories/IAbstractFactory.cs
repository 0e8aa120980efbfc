namespace DRASATOR.DlStKit.IBaseLib.Factories
{
    /// <summary>
    /// The abstract factory has the ability to create unknown objects, that means, objects
    /// can be created by the system, having no explicit information about the object being
    /// created.
    /// </summary>
	public enum IAFOType
	{
		/// <summary>
		/// Type tells which kind of object createObject should make for the name.
		/// </summary>
		Unknown          = 0,
		Factory          = 1,
		DeviceDownLoader = 2,
		DeviceApplication= 3,
		Database         = 4,
		Step             = 5,
		StepHandler      = 6
	}

	/// <summary>
	/// Summary of IAbstractFactory.
	/// </summary>
	public interface IAbstractFactory
	{
		/// <summary>
		/// The object is made by name, with no compile-time type.
		/// </summary>
		IAbstractFactoryObject createObject(
			object ParentObject,
			string ObjectName,
			IAFOType Type);


		/// <summary>
		/// Registers an object under a name; the wrapper is returned by out and the bool tells if
		/// it worked.
		/// </summary>
		bool addAbstractObject(
			string       ModuleName,
			object       Object,
			string       ObjectName,
			IAFOType     Type,
			out IAbstractFactoryObject iAbstractObject);


		/// <summary>
		/// ref lets the factory clear the caller's reference.
		/// </summary>
		bool releaseObject(ref IAbstractFactoryObject iafo);
	} // interface IAbstractFactory
} // namespace DRASATOR.DlStKit.IBaseLib.Factories
